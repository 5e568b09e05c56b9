using System;
using UnityEngine;
using UnityEngine.UI;
using SGCore;

/// <summary> Script that controls a device panel on the Sense device overview screen. </summary>
public class SC_DevicePanel : MonoBehaviour
{
    public Image deviceConnectedImage; //silhouette showing that a device is connected (H) 

    public Image deviceDisonnectedImage; //same silhouette, but disconnected Sprite (H)
    public Image connectionImage; //shows the connection type
    public Image firmwareImage; //warning triangle to update firmware (see H2 or device screen)
    public Image batteryImage; //displays state of the battery IF a device has one.
    public Text deviceText; //may display device type, otherwise tutorial boilerplate.

    public SC_MainLogic mainPanel; //the panel that controls Tooltips

    public SG_HoverAble hoverArea;

    public Button rightClickAltBtn;

    

    private RectTransform myRect; //our own rect transform.

    /// <summary>
    /// Cached on first access.
    /// </summary>
    public RectTransform PanelTransform
    {
        get
        {
            if (myRect == null)
            {
                myRect = GetComponent<RectTransform>();
            }
            return myRect;
        }
    }

    public Vector2 CenterPosition()
    {
        RectTransform self = PanelTransform;
        // This is relative to the anchors, not a world position.
        return self.anchoredPosition;
    }

    //Our functionality
    private int deviceIndex = -1; //the index of the linked device

    /// <summary>
    /// An index of -1 marks a panel with no device.
    /// </summary>
    public bool Assigned
    {
        get { return deviceIndex > -1; }
    }

    public int Index
    {
        get { return deviceIndex; }
        set { deviceIndex = value; }
    }

    /// <summary>
    /// Resolves the index against the current DeviceList on each call. Returns false, with device
    /// null, for a negative index, an index past the list's end, or a null entry.
    /// </summary>
    public bool GetLinkedDevice(out SGDevice device)
    {
        if (deviceIndex > -1)
        {
            SGDevice[] devices = DeviceList.GetDevices();
            if (deviceIndex < devices.Length)
            {
                device = devices[deviceIndex];
                if (device != null)
                {
                    return true;
                }
            }
        }
        device = null;
        return false;
    }

    public bool ShowingConnection
    {
        get { return connectionImage.gameObject.activeSelf; }
        set { connectionImage.gameObject.SetActive(value); }
    }

    public bool ShowFirmwareWarning
    {
        get { return firmwareImage.gameObject.activeSelf; }
        set { firmwareImage.gameObject.SetActive(value); }
    }

    public bool ShowConnected //show connected device / disconnect
    {
        get { return deviceConnectedImage.gameObject.activeSelf; }
        set
        {
            deviceConnectedImage.gameObject.SetActive(value);
            deviceDisonnectedImage.gameObject.SetActive(!value);
            // Hiding the connected state also hides the connection and firmware icons. Showing it
            // again does not restore them, so callers must set those icons afterwards.
            if (!value) //turn off optionals if we're not showing connected
            {
                if (ShowingConnection)
                    ShowingConnection = value;
                if (ShowFirmwareWarning)
                    ShowFirmwareWarning = value;
            }
        }
    }

    public bool ShowingBatteryState
    {
        get { return batteryImage.gameObject.activeSelf; }
        set { batteryImage.gameObject.SetActive(value); }
    }   

    public void SetBatteryImage(bool charging)
    {
        BatterySprite = charging ? SC_Images.GetChargingImage() : SC_Images.GetLowBatteryImage();
    }

    public Sprite BatterySprite
    {
        get { return batteryImage.sprite; }
        set { batteryImage.sprite = value; }
    }

    public string DeviceText
    {
        get { return deviceText != null ? deviceText.text : string.Empty; }
        set { if (deviceText != null) deviceText.text = value; }
    }

    /// <summary>
    /// Returns 0 to show nothing, 1 for charging and 2 for a low battery. Charging wins before the
    /// level is checked, and a failed level read gives 0.
    /// </summary>
    public static int ShowBatteryPanel(SGDevice device)
    {
        if (device.IsCharging())
        {
            return 1;
        }
        else
        {
            float batteryLevel;
            if (device.HasBattery() && device.GetBatteryLevel(out batteryLevel) && batteryLevel < SC_MainLogic.LowbatteryThreshold)
            {
                return 2;
            }
        }
        return 0;
    }

    /// <summary> Set battery image IFF glove has battery </summary>
    public void UpdateBatteryImage(SGDevice device)
    {
        if (device.HasBattery())
        {
            int showBatt = ShowBatteryPanel(device);
            // When the result is 0 the sprite is still set to the low-battery image, but it stays
            // hidden.
            ShowingBatteryState = showBatt > 0;
            SetBatteryImage(showBatt == 1);
        }
        else
        {
            ShowingBatteryState = false;
        }
    }
    /// <summary> Set ConnectionImage iff no battery is being shown  </summary>
    public void UpdateConnectionImage(SGDevice device)
    {
        // The battery and connection icons are mutually exclusive, so UpdateBatteryImage must run
        // before this.
        if (ShowingBatteryState)
        {
            ShowingConnection = false;
        }
        else
        {
            Sprite conImg;
            if (SC_Images.GetConnectionImage(device.GetConnectionType(), out conImg))
            {
                connectionImage.sprite = conImg;
                ShowingConnection = true;
            }
            else
            {
                ShowingConnection = false;
            }
        }
    }

    /// <summary>
    /// Does nothing when no mainPanel is assigned.
    /// </summary>
    public void SetTooltip(bool active)
    {
        if (mainPanel) {
            mainPanel.SetTooltip(active, this);
        }
    }

    public void SetRightClickMenu(bool active)
    {
        if (mainPanel) {
            mainPanel.SetRightClickMenu(active, this);
        }
    }

    public void SetRightClickMenu(bool active, float x, float y)
    {
        if (mainPanel) {
            mainPanel.SetRightClickMenu(active, x, y);
        }
    }

    public void RightClickAlt()
    {
        SetRightClickMenu(true);
    }

    /// <summary>
    /// Paired with OnDisable so the handler is registered at most once.
    /// </summary>
    void OnEnable()
    {
        if (rightClickAltBtn != null)
            rightClickAltBtn.onClick.AddListener(RightClickAlt);
    }

    void OnDisable()
    {
        if (rightClickAltBtn != null)
            rightClickAltBtn.onClick.RemoveListener(RightClickAlt);
    }


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
