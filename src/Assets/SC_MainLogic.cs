using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using SGCore;
using SGCore.SG;
using SGCore.Nova;

using SGCore.Util;
using SGCore.Haptics;

using DeviceType = SGCore.DeviceType;

/// <summary> This is intended as a global script, doesn't do much with individual zenrozas but should keep track of them </summary>
public class SC_MainLogic : MonoBehaviour
{
    /// <summary>
    /// LeftHand is 1, so RightHand is implicitly 2; None is used for any device type that is
    /// neither a ZenroZa nor a Nova glove.
    /// </summary>
    public enum HandSide
    {
        None = 0,
        LeftHand = 1,
        RightHand
    }
    
    /// <summary>	The last found devices.   </summary>
    protected static int lastFoundDevices = 0; 

    /// <summary>	The connect command.   </summary>
    protected static SG_BuzzCmd connectCmd = new SG_BuzzCmd(Finger.Index, 100); 
    /// <summary>	The buzz time.   </summary>
    protected static float buzzTime = 0.2f; 

    // UI ELEMENTS (TO BE EXTENDED)

    /// <summary>	Tell the software which GameObject can be instantiated as a Device Monitor. </summary>
    [Header("UI Elements")]
    public GameObject panelTemplate;
    public Canvas devicesGroup;
    /// <summary>	The update timer. </summary>
    protected float updateTimer; 
    protected float panelWidth;
    protected float panelHeight;

    // CHANGE UI DIMENSIONS
    public static readonly int defaultWidth = 512;
    public static readonly int defaultHeight = 250;

    public static readonly int expandedHeight = 450;
          

    public static readonly int glovePairStep = 200;

    public SC_DevicePanel leftHandPlaceHolder;
    public SC_DevicePanel rightHandPlaceHolder;

    public SC_TextPopup  warningPopup; 

    // tooltip menu
    [Header("Tooltip Menu")]
    public RectTransform tooltipPanel;
    public Text tooltipText;

    // right-click menu
    [Header("RighClick Menu")]
    public RectTransform basePanel;
    public RectTransform rightClickMenu;
    public SC_ClickableArea dismissalZone;
    public Button         detailBtn; 
    public Button         calibrateBtn; 
    public Button         buzzBtn; 
    public Button         troubleshootBtn; 

    // Additional menus
    [Header("Details")]
    public SC_DetailsMenu detailWindow;

    [Header("Debug")]
    public Text debugText;

    [Header("SenseCom / Timing")]
    /// <summary>	Time between checking for changes in connection/ battery/ settings. Frequent updates mean more connection overhead.  </summary>
    public float updateTime_s = 1f; // time between updates

    protected List<SC_DevicePanel> devicePanels = new List<SC_DevicePanel>(); 

    protected List<SC_DevicePanel> displayedPanels = new List<SC_DevicePanel>();

    /// <summary>	Offset of the Right Click Menu compared to its parent's center.  </summary>
    protected Vector2 rightClickOffset = new Vector2(0f, -20f);

    /// <summary>	The last selected panel.  </summary>
    protected SC_DevicePanel lastSelectedPanel; 
    /// <summary>	Offset of the Tooltip compared to its parent's center.  </summary>
    protected Vector2 toolTipOffset = new Vector2(0f, -30f); 
    /// <summary>	The last hover panel.   </summary>
    protected SC_DevicePanel lastHoverPanel;

    /// <summary>	(Immutable) the battery threshold for when a low battery warning becomes active. </summary>
    public const float LowbatteryThreshold = 0.2f;

    /// <summary>	The identify routine.   </summary>
    protected IEnumerator identifyRoutine; 
    /// <summary>	True to identify run.   </summary>
    protected bool iRoutineRuns;

    /// <summary>	SG event used for when the manager acknowledges a device status change. </summary>
    public SG.Util.SGEvent DeviceStatusChanged = new SG.Util.SGEvent();

    /// <summary>	Adds a new device. Each SGCore.SGDevice gets its own UI element with which to interact.  </summary>
    /// <param name="newDevice">	The new device. </param>
    public void AddNewDevice(SGDevice newDevice)
    {
        // The panel's Index is its position in devicePanels, because Count is read before the Add.
        SC_DevicePanel newPanel = null;         

        HandSide hs = GetHandSide(newDevice); 

        GameObject newObject = Instantiate(panelTemplate, devicesGroup.transform);                    
        newObject.SetActive(true);
        newPanel = newObject.GetComponent<SC_DevicePanel>(); 

        newPanel.mainPanel = this;
        newObject.name = newDevice.GetDeviceID();
        newPanel.DeviceText = newDevice.GetDeviceID();
        
        // The template's sprites stay in place when SC_Images has no images for this device.
        if (SC_Images.GetUIImages(newDevice, out Sprite nocon , out Sprite con) )
        {
            newPanel.deviceDisonnectedImage.sprite = nocon;
            newPanel.deviceConnectedImage.sprite = con; 
        }              

        
        // Starting as not connected makes the UpdatePanel call below treat a connected device as
        // newly connected, so the firmware check runs for it.
        newPanel.ShowConnected = false;
        newPanel.Index = devicePanels.Count;
        devicePanels.Add(newPanel);
        UpdatePanel(devicePanels[devicePanels.Count - 1], newDevice);               

    }

    /// <summary>	Returns the assumed HandSide of a SGDevice. </summary>
    /// <param name="device">	The device. </param>
    /// <returns>	The hand side. </returns>
    public static HandSide GetHandSide(SGDevice device)
    {
        // Only ZenroZa and Nova devices get a side; other types return None even if they are worn
        // on one hand.
        if (device.GetDeviceType() == DeviceType.ZENROZA)
        {
            return ((ZenroZa)device).IsRight() ? HandSide.RightHand : HandSide.LeftHand;
        }
        else if (device.GetDeviceType() == DeviceType.NOVA)
        {
            return ((NovaGlove)device).IsRight() ? HandSide.RightHand : HandSide.LeftHand;
        }
        return SC_MainLogic.HandSide.None;
    }

    /// <summary>	Updates the panel. </summary>
    /// <param name="panel"> 	The panel. </param>
    /// <param name="device">	The device. </param>
    public void UpdatePanel(SC_DevicePanel panel, SGDevice device)
    {
        // a bit expensive but ensures all images are up to date if changes occur        
        bool isConnected = device.IsConnected();

        // Changes to battery
        if (isConnected)
        {
            panel.UpdateBatteryImage(device);
            panel.UpdateConnectionImage(device);
        }

        // show only  if changed
        if (isConnected && !panel.ShowConnected)
        {
            if (SC_FirmwareChecks.GetLatestFirmware(device.GetDeviceType(), device.GetHardwareVersion(), out int latest, out int subLatest) )
            {
                int cur = device.GetFirmwareVersion();
                int subCur = device.GetSubFirmwareVersion();
                // Outdated means the major version is behind, or it is equal and the sub version
                // is behind. For example, latest 5.2 against current 5.1 is outdated, and latest
                // 4.9 against current 5.0 is not.
                bool outdated = (latest > cur) || ((latest == cur) && (subLatest > subCur));
                // ZenroZa devices never show the firmware warning, even when outdated.
                panel.ShowFirmwareWarning = outdated &&  (device.GetDeviceType() != DeviceType.ZENROZA);
            }
            else
            {
                panel.ShowFirmwareWarning = false;
            }                
        }
        else if (!isConnected && panel.ShowConnected)
        {
            // UI - by default, device is not connected
            if (ReferenceEquals(panel, lastSelectedPanel))
            {
                SetRightClickMenu(false);
            }
            
            panel.ShowingBatteryState = false;
            
            
            panel.ShowFirmwareWarning = false;
        }
        

        // change corresponding GameObject's text if needed.        
        panel.ShowConnected = isConnected;
    }
    // RIGHT CLICK MENU PART    

    /// <summary>	Sets the enabled status of the Right click Menu. </summary>
    /// <param name="active">	True to active. </param>
    public void SetRightClickMenu(bool active)
    {
        if (rightClickMenu)
            rightClickMenu.gameObject.SetActive(active); 
        if (dismissalZone)
            dismissalZone.gameObject.SetActive(active); 
    }

    /// <summary>	Rect transform to screen space. </summary>
    /// <param name="transform">	The transform. </param>
    /// <returns>	A Rect. </returns>
    public static Rect RectTransformToScreenSpace(RectTransform transform)
    {
        // This converts to a top-left origin and moves from pivot to corner. For example, size
        // 100x50, pivot (0.5,0.5), position (200,300) and a screen height of 600 give x 150 and y
        // 275.
        Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);
        Rect rect = new Rect(transform.position.x, Screen.height - transform.position.y, size.x, size.y);
        rect.x -= (transform.pivot.x * size.x);
        rect.y -= ((1.0f - transform.pivot.y) * size.y);
        return rect;
    }

    /// <summary>	Sets a convert to canvas space. </summary>
    /// <param name="localPos">	The local position. </param>
    /// <param name="canvas">  	The canvas. </param>
    /// <returns>	Finds a position relative to the canvas' origin, instead of its pivot. </returns>
    public static Vector2 ToCanvasSpace(Vector2 localPos, RectTransform canvas)
    {
        Vector2 size = canvas.sizeDelta;
        Vector2 pivot = canvas.pivot;
        Vector2 anchored = new Vector2(canvas.sizeDelta.x * canvas.pivot.x, canvas.sizeDelta.y * canvas.pivot.y);
        Debug.Log("Given position " + localPos.ToString() + " on a canvas with origin at "+ anchored.ToString() + " we have to make 100, 0...");
        // The position is shifted by the pivot's share of the size. For example, a 512x250 canvas
        // with its pivot at (0.5,0.5) maps (0,0) to (-256,125).
        var x = localPos.x - size.x * pivot.x;
        var y = localPos.y + size.y * pivot.y;
        Vector2 convertedPosition = new Vector2(x, y);
        return convertedPosition;
    }

    /// <summary>	Sets the enabled status of the Right click Menu. </summary>
    /// <param name="active">	  	True to active. </param>
    /// <param name="fromPanel">	The panel from where you opened it. </param>
    public void SetRightClickMenu(bool active, SC_DevicePanel fromPanel) // used for later onclick operations.
    {
        if (active)
        {
            // We need the index of the devicePanel that opened this              
            if (fromPanel.GetLinkedDevice(out SGDevice from))
            {                
                DeviceType type = from.GetDeviceType();

                bool calControllable = false;
                // The calibrate button is always hidden, since its handler has no implementation.
                calibrateBtn.gameObject.SetActive(calControllable);

                // Buzz cmd is supported by all for now.
                bool buzzControllable = true; 
                buzzBtn.gameObject.SetActive(buzzControllable);

                bool hasTroubleShooter = SC_TroubleshootVars.TroubleshootingAvailable(from);               
                troubleshootBtn.gameObject.SetActive(hasTroubleShooter); 

                lastSelectedPanel = fromPanel;

                Rect rt = RectTransformToScreenSpace(fromPanel.PanelTransform);
                // The menu sits 20 units below the selected panel's centre.
                Vector2 pos = fromPanel.CenterPosition() + rightClickOffset;
                SetRightClickMenu(active, pos.x, pos.y);
            }            
        }
        else
        {
            SetRightClickMenu(active);
        }
    }

    public void SetTooltip(bool active, SC_DevicePanel fromPanel)
    {
        if (active)
        {
            // The first panel hovered owns the tooltip. Another panel can't take it until
            // TryClearLastHover releases it.
            if (lastHoverPanel == null || (lastHoverPanel != null  && ReferenceEquals(fromPanel, lastHoverPanel)) )
            {
                lastHoverPanel = fromPanel;

                // A tooltip is shown only for an assigned panel with a firmware warning; other
                // panels claim lastHoverPanel but show nothing.
                bool complexTooltip = fromPanel.Assigned && fromPanel.ShowFirmwareWarning;

                if (complexTooltip)
                {
                    //assemble content
                    if (tooltipText != null)
                    {
                        tooltipText.text = "Device firmware is out of date, but is still compatible with all API's";
                    }

                    Rect rt = RectTransformToScreenSpace(fromPanel.PanelTransform);
                    float x = (fromPanel.PanelTransform.anchoredPosition.x);
                    // Combined with toolTipOffset (0,-30), the tooltip ends up 10 units below the
                    // panel's anchored position.
                    float y = (fromPanel.PanelTransform.anchoredPosition.y) + 20f;
                    SetTooltip(active, x, y);
                }
            }
        }
        else
        {
            TryClearLastHover(fromPanel);
            SetTooltip(active);
        }
    }
    

    public void SetTooltip(bool active)    
    {
        if (tooltipPanel)
        {
            tooltipPanel.gameObject.SetActive(active);
        }
    }

    public void SetTooltip(bool active, float x, float y)
    {
        if (tooltipPanel)
        {
            tooltipPanel.anchoredPosition = new Vector2(x, y) + toolTipOffset;
            tooltipPanel.gameObject.SetActive(active);
        }
    }

    public void TryClearLastHover(SC_DevicePanel panel) //tries to null the lasthover.
    {
        if (lastHoverPanel != null && ReferenceEquals(panel, lastHoverPanel))
        {
            lastHoverPanel = null;
        }
    }

    public void SetRightClickMenu(bool active, float x, float y) // used for setting specific x and h values
    {        
        if (rightClickMenu)
        {
            rightClickMenu.anchoredPosition = new Vector2(x, y);
            rightClickMenu.gameObject.SetActive(active);
        }
        if (dismissalZone)
            dismissalZone.gameObject.SetActive(active);
    }

    /// <summary>	Sets the user interface. </summary>
    private void SetupUI()
    {
        // SET UP DIFFERENT UI ELEMENTS HERE.
        SC_ResolutionManager.SetScreenResolution(defaultWidth, defaultHeight);
        
        var rt = panelTemplate.GetComponent<RectTransform>();
        panelWidth = rt.sizeDelta.x;
        panelHeight = rt.sizeDelta.y;

        leftHandPlaceHolder.ShowConnected = false;
        rightHandPlaceHolder.ShowConnected = false;

        leftHandPlaceHolder.ShowFirmwareWarning = false;
        rightHandPlaceHolder.ShowFirmwareWarning = false;

        leftHandPlaceHolder.ShowingConnection = false;
        rightHandPlaceHolder.ShowingConnection = false;

        rightHandPlaceHolder.mainPanel = this;
        leftHandPlaceHolder.mainPanel = this;

        SetTooltip(false);
        SetRightClickMenu(false);

        // Listeners are added here and never removed, so SetupUI must run only once per instance,
        // or each click would fire twice.
        dismissalZone.Clicked += DismissalZone_Clicked;
        detailBtn.onClick.AddListener(RightClick_Details);
        calibrateBtn.onClick.AddListener(RightClick_Calibrate);
        buzzBtn.onClick.AddListener(RightClick_Identify);
        troubleshootBtn.onClick.AddListener(RightClick_Troubleshoot);

        detailWindow.gameObject.SetActive(false);

        warningPopup.Showing = false; 
    }

    /// <summary>	Dismissal zone clicked, called when the dismissal zone is clicked. </summary>
    /// <param name="source">	Source for the. </param>
    /// <param name="args">  	Event information. </param>

    private void DismissalZone_Clicked(object source, SC_ClickableArea.SC_ClickEvent args)
    {
        SetRightClickMenu(false);
    }

    private void SortDevicePanels()
    {        
        // Each side keeps only the first connected glove found. Further gloves of the same side,
        // and devices that are not gloves, go into others after both hand slots.
        List<SC_DevicePanel> others = new List<SC_DevicePanel>(devicePanels.Count); // future devices, to our knoweledge, to be expected to be included.
        SC_DevicePanel L = null; 
        SC_DevicePanel R = null; 

        /// CREATE LISTS ---------------------
        for (int i = 0; i < devicePanels.Count; i++)
        {
            if (devicePanels[i].GetLinkedDevice(out SGDevice curDevice)
                && curDevice.IsConnected())
            {
                (devicePanels[i]).gameObject.SetActive(true);

                if (curDevice is HapticGlove glove)
                {
                    bool isRight = glove.IsRight();
                    if (isRight && R == null)
                    {
                        R = devicePanels[i];
                    }
                    else if (!isRight && L == null)
                    {
                        L = devicePanels[i];
                    }
                    else
                    {
                        others.Add(devicePanels[i]);
                    }
                }
                else
                {
                    others.Add(devicePanels[i]);
                }
            }
            else
            {
                (devicePanels[i]).gameObject.SetActive(false);
            }
        }


        /// REARRANGE ORDERING ------------------------
        List<SC_DevicePanel> newOrder = new List<SC_DevicePanel>(devicePanels.Count);
        SC_DevicePanel firstL = (L != null) ? L : leftHandPlaceHolder;
        newOrder.Add(firstL);
        // A placeholder is visible only while no connected glove of its side exists, so the first
        // two slots are always left then right.
        leftHandPlaceHolder.gameObject.SetActive(L == null);


        SC_DevicePanel firstR = (R != null) ? R : rightHandPlaceHolder;
        newOrder.Add(firstR);
        rightHandPlaceHolder.gameObject.SetActive(R == null);

        // Remainders.
        for (int i = 0; i < others.Count; i++)
        {
            others[i].gameObject.SetActive(others[i].ShowConnected);
            newOrder.Add(others[i]);
        }

        // this un-does combination set up in initial connection
        for (int i = 0; i < newOrder.Count; i++)
        {
            newOrder[i].PanelTransform.SetParent(null);
        }

        for (int i = 0; i < newOrder.Count; i++)
        {            
            newOrder[i].PanelTransform.SetParent(devicesGroup.transform);
        }

        displayedPanels = newOrder; 
    }

    /// <summary>	Updates the user interface. </summary>
    private void UpdateUI()
    {

        // Panel i is paired with devices[i]. This relies on DeviceList keeping device order and
        // never returning fewer devices than there are panels.
        SGDevice[] devices = DeviceList.GetDevices();

        // Update old ones:
        int found = 0;
        for (int i = 0; i < devicePanels.Count; i++)
        {
            // This holds the state from the previous update and is compared after UpdatePanel to
            // detect a connect or disconnect.
            bool changed = devicePanels[i].ShowConnected; 
            UpdatePanel(devicePanels[i], devices[i]);
            if (!changed && devicePanels[i].ShowConnected)
            {
                DeviceStatusChanged.Invoke(); // Gloves are now found
            }
            else if (changed && !devicePanels[i].ShowConnected)
            {
                DeviceStatusChanged.Invoke(); // Gloves have disappeared
            }

            if (devicePanels[i].ShowConnected)
            {
                found++; 
            }

            if (detailWindow.ShowingPanel(devicePanels[i]))
            {
                detailWindow.UpdateDetails(devices[i], devicePanels[i]);
            }
        }

        // Generate upDated sprites, add new ones.
        for (int j = devicePanels.Count; j < devices.Length; j++)
        {
            string addString = "Found a new Device " + devices[j].GetDeviceIndex() + " of type " + devices[j].GetDeviceType() +
                " called " + devices[j].GetDeviceID() + " over " + devices[j].GetConnectionType() + " connection.";
            Debug.Log(addString);
            AddNewDevice(devices[j]);
            // This fires for every new device, whether or not it is connected yet.
            DeviceStatusChanged.Invoke(); // New Gloves
            if (devicePanels[j].ShowConnected)
            {
                found++;
            }
        }

        if (devices.Length > 0 && found > 0)
        {
            warningPopup.Showing = false;
            SortDevicePanels();

            int newamount = displayedPanels.Count;
            // newOrder always holds both hand slots, so pairs is at least 1. For example, 3 panels
            // give 2 pairs and a height of 250 + 200 = 450; 2 panels keep 250.
            int pairs = Mathf.CeilToInt(newamount / 2f);

            int newHeight = SC_MainLogic.defaultHeight + (pairs - 1) * SC_MainLogic.glovePairStep;
            SC_ResolutionManager.SetScreenResolution(SC_MainLogic.defaultWidth, newHeight); // make it a bit bigger.
        }
        else
        {
            // With no connected device, the general troubleshooter decides whether a warning is
            // shown instead of the device list.
            SC_ConnTroubleshoot.GeneralTroubleCode noGloveError = SC_ConnTroubleshoot.TroubleshootGeneral();

            if (noGloveError == SC_ConnTroubleshoot.GeneralTroubleCode.NoErrors)
            {
                warningPopup.Showing = false; 
            }
            else
            {
                warningPopup.Text = SC_ConnTroubleshoot.GetMessage(noGloveError);
                warningPopup.Showing = true; 
            }

            
        }
      
    }

    /// <summary>	Update the on-screen message of the manager. </summary>
    /// <param name="message">	The message. </param>
    private void UpdateDebugText(string message)
    {
        debugText.text = message;
    }

    /// <summary>	Shut down the senseCom Service.  </summary>
    public void ShutDown()
    {
        Application.Quit();      
    }


    /// <summary>	Executes the 'destroy' action.  </summary>
    private void OnDestroy()
    {

    }

    // RIGHT CLICK MENU BUTTONS    
    public void RightClick_Details()
    {
        // The panel must be alive and have a valid index before its linked device is looked up.
        if (lastSelectedPanel && lastSelectedPanel.Index > -1)
        {
            // find SG.HapticGlove associated to this one
            Debug.Log("Wanting details about " + lastSelectedPanel.name + " with index " + lastSelectedPanel.Index);
            if (lastSelectedPanel.GetLinkedDevice(out SGDevice curDevice))
            {
                SetRightClickMenu(false); //hide right click menu            
                // Details are generated and then filled once, so the window shows current values
                // before the next UpdateUI refreshes them.
                detailWindow.GenerateDetails(curDevice, lastSelectedPanel);
                detailWindow.UpdateDetails(curDevice, lastSelectedPanel);
                detailWindow.gameObject.SetActive(true);
            }


        }

    }

    public void RightClick_Calibrate()
    {
        Debug.LogError("Function not found!");
    }

    public void RightClick_Identify()
    {
        // This prevents overlapping identify buzzes. The coroutine sets the flag before its first
        // yield, which runs inside StartCoroutine.
        if (!iRoutineRuns)
        {
            if (lastSelectedPanel && lastSelectedPanel.Index > -1)
            {
                Debug.Log("Wanting to identify " + lastSelectedPanel.name + " with index " + lastSelectedPanel.Index);
                if (lastSelectedPanel.GetLinkedDevice(out SGDevice linked) )
                {
                    DeviceType type = linked.GetDeviceType();

                    if (type == DeviceType.ZENROZA)
                    {
                        ((ZenroZa)linked).SendHaptics(new SG_BuzzCmd(Finger.Index, 80)); // pattern test                                              
                        // The buzz is stopped after 0.3 s. Only HapticGlove devices receive the
                        // stop command.
                        identifyRoutine = WaitAndStopHaptics(0.3f, linked);
                        StartCoroutine(identifyRoutine);
                    }
                    else if (type == DeviceType.NOVA)
                    {
                        ((NovaGlove)linked).SendHaptics(new ThumperCmd(50)); // pattern test                                              
                        identifyRoutine = WaitAndStopHaptics(0.3f, linked);
                        StartCoroutine(identifyRoutine);
                    }
                    else
                    {
                        Debug.Log("This device has no hapitc capabilities");
                    }                    
                }                
            }
        }
        else
        {
            Debug.Log("Already testing a device!");
        }

    }

    /// <summary>	Right click troubleshoot button press. </summary>
    public void RightClick_Troubleshoot()
    {
        if (lastSelectedPanel && lastSelectedPanel.Index > -1)
        {
            if (lastSelectedPanel.GetLinkedDevice(out SGDevice linked) )
            {
                SC_TroubleshootVars.GoTroubleshoot(linked);
            }
        }
    }


    /// <summary>	Ienumerator is used to stop Identify haptics command. </summary>
    /// <param name="waitTime">	Time to wait [s]  </param>
    /// <param name="device">	The device. </param>
    /// <returns>	. </returns>
    private IEnumerator WaitAndStopHaptics(float waitTime, SGDevice device)
    {
        iRoutineRuns = true; 
        yield return new WaitForSeconds(waitTime);
       
       
        if (device != null)
        {
            if (device is HapticGlove)
            {
                ( (HapticGlove) device).StopHaptics();
            }                
        }        
        iRoutineRuns = false;
    }


    // GENERIC UNITY FUNCTIONS

    /// <summary>	Executes the 'application quit' action.  </summary>
    private void OnApplicationQuit()
    {
        
    }

    /// <summary>	Executes the 'awake' action.   </summary>
    private void Awake()
    {
        
    }

    /// <summary>	Executes the 'start' action.  </summary>
    private void Start()
    {
        SetupUI();
        UpdateDebugText("Initialized with code " + SC_ConnectionSetup.initCode);

        /// PUSH UI
        UpdateUI();
    }

    /// <summary>	Executes the 'update' action.   </summary>
    private void Update()
    {        
        // Updates run every updateTime_s seconds. The timer resets to zero, so leftover time is
        // dropped. With updateTime_s at zero or below, UpdateUI never runs after Start.
        if (updateTimer < updateTime_s)
        {
            updateTimer += Time.deltaTime;

            if (updateTimer >= updateTime_s)
            {
                updateTimer = 0f; 
                UpdateUI();
            }
        }

    }
}
