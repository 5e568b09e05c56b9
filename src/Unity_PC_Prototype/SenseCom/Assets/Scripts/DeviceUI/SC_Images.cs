using SGCore;
using UnityEngine;

/// <summary> A collection of all the images that could be displayed throughout SenseCom and a function to get them. </summary>
public class SC_Images
{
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
}
