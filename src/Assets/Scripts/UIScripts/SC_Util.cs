/*
 * Static helpers for the UI: showing, hiding or disabling buttons with null checks, opening a
 * folder or file in the system file browser, building the text header for a session report, and
 * setting individual RectTransform edge offsets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using SGCore;
using SGCore.Haptics;
using System;

/*          SC_Util 
 * 
 * Utility methods for UI elements, file browsing and session reports.
 * 
 */ 
public class SC_Util : MonoBehaviour
{

    /// <summary> Util method, sets button active or inactive </summary>
    public static void SetButton(UnityEngine.UI.Button btn, bool active)
    {
        // A null button is ignored, so callers can pass unassigned Inspector fields.
        if (btn != null)
        {
            btn.gameObject.SetActive(active);
        }
    }

    public static void SetButtonClickable(UnityEngine.UI.Button btn, bool clickable)
    {
        if (btn != null)
        {
            // Unlike SetButton, this keeps the button visible and only changes whether it accepts
            // clicks.
            btn.interactable = clickable;
        }
    }

    /// <summary> Opens the given directory in the system's file browser. </summary>
    public static void ShowDirectory(string itemPath)
    {
        itemPath = itemPath.Replace(@"/", @"\");
        Application.OpenURL("file://" + itemPath);
    }

    /// <summary> Opens Explorer with the given file selected. </summary>
    public static void ShowFile(string itemPath)
    {
        itemPath = itemPath.Replace(@"/", @"\");
        // Quotes are stripped from the path before it is wrapped in quotes, so the /select
        // argument stays a single token.
        System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + itemPath.Replace("\"", string.Empty) + "\"");
    }
            

    /// <summary>
    /// Returns one entry per report line: session time, hardware and OS, version numbers, then
    /// ports, devices and connections, with "None" for each empty list.
    /// </summary>
    public static List<string> GenerateReportHeader() { //SenseCom version info / date / time , system info, version info

        List<string> result = new List<string>();
        
        // The time part uses hyphens instead of colons.
        result.Add("Session: " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"));

        result.Add("Device: " + SystemInfo.deviceModel);
        result.Add("OS: " + SystemInfo.operatingSystemFamily + " - " + SystemInfo.operatingSystem);
        result.Add("Processor: " + SystemInfo.processorType);
        result.Add("RAM: " + SystemInfo.systemMemorySize + " Mb");
        result.Add("Graphics Card: " + SystemInfo.graphicsDeviceName + " " + SystemInfo.graphicsDeviceVersion + ", Memory: " + SystemInfo.graphicsMemorySize + " Mb");

        result.Add("Running SenseCom v" + Application.version + ", " + Library.SGConnectVersion + ", " + Library.Version);

        // Empty entry that separates the system info from the connection lists.
        result.Add(string.Empty);

        result.Add("Available Connections (non-SG and SG): ");
            string portStr = SC_ConnectionSetup.ListPorts();
            if (portStr.Length == 0) { result.Add("None"); }
            else { result.Add(portStr); }

        result.Add("Detected Devices: ");
            string deviceStr = SC_ConnectionSetup.ListDevices();
            if (deviceStr.Length == 0)
            { result.Add("None"); }
            else { result.Add(deviceStr); }

        result.Add("Active Connections: ");
            SGCore.Util.ConnectionStatus[] connections = SGCore.DeviceList.GetConnectionStates();
            if (connections.Length == 0) { result.Add("None"); }
            else {
                for (int i=0; i<connections.Length; i++)
                {
                    string line = connections[i].Address;
                    if (connections[i].ConnectionType != SGCore.SGDevice.ConnectionType.Null)
                    {
                        line += " (" + (connections[i].ConnectionType == SGCore.SGDevice.ConnectionType.USB ? "USB" : "BT") + ")";
                    }
                    line += ":\t";
                    line += (connections[i].IsConnected ? "Connected" : "Disconnected");
                    // C, E and T are the last connection code, last exit code and last test state,
                    // written as raw integers.
                    line += "\tC: " + connections[i].LastConnectionCode + "\tE: " + connections[i].LastExitCode + "\tT: " + connections[i].LastTestState;
                    result.Add(line);
                }
            }

        return result;
    }

    public static void Rect_SetLeft(RectTransform rt, float left)
    {
        // offsetMin stores the left and bottom distances as they are.
        rt.offsetMin = new Vector2(left, rt.offsetMin.y);
    }

    public static void Rect_SetRight(RectTransform rt, float right)
    {
        // offsetMax stores right and top as negative distances, so Rect_SetRight(rt, 10) writes
        // -10 to offsetMax.x.
        rt.offsetMax = new Vector2(-right, rt.offsetMax.y);
    }

    public static void Rect_SetTop(RectTransform rt, float top)
    {
        // As with the right edge, Rect_SetTop(rt, 20) writes -20 to offsetMax.y.
        rt.offsetMax = new Vector2(rt.offsetMax.x, -top);
    }

    public static void Rect_SetBottom(RectTransform rt, float bottom)
    {
        rt.offsetMin = new Vector2(rt.offsetMin.x, bottom);
    }
}
