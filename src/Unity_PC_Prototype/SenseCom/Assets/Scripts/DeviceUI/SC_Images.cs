using SGCore;
using UnityEngine;

/// <summary> A collection of all the images that could be displayed throughout SenseCom and a function to get them. </summary>
public class SC_Images
{
    /// <summary>
    /// The path is relative to a Resources folder. Unity returns null when nothing is found there.
    /// </summary>
    protected static Sprite GetIcon(string path)
    {
        return UnityEngine.Resources.Load<Sprite>(path);
    }

    public static Sprite GetChargingImage()
    {
        return GetIcon("Icons/Connections/Charging");
    }

    public static Sprite GetLowBatteryImage()
    {
        return GetIcon("Icons/Connections/LowBattery");
    }

    /// <summary> The disconnected and connected silhouettes of a device, by type and hand. False if it has none. </summary>
    public static bool GetUIImages(SGDevice device, out Sprite disconnected, out Sprite connected)
    {
        // Types other than ZENROZA and NOVA get no type name, so no lookup is made and both
        // sprites stay null.
        string type = device.GetDeviceType() == DeviceType.ZENROZA ? "DK1" : device.GetDeviceType() == DeviceType.NOVA ? "Nova" : string.Empty;
        // Any side other than the right hand uses the left-hand images. A Nova on the right
        // therefore loads "Icons/Devices/Nova_Right_Connected".
        string hand = SC_MainLogic.GetHandSide(device) == SC_MainLogic.HandSide.RightHand ? "_Right" : "_Left";
        disconnected = type.Length > 0 ? GetIcon("Icons/Devices/" + type + hand + "_Disconnected") : null;
        connected = type.Length > 0 ? GetIcon("Icons/Devices/" + type + hand + "_Connected") : null;
        // True only if both sprites were found.
        return disconnected != null && connected != null;
    }

    /// <summary> The icon of a connection type (USB or Bluetooth). False for no connection. </summary>
    public static bool GetConnectionImage(SGDevice.ConnectionType connectionType, out Sprite sprite)
    {
        sprite = null;
        if (connectionType == SGDevice.ConnectionType.USB)
        {
            sprite = GetIcon("Icons/Connections/USB");
        }
        else if (connectionType != SGDevice.ConnectionType.Null)
        {
            sprite = GetIcon("Icons/Connections/Bluetooth");
        }
        return sprite != null;
    }
}
