/*
 * Starts and stops the connection library for the program and writes session logs. On the first
 * Awake it logs system details and port info, then calls Init unless another process is already
 * scanning. The static initCode records the outcome, so later instances skip setup and only a
 * successful Init is disposed. On quit, the first request is cancelled so the shutdown overlay can
 * show, and quitting is retried a frame later. The second OnApplicationQuit logs the final ports,
 * devices and library messages, disposes if needed and closes logging.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SGCore;

/// <summary> Sets up the connection to the 'shared' ZenroZa connection application </summary>
public class SC_ConnectionSetup : MonoBehaviour
{
    /// <summary>
    /// Static so the value outlives this component. It is -1 before any attempt and 0 when another
    /// process was already scanning; DisposeSG only disposes when the value is above 0.
    /// </summary>
    public static int initCode = -1; //stores the result of a call to ISGConnect.Init()
    public static int disposeCode = -1; //stores the result of a call to ISGConnect.Dispose(), called on destroy.

    public GameObject shutdownOverlay; //shown while the program is shutting down.
    public Text debugTxt; //used to print debug messages.

    [Range(0, 9)]
    public int editorDebugLvl = 6;

    /// <summary>
    /// True until the first quit request, which is cancelled and flips this flag, so the next
    /// request runs the real shutdown.
    /// </summary>
    private static bool oddQuit = true;

    /// <summary>
    /// DisposeSG adds the connection library's messages here and logs each non-empty entry.
    /// </summary>
    public static List<string> internalMessages = new List<string>();

    void Awake()
    {
        if (shutdownOverlay)
        {
            shutdownOverlay.SetActive(false);
        }

        SGConnect.SetDebugLevel(editorDebugLvl);

        // Only the first Awake while initCode is still -1 logs the session and tries Init; every
        // later branch sets initCode to 0 or more.
        if (initCode < 0)
        {
            SC_Logging.Log("Session: " + System.DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"));
            SC_Logging.Log("Device: " + SystemInfo.deviceModel);
            SC_Logging.Log("OS: " + SystemInfo.operatingSystemFamily + " - " + SystemInfo.operatingSystem);
            SC_Logging.Log("Processor: " + SystemInfo.processorType);
            SC_Logging.Log("RAM: " + SystemInfo.systemMemorySize + " Mb");
            SC_Logging.Log("Graphics Card: " + SystemInfo.graphicsDeviceName + " " + SystemInfo.graphicsDeviceVersion 
                + ", Memory: " + SystemInfo.graphicsMemorySize + " Mb");
            SC_Logging.Log("Running SenseCom v" + Application.version + ", " + Library.SGConnectVersion + ", " + Library.Version);
            SC_Logging.Log(string.Empty);
            
            SC_Logging.Log("Pre-Initialization; connected Devices:");
            SC_Logging.Log(ListPorts());

            if (!DeviceList.SenseCommRunning())
            {
                // Turns on message collection so that DisposeSG can read the library's messages at
                // shutdown.
                SGCore.Diagnostics.Debugger.SetConnectionLibCollection(true);
                initCode = ISGConnect.Init();
                Debug.Log("Initialized communications with code " + initCode);
                SC_Logging.Log("Initialized communications with code: " + initCode);
                if (initCode > 0)
                {
                    SenseCom.RegisterExe();
                    SC_Logging.Log("Successfully initialized Connection library");
                    SC_Logging.Log(string.Empty);
                }
                else
                {
                    SC_Logging.Log("Something strange is going on...");
                    SC_Logging.Log(string.Empty);
                }
            }
            else
            {
                // Marks that this program did not initialize the library, so Dispose is skipped on
                // quit.
                initCode = 0;
                SC_Logging.Log("Another process is already scanning");
                SC_Logging.Log(string.Empty);
            }
        }
    }

  
    protected void Log(string msg)
    {
        if (debugTxt != null)
        {
            debugTxt.text = msg;
        }
        Debug.Log(msg);
    }

    /// <summary>
    /// Joins the port entries one per line; the result is empty if the port query fails.
    /// </summary>
    public static string ListPorts()
    {
        string result = string.Empty;
        string[] portInfo;
        if (ISGConnect.GetPortInfo(true, out portInfo))
        {
            for (int i = 0; i < portInfo.Length; i++)
            {
                result += portInfo[i] + "\r\n";
            }
        }
        return result;
    }

    /// <summary>
    /// One line per device, e.g. "0: Nova id (hw) running firmware vX. Connected via USB
    /// (address)", or ending in "Disconnected".
    /// </summary>
    public static string ListDevices()
    {
        string result = string.Empty;
        SGDevice[] devices = DeviceList.GetDevices();
        for (int i = 0; i < devices.Length; i++)
        {
            string ln = i + ": " + SC_DetailsMenu.ToString(devices[i].GetDeviceType());
            ln += " " + devices[i].GetDeviceID() + " (" + devices[i].GetHardwareVersion() + ")";
            ln += " running firmware v" + devices[i].FirmwareString() + ". ";
            if (devices[i].IsConnected())
            {
                ln += "Connected via " + devices[i].GetConnectionType().ToString() + " (" + devices[i].GetAddress() + ")";
            }
            else
            {
                ln += "Disconnected";
            }
            result += ln + "\r\n";
        }
        return result;
    }

    System.Collections.IEnumerator QuitNextFrame()
    {
        // Waits one frame so the shutdown overlay is drawn before quitting; the next quit request
        // takes the disposing branch.
        yield return 0;
        Application.Quit();
    }

    protected void DisposeSG()
    {
        SC_Logging.Log(string.Empty);
        SC_Logging.Log("Shutdown initiated from " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ". Final Device information: ");
        SC_Logging.Log("Ports:");
        SC_Logging.Log(SC_ConnectionSetup.ListPorts());
        SC_Logging.Log("Devices:");
        SC_Logging.Log(SC_ConnectionSetup.ListDevices());
        if (initCode > 0) //only dispose if Init() was called
        {
            SC_Logging.Log("Attempting to close connections and dispose of resources...");
            disposeCode = ISGConnect.Dispose();
            Debug.Log("Disposed of communications with code " + disposeCode);
            SC_Logging.Log("Disposed of communications with code: " + disposeCode);
            if (disposeCode == 1)
            {
                SC_Logging.Log("Successfully disposed of Connections library");
            }
            else
            {
                SC_Logging.Log("ERROR: Could not properly Dispose of Connections Library!");
            }
        }
        else
        {
            Debug.Log("Skipped Dispose since this program did not start it.");
            SC_Logging.Log("Skipped Dispose since this program did not start it.");
        }

        SC_Logging.Log(string.Empty);
        SC_Logging.Log("Internal Messages:");
        string msg;
        // The latest library messages are added last, so they are logged after any earlier
        // entries.
        if (SGCore.Diagnostics.Debugger.GetConnectionLibMessages(out msg))
        {
            internalMessages.Add(msg);
        }
        for (int i = 0; i < internalMessages.Count; i++)
        {
            if (internalMessages[i].Length > 0)
            {
                // Strips one trailing line break before logging: "abc\r\n" and "abc\n" both log
                // "abc". Empty entries are skipped.
                if (internalMessages[i][internalMessages[i].Length - 1] == '\n')
                {
                    SC_Logging.Log(internalMessages[i].Substring(0, internalMessages[i].Length - (internalMessages[i].EndsWith("\r\n") ? 2 : 1)));
                }
                else
                {
                    SC_Logging.Log(internalMessages[i]);
                }

            }
        }
    }

    public void EndSession()
    {
    }

    void OnApplicationQuit()
    {
        if (oddQuit)
        {
            Debug.Log("First time quitting. show something, then quit after one frame");
            SC_Logging.Log("Quitting next frame");
            // Cancelling the quit is what lets the overlay appear before the actual shutdown.
            Application.CancelQuit();
            oddQuit = false;
            if (shutdownOverlay)
            {
                shutdownOverlay.SetActive(true);
            }
            StartCoroutine(QuitNextFrame());
        }
        else
        {
            DisposeSG();
            SC_Logging.CloseLogging();
        }
    }
}
