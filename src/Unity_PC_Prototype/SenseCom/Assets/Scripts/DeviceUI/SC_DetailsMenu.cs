/*
 * Builds a two-column text view of one device's details, with labels on the left and values on the
 * right. GenerateDetails writes the labels and the fixed values (type, hardware version, hand, ID
 * and firmware). UpdateDetails then rebuilds the live values and appends them to the fixed ones,
 * so it relies on GenerateDetails having run first for the same device. Both calls copy icon state
 * from the clicked panel onto clonePanel. The panel stored by GenerateDetails also decides whether
 * the diagnostics button shows and which device a click hands to troubleshooting.
 */
using SGCore;
using UnityEngine;
using UnityEngine.UI;

/// <summary> Script that is able to display a textual list of more in-depth details regarding a device. </summary>
public class SC_DetailsMenu : MonoBehaviour
{
    public Text infoText; //the actual text window

    public Text nameText; //left collumn, shows names
    public Text valueText; // right collumn, shows the values.

    protected string paramNames = string.Empty; //used internally, hr collumn.
    protected string staticVars = string.Empty; //the description
    protected string dynamicVars = string.Empty; //the actual values

    protected SC_DevicePanel lastPanel = null; //the panel that we last clicked on. 
    public SC_DevicePanel clonePanel;

    public Button diagnosticsBtn;

    public bool DiagnosticsBtnActive
    {
        get
        {
            // A missing button reads as inactive instead of throwing.
            return diagnosticsBtn != null ? diagnosticsBtn.gameObject.activeSelf : false;
        }
        set
        {
            if (diagnosticsBtn != null)
                diagnosticsBtn.gameObject.SetActive(value);
        }
    }

    /// <summary> Checks if we are currently showing the panel specified in the argument </summary>
    public bool ShowingPanel(SC_DevicePanel panel)
    {
        // Compares by reference, and only while this menu is active.
        return this.gameObject.activeSelf && lastPanel != null && panel != null && ReferenceEquals(panel, lastPanel);
    }


    public void GenerateDetails(SGDevice device, SC_DevicePanel panel)
    {
        // Remembered for ShowingPanel and for the diagnostics button and click.
        lastPanel = panel;

        // Reset on every call so labels do not pile up when details are opened again.
        paramNames = string.Empty;
        paramNames += "Device:\r\n";
        paramNames += "Serial Number:\r\n";
        paramNames += "Firmware:\r\n";

        staticVars += ToString(device.GetDeviceType());
        staticVars = string.Empty; //just to be sure
        // Example: "Nova (hw) Right Hand" for a right-handed glove.
        staticVars += ToString(device.GetDeviceType()) + " (" + device.GetHardwareVersion() + ")";
        if (device is HapticGlove)
            staticVars += ((HapticGlove)device).IsRight() ? " Right Hand" : " Left Hand";

        staticVars += "\r\n";
        staticVars += device.GetDeviceID() + "\r\n";
        staticVars += "v" + device.FirmwareString() + (panel.ShowFirmwareWarning ? " (out of date)\r\n" : "\r\n");
        // A blank row in both columns keeps the static and dynamic value rows lined up with their
        // labels.
        paramNames += "\r\n";
        staticVars += "\r\n";
        paramNames += "Status:\r\n";
        paramNames += "Connection:\r\n";
        paramNames += "Receiving:\r\n";
        paramNames += "Sending:\r\n";
        // UpdateDetails adds the battery value under the same HasBattery check, so label and value
        // rows stay matched.
        if (device.HasBattery())
            paramNames += "Battery:\r\n";

        nameText.text = paramNames;
        // Shows only the static values until UpdateDetails appends the live ones.
        valueText.text = staticVars;

        clonePanel.deviceConnectedImage.sprite = panel.deviceConnectedImage.sprite;
        clonePanel.deviceDisonnectedImage.sprite = panel.deviceDisonnectedImage.sprite;
        
        UpdateDiagnosticsButton();
    }

    /// <summary>
    /// Also used by SC_ConnectionSetup.ListDevices; types without a case return "N\A".
    /// </summary>
    public static string ToString(DeviceType devType)
    {
        switch (devType)
        {
            case DeviceType.BETA_UNKNOWN:
                return "Unknown";
            case DeviceType.BETA_GLOVE:
                return "Beta Device";
            case DeviceType.ZENROZA:
                return "ZenroZa";
            case DeviceType.NOVA:
                return "Nova";
        }
        return "N\\A";
    }


    /// <summary>
    /// Rebuilds dynamicVars on each call; while disconnected every live row reads "N\A", but the
    /// row count stays the same.
    /// </summary>
    public void UpdateDetails(SGDevice device, SC_DevicePanel panel)
    {
        bool connected = device.IsConnected();
        dynamicVars = string.Empty;
        dynamicVars += connected ? "Connected\r\n" : "Disconnected\r\n";
        dynamicVars += connected ? device.GetConnectionType().ToString() + " (" + device.GetAddress() + ")\r\n" : "N\\A\r\n";
        dynamicVars += connected ? device.PacketsPerSecondReceived() + " p/sec\r\n" : "N\\A\r\n";
        dynamicVars += connected ? device.PacketsPerSecondSent() + " p/sec\r\n" : "N\\A\r\n";
        if (device.HasBattery())
        {
            float batter = 0;
            device.GetBatteryLevel(out batter);
            // The level is scaled to a percentage plus one, then clamped: 0.5 gives 51%, and 1.0
            // gives 101, clamped to 100%.
            int percentage = Mathf.Clamp(Mathf.RoundToInt(100 * batter) + 1, 0, 100);
            dynamicVars += connected ? percentage + "%" + (device.IsCharging() ? " (Charging)\r\n" : "\r\n") : "N\\A\r\n";
        }

        valueText.text = staticVars + dynamicVars;

        clonePanel.connectionImage.sprite = panel.connectionImage.sprite;
        clonePanel.deviceDisonnectedImage.sprite = panel.deviceDisonnectedImage.sprite;

        //warning and connected decide on alternatives
        clonePanel.ShowConnected = panel.ShowConnected;
        // Setting ShowConnected to false also hides the clone's connection and firmware icons, so
        // these values are copied after it to restore the source panel's state.
        clonePanel.ShowFirmwareWarning = panel.ShowFirmwareWarning;

        clonePanel.ShowingConnection = panel.ShowingConnection;
        clonePanel.ShowingBatteryState = panel.ShowingBatteryState;
        clonePanel.BatterySprite = panel.BatterySprite;

        UpdateDiagnosticsButton();
    }

    public void DiagnosticsClicked()
    {
        SGDevice linked;
        // A click does nothing unless the remembered panel shows a connected device that still
        // exists in the device list.
        if (lastPanel != null && lastPanel.ShowConnected && lastPanel.GetLinkedDevice(out linked))
        {
            SC_TroubleshootVars.GoTroubleshoot(linked);
        }
    }

    public void UpdateDiagnosticsButton()
    {
        bool diagBtnActive = false;
        SGDevice linked;
        if (lastPanel != null && lastPanel.ShowConnected && lastPanel.GetLinkedDevice(out linked))
        {
            // The button stays hidden unless troubleshooting is available for the linked,
            // connected device.
            diagBtnActive = SC_TroubleshootVars.TroubleshootingAvailable(linked);
        }
        DiagnosticsBtnActive = diagBtnActive;
    }


    /// <summary>
    /// The listener is added on enable and removed on disable, so it is never registered twice.
    /// </summary>
    void OnEnable()
    {
        if (diagnosticsBtn != null)
            diagnosticsBtn.onClick.AddListener(DiagnosticsClicked);
    }

    void OnDisable()
    {
        if (diagnosticsBtn != null)
            diagnosticsBtn.onClick.RemoveListener(DiagnosticsClicked);
    }
}
