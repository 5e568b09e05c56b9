/*
 * Runs a short connection diagnosis on the troubleshooting screen, then keeps listing the state of
 * each device connection. Start clears both texts and sets the Idle stage. The first Update calls
 * StartDiagnosis, which moves to Test_System. Once timer_work reaches workTime, FinishSystemTest
 * runs the static TroubleshootGeneral checks and shows GetMessage's text. On NoErrors it passes
 * straight through the device stage and sets keepUpdatingStates, so later frames rebuild the
 * device list; on any other code the run ends there. Every run ends in Done, which shows the retry
 * button again.
 */
using UnityEngine;
using UnityEngine.UI;

using SGCore;
using System;
using System.Collections.Generic;

/// <summary> SenseCom: Diagnoses connection problems and reports the state of each connection. </summary>
public class SC_ConnTroubleshoot : MonoBehaviour
{
    /// <summary>
    /// Result of the general system check. TroubleshootGeneral only returns Unknown, NoErrors,
    /// DLL_Error, NoConnections or BTError, and GetMessage turns each value into the text for the
    /// main field.
    /// </summary>
    public enum GeneralTroubleCode
    {
        /// <summary>
        /// Also the starting value of gCode, so it applies before any check has run.
        /// </summary>
        Unknown = -1,
        NoErrors = 0,
        DLL_Error = 1,
        NoConnections = 2,
        BTError = 3,
        DuplicatePorts = 4,
        AndroidNotLinked = 5,
    }

    /// <summary> Attempts to find a reason for why SG Connect Doesn't work as expected. </summary>
    /// <returns></returns>
    public static GeneralTroubleCode TroubleshootGeneral()
    {
        // The library check runs first, so DLL_Error hides every other code.
        if (!SGConnect.Validate_DLLs())
        {   //not all required dll's are there -> error
            return GeneralTroubleCode.DLL_Error;
        }
        else
        {
            string[] ports;
            // The port names come back through ports, and the bool return decides whether they are
            // examined at all.
            bool gotports = SGConnect.GetSGConnectionInfo(true, out ports);
            if (gotports)
            {
                // Passes the ports and a fresh snapshot of connection states to the overload
                // below, which does the classification.
                return TroubleshootGeneral(ports, DeviceList.GetConnectionStates());
            }
            else
            {
                // A failed port query gives nothing to classify, so the code is Unknown and
                // GetMessage shows its default text.
                return GeneralTroubleCode.Unknown;
            }
        }
    }

    /// <summary> Attempts to diagnose general SGConnect problems based on the provided variables </summary>
    /// <param name="portsList"> All the names of the ports that were discovered by SGConnect </param>
    /// <param name="connections"> Status of the connections as returned by SGConnect.DeviceList </param>
    public static GeneralTroubleCode TroubleshootGeneral(string[] portsList, SGCore.Util.ConnectionStatus[] connections)
    {
        // An empty port list outranks anything in connections: zero ports plus a BT pairing error
        // still gives NoConnections.
        if (portsList.Length == 0)
        {   //no ports -> no connections / port discovery not working / fixed via replugging
            return GeneralTroubleCode.NoConnections;
        }
        // Returns at the first BT connection whose last connection code equals the pairing-error
        // exit code. USB connections and other codes never end the loop early.
        for (int i=0; i < connections.Length; i++)
        {   //all recognized devices? No error codes? -> ignore
            if (connections[i].ConnectionType == SGDevice.ConnectionType.BT && connections[i].LastConnectionCode == (int)SGDevice.Exit_Code.BT_Pairing_Error)
            {
                return GeneralTroubleCode.BTError;
            }
        }// check states of each connection
        // Reached with at least one port and no BT pairing error, even when connections is empty.
        return GeneralTroubleCode.NoErrors;
    }

    /// <summary>
    /// Unknown, DuplicatePorts and any other value without its own case fall through to the default
    /// message.
    /// </summary>
    public static string GetMessage(GeneralTroubleCode gCode)
    {
        switch (gCode)
        {
            case GeneralTroubleCode.NoErrors:
                return "Your system is ready to receive ZenroZa connections.";

            case GeneralTroubleCode.NoConnections:
                return "We are not detecting any ZenroZa connections on your system. Please ensure your devices are connected via USB or paired via Bluetooth.";

            case GeneralTroubleCode.BTError:
                return "Your Bluetooth addresses have become mixed up, which sometimes happens if you pair / unpair a lot of the same devices. Please restart your Bluetooth or your system to clear them.";

            case GeneralTroubleCode.DLL_Error:
                return "Either SGConnect is missing, or your system is missing a critical component: Visual C++ 2015-2019 Redistributable. Re-installing SenseCom should fix the problem.";

            case GeneralTroubleCode.AndroidNotLinked:
                // Whether an SG_Connections object is in the scene is appended straight after the
                // sentence, with no space between.
                return "The Android library was not properly linked or Initialized. This indicates a problem with this version of SenseCom." + (SG.Util.SG_Connections.ExistsInScene ? "SG_Connections exists" : "SG_Connections does not exist!");

            default:
                return "An unknown error has occured. Please contact the ZenroZa team.";
        }
    }

    /// <summary>
    /// Idle comes before the first run. Test_System lasts until workTime has passed. Test_Devices
    /// only lasts inside StartDeviceTests, which finishes it in the same call. Done means the retry
    /// button is visible again.
    /// </summary>
    public enum DiagnosicStage
    {
        Idle,
        Test_System,
        Test_Devices,
        Done
    }

    #region OnClickEvents

    /// <summary>
    /// Bound to backBtn in OnEnable; it leaves this scene for the main menu.
    /// </summary>
    public void BackBtnClicked()
    {
        SC_SceneControl.ReturnToMainMenu();
    }

    /// <summary>
    /// Bound to retryBtn. StartDiagnosis ignores the call while a run is in progress.
    /// </summary>
    public void RetryButtonClicked()
    {
        //"Restart Trubleshooting 
        StartDiagnosis();
    }


    #endregion

    #region UnityEvents

    /// <summary>
    /// Both buttons are null-checked at every use, so either can be left unassigned.
    /// </summary>
    public Button backBtn;
    public Button retryBtn;

    /// <summary>
    /// Listeners are added here and removed in OnDisable, so disabling and re-enabling the object
    /// never registers a handler twice.
    /// </summary>
    private void OnEnable()
    {
        if (backBtn != null) { backBtn.onClick.AddListener(BackBtnClicked); }
        if (retryBtn != null) { retryBtn.onClick.AddListener(RetryButtonClicked); }
    }

    void OnDisable()
    {
        if (backBtn != null) { backBtn.onClick.RemoveListener(BackBtnClicked); }
        if (retryBtn != null) { retryBtn.onClick.RemoveListener(RetryButtonClicked); }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Switched on for as long as this component exists and switched off again in OnDestroy.
        SG.Util.SG_Connections.andr_checkConnectionStates = true;
        GlobalConnectionsTxt = string.Empty;
        SpecificConnectionsTxt = string.Empty;
        // Retry stays hidden until a run reaches Done.
        SC_Util.SetButton(retryBtn, false);
        // Idle makes Diagnosing false, so Update advances no stage timer until firstRun starts the
        // run.
        currStage = DiagnosicStage.Idle;
    }

    /// <summary>
    /// Seconds spent in Test_System before the system check runs, so the text set by StartDiagnosis
    /// stays up for at least this long.
    /// </summary>
    protected static float workTime = 0.25f;

    // Update is called once per frame
    void Update()
    {
        if (Diagnosing)
        {

            // StartDiagnosis and StartDeviceTests reset timer_work to 0, so it measures the time
            // spent in the current stage.
            timer_work += Time.deltaTime;
            if (timer_work >= workTime)
            {
                // At 60 frames per second this passes after about 15 frames (15 × 1/60 s = 0.25
                // s).
                if (currStage == DiagnosicStage.Test_System)
                {
                    FinishSystemTest();
                }
                else if (currStage == DiagnosicStage.Test_Devices)
                {
                    // Only taken if the stage is still Test_Devices here, because StartDeviceTests
                    // normally finishes that stage in the same call.
                    FinishDeviceTests();
                }
            }
        }

        // This check comes after the Diagnosing check, so the first run's timer starts counting on
        // the following frame.
        if (firstRun)
        {
            firstRun = false;
            SC_Util.SetButton(retryBtn, false);
            StartDiagnosis();
        }

        // True only after a run ended with NoErrors. FinishDeviceTests sets it, and StartDiagnosis
        // clears it.
        if (keepUpdatingStates) {

            // timer_devices counts up to deviceUpdateTick (0.2 s), calls ReportDevices, then
            // resets to 0.
            if (timer_devices <= deviceUpdateTick)
            {
                timer_devices += Time.deltaTime;
                if (timer_devices >= deviceUpdateTick)
                {
                    ReportDevices();
                    timer_devices = 0;
                }
            }

            ReportDevices();
        } 

    }

    private void OnDestroy()
    {
        // Undoes the flag that Start turned on.
        SG.Util.SG_Connections.andr_checkConnectionStates = false;
    }

    #endregion

    #region DiagnosisInterface

    /// <summary>
    /// Seconds since the current stage began; it only advances while Diagnosing is true.
    /// </summary>
    protected float timer_work;

    /// <summary>
    /// Seconds since the last timed device report; it only advances while keepUpdatingStates is
    /// true.
    /// </summary>
    protected float timer_devices;
    protected static float deviceUpdateTick = 0.2f;

    /// <summary>
    /// Diagnosing and all of Update's stage logic read this field.
    /// </summary>
    public DiagnosicStage currStage;

    public bool keepUpdatingStates;

    /// <summary>
    /// True only for Test_System and Test_Devices.
    /// </summary>
    public bool Diagnosing { get { return currStage != DiagnosicStage.Done && !(currStage == DiagnosicStage.Idle); } }

    #endregion

    #region UIWrappers

    /// <summary>
    /// If either field is null, writes to its text property are dropped and reads return an empty
    /// string.
    /// </summary>
    public Text instrText;
    public Text devicesText;

    /// <summary> Gets/Sets the text in the main field. </summary>
    public string GlobalConnectionsTxt
    {
        get { return instrText != null ? instrText.text : string.Empty; }
        set { if (instrText != null) { instrText.text = value; } }
    }

    /// <summary> Gets/Sets the text in the device list field. </summary>
    public string SpecificConnectionsTxt
    {
        get { return devicesText != null ? devicesText.text : string.Empty; }
        set { if (devicesText != null) { devicesText.text = value; } }
    }

    #endregion

    #region DiagnosticMethods

    /// <summary>
    /// Makes the first Update start a diagnosis, then is cleared so later frames don't start one.
    /// </summary>
    protected bool firstRun = true;

    /// <summary>
    /// Does nothing while a run is in progress, so a repeated call cannot restart a run midway.
    /// </summary>
    public void StartDiagnosis() {
        if (!Diagnosing)
        {
            // Stops the per-frame device list until this run again passes the system check with no
            // errors.
            keepUpdatingStates = false;
            GlobalConnectionsTxt = "Attempting to diagnose your problem...";
            SpecificConnectionsTxt = string.Empty;
            timer_work = 0;
            currStage = DiagnosicStage.Test_System;

            SC_Util.SetButton(retryBtn, false);
        }
    }

    /// <summary>
    /// Result of the latest system check; it stays Unknown until the first FinishSystemTest.
    /// </summary>
    public GeneralTroubleCode gCode = GeneralTroubleCode.Unknown;

    public void ReportGeneral() {
        GlobalConnectionsTxt = GetMessage(gCode);
    }

    /// <summary>
    /// Called from Update once timer_work reaches workTime during Test_System.
    /// </summary>
    public void FinishSystemTest() {
        // Queries the library inside this frame and blocks until TroubleshootGeneral returns.
        gCode = TroubleshootGeneral();
        ReportGeneral();
        if (gCode == GeneralTroubleCode.NoErrors)
        {   //No general Errors -> Go connect with the Devices!
            StartDeviceTests();
        }
        else
        {
            // A failed check ends the run here with keepUpdatingStates still false, so no device
            // list is drawn.
            FinishDiagnostics(); //gCode is set to the reason for failure.
        }
    }

    public void StartDeviceTests() {
        currStage = DiagnosicStage.Test_Devices;
        // FinishDeviceTests runs right below in this same call, so Update does not wait on this
        // timer after the call.
        timer_work = 0; //No timer needed
        FinishDeviceTests();
    }

    public void FinishDeviceTests() {
        // From now on Update keeps redrawing the device list until StartDiagnosis clears this
        // flag.
        keepUpdatingStates = true;
        ReportDevices();
        FinishDiagnostics();
    }

    /// <summary>
    /// Rebuilds the whole device text from a fresh snapshot: a count line, an optional
    /// duplicate-address warning, then one line per connection.
    /// </summary>
    public void ReportDevices() {
        SGCore.Util.ConnectionStatus[] connections = DeviceList.GetConnectionStates();
        string finalResult = string.Empty;

        // For example, 1 gives "There is 1 connection" and 3 gives "There are 3 connections"; 0
        // also uses the plural form.
        finalResult += connections.Length == 1 ? "There is 1 connection" : "There are " + connections.Length + " connections";
        finalResult += " available on this system.";

        string duplicatePort = string.Empty;
        // Addresses seen so far. Because of the break, only the first repeat is reported:
        // addresses A, B, A, B warn about A only.
        List<string> encountered = new List<string>();
        for (int i = 0; i < connections.Length; i++)
        {   //Check for duplicate ports
            if (encountered.Count == 0 || !encountered.Contains(connections[i].Address))
            {   //First one, or unique -> 
                encountered.Add(connections[i].Address);
            }
            else
            {   //error;
                duplicatePort = connections[i].Address;
                break;
            }
        }
        if (duplicatePort.Length > 0)
        {
            finalResult += "\n\nThere appears to be a duplicate address on your system (" + duplicatePort + "). This might cause connection issues. If that is the case, please disconnect / uppair and reconnect / pair the offending device(s).\n";
        }

        for (int i = 0; i < connections.Length; i++)
        {
            finalResult += "\r\n";

            finalResult += connections[i].Address;
            // A Null connection type gets no suffix, and any type other than USB is labelled BT.
            if (connections[i].ConnectionType != SGCore.SGDevice.ConnectionType.Null)
            {
                finalResult += " (" + (connections[i].ConnectionType == SGCore.SGDevice.ConnectionType.USB ? "USB" : "BT") + ")";
            }             
            finalResult += ": " + (connections[i].IsConnected ? "Connected" : "Disconnected");

            // With no device type the connection has nothing identified yet, so its test stage is
            // shown instead.
            if (connections[i].DeviceType == SGCore.SGDevice.Device_Types.Device_Null)
            {   //Unconnected / attempting to connect. Display the result of that
                finalResult += " - " + ReportDeviceState(connections[i].LastTestState);
            }
            else
            {
                finalResult += " - " + connections[i].DeviceType.ToString();
                // Stages below Comm_Tested are spelled out. From Comm_Tested up, a connected
                // device shows Active and a disconnected one gets no suffix.
                if (connections[i].LastTestState < (int)SGDevice.Test_Stage.Comm_Tested)
                {   //Lacks communication testing -> explain what it is doing
                    finalResult += " - " + ReportDeviceState(connections[i].LastTestState);
                }
                //otherwise excplicitly mention that it works
                else if (connections[i].IsConnected)
                {
                    finalResult += " - Active";
                }
            }
        }

        // Replaces the previous list completely instead of appending to it.
        SpecificConnectionsTxt = finalResult;
    }

    /// <summary> Converts an SGDevice Test Stage value into English. </summary>
    /// <param name="testStage"></param>
    /// <returns></returns>
    public static string ReportDeviceState(int testStage) {
        // Values outside the listed stages are logged and returned as their number, so 42 becomes
        // "42".
        switch (testStage)
        {
            case (int)SGDevice.Test_Stage.Connect_Attempt:
                return "Attempting to connect...";
            case (int)SGDevice.Test_Stage.Pinging:
                return "Pinging device...";
            case (int)SGDevice.Test_Stage.Connect_Recovery:
                return "Connection failed. Awaiting next attempt...";
            case (int)SGDevice.Test_Stage.Comm_Tested:
                return "Recognized as SGDevice.";

            case (int)SGDevice.Test_Stage.Max_Tries:
                return "Failed to connect too many times.";
            case (int)SGDevice.Test_Stage.Connect_Fatal:
                return "Error while connecting to this device...";
            case (int)SGDevice.Test_Stage.Not_SG:
                return "Not a ZenroZa Device.";
            case (int)SGDevice.Test_Stage.Idle_State:
                return "Device is probably off. Idle until \"Retry Connections\" is pressed.";

            default:
                Debug.Log("Uncaught State: " + testStage);
                return testStage.ToString();
        }
    }

    /// <summary>
    /// Shared end of every run. Done makes Diagnosing false, so Update stops advancing timer_work.
    /// </summary>
    public void FinishDiagnostics() {
        SC_Util.SetButton(retryBtn, true);
        currStage = DiagnosicStage.Done;
    }

    #endregion

}
