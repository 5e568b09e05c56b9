using System;
using UnityEngine;
using SGCore;

/// <summary>
/// A static set of variables indicating the troubleshooting route
/// </summary>
public static class SC_TroubleshootVars
{
    /// <summary>
    /// Single shared slot for the whole app: marking another device replaces the previous one, and
    /// it stays null until something is marked.
    /// </summary>
    private static SGDevice iTroubleshootDevice = null;

    /// <summary>
    /// Flags which device we wish to troubleshoot
    /// </summary>
    /// <param name="device"></param>
    public static void MarkForTroubleshooting(SGDevice device)
    {
        SC_TroubleshootVars.iTroubleshootDevice = device;
    }

    /// <summary>
    /// Give the device we're about to troubleshoot
    /// </summary>
    /// <returns></returns>
    public static SGDevice GetTroubleshootingDevice()
    {
        return SC_TroubleshootVars.iTroubleshootDevice;
    }

    /// <summary>
    /// Whether the device has troubleshooting available
    /// </summary>
    /// <param name="device"></param>
    /// <returns></returns>
    public static bool TroubleshootingAvailable( SGDevice device )
    {
        // Keep this list in step with the types GetTroubleshootScene maps to a scene, or
        // GoTroubleshoot will fail for a device reported as available.
        return device.GetDeviceType() == DeviceType.NOVA || device.GetDeviceType() == DeviceType.ZENROZA;
    }

    /// <summary>
    /// Gets the troubleshooting sceme, if it exists.
    /// </summary>
    /// <param name="device"></param>
    /// <param name="sceneName"></param>
    /// <returns></returns>
    public static bool GetTroubleshootScene( SGDevice device, out string sceneName )
    {
        // Stays empty for any other device type, which makes the method return false.
        sceneName = string.Empty;
        if (device.GetDeviceType() == DeviceType.NOVA)
        {
            sceneName = SC_SceneControl.GetSceneName(SC_SceneControl.SCScene.Troubleshoot_Nova);
        }
        else if (device.GetDeviceType() == DeviceType.ZENROZA)
        {
            sceneName = SC_SceneControl.GetSceneName(SC_SceneControl.SCScene.Troubleshoot_DK1);
        }
        return sceneName.Length > 0;
    }

    /// <summary>
    /// Flags this device for troubleshooting, and goes to a troubleshooting scene.
    /// </summary>
    /// <param name="device"></param>
    public static bool GoTroubleshoot(SGDevice device)
    {
        // Marked before the scene change so the troubleshooting scene can fetch it with
        // GetTroubleshootingDevice; it stays marked even when no scene exists and false is
        // returned.
        MarkForTroubleshooting(device); //Checked before scene, need AGAIN
        string sceneName;
        if (GetTroubleshootScene(device, out sceneName))
        {
            SC_SceneControl.GoToScene(sceneName);
            return true;
        }
        else
        {
            Debug.LogError("No Troubleshooting available for " + device.ToString());
            return false;
        }
    }

}
