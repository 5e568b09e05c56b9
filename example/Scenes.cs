// The host's part of Unity: builds the objects of SenseCom's five scenes in code, with the scripts on them and
// their fields wired as the scenes would (no .unity files), and registers each under its scene name.
using UnityEngine;
using UnityEngine.UI;
using SG;
using SG.Util;

/// <summary>
/// Builds each scene's object tree in code and gives Player one builder per scene name. All object
/// creation and field wiring for a scene happens inside its builder; no component here is looked up
/// at run time.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Each name comes from SC_SceneControl.GetSceneName for its enum value, so a scene switch by
    /// that name finds the matching builder. Five scenes are registered, and MainMenu is built by
    /// BuildBase.
    /// </summary>
    public static void Register()
    {
        Player.RegisterScene(SC_SceneControl.GetSceneName(SC_SceneControl.SCScene.MainMenu), BuildBase);
        Player.RegisterScene(SC_SceneControl.GetSceneName(SC_SceneControl.SCScene.HG_Calibration), BuildCalibration);
        Player.RegisterScene(SC_SceneControl.GetSceneName(SC_SceneControl.SCScene.Troubleshoot_SenseCom), BuildTroubleshoot);
        Player.RegisterScene(SC_SceneControl.GetSceneName(SC_SceneControl.SCScene.Troubleshoot_Nova), BuildNovaTroubleshoot);
        Player.RegisterScene(SC_SceneControl.GetSceneName(SC_SceneControl.SCScene.Troubleshoot_DK1), BuildDK1Troubleshoot);
    }

    // SCENES -------------------------------------------------------------------------------------------------

    private static void BuildBase()
    {
        // ConnectionSetup creates the root first, so every script below is added to that same
        // object.
        GameObject senseCom = ConnectionSetup("SenseCom");
        senseCom.AddComponent<SC_Debugger>();
        senseCom.AddComponent<SC_ResolutionManager>();
        SC_HG_Calibration calibration = senseCom.AddComponent<SC_HG_Calibration>(); // counts the Novas before the panels report them
        SC_MainLogic main = senseCom.AddComponent<SC_MainLogic>();
        SC_MainMenu menu = senseCom.AddComponent<SC_MainMenu>();
        SC_Reconnect_Devices rescan = senseCom.AddComponent<SC_Reconnect_Devices>();
        senseCom.AddComponent<SC_SceneControl>();
        senseCom.AddComponent<SC_Logging>();
        senseCom.AddComponent<SC_Util>();
        senseCom.AddComponent<SC_ColorCodes>();

        // The two hand panels are children of the Devices canvas and show their placeholder text
        // until a device fills them.
        main.devicesGroup = Obj("Devices", null).AddComponent<Canvas>();
        main.leftHandPlaceHolder = Panel("LeftHand", main.devicesGroup.gameObject, main);
        main.leftHandPlaceHolder.DeviceText = "Connect a left-hand glove";
        main.rightHandPlaceHolder = Panel("RightHand", main.devicesGroup.gameObject, main);
        main.rightHandPlaceHolder.DeviceText = "Connect a right-hand glove";
        // The template is a separate root, sized 256 by 200 and deactivated, so show never prints
        // it.
        main.panelTemplate = Panel("PanelTemplate", null, main).gameObject;
        (main.panelTemplate.transform as RectTransform).sizeDelta = new Vector2(256, 200);
        main.panelTemplate.SetActive(false);

        // The popup's Text sits on the popup's own object, so its message prints on the Warning
        // line.
        main.warningPopup = Obj("Warning", null).AddComponent<SC_TextPopup>();
        main.warningPopup.itemText = main.warningPopup.gameObject.AddComponent<Text>();
        main.tooltipText = Label("Tooltip", null, string.Empty);
        // The tooltip label's own transform serves as the tooltip panel, so moving or hiding one
        // moves or hides the other.
        main.tooltipPanel = main.tooltipText.transform as RectTransform;

        GameObject rightClick = Obj("RightClickMenu", null);
        // The four menu buttons are children of RightClickMenu, so they appear and hide with it.
        // The dismiss zone is a separate root.
        main.rightClickMenu = rightClick.transform as RectTransform;
        main.dismissalZone = Obj("DismissZone", null).AddComponent<SC_ClickableArea>();
        main.detailBtn = Btn("Details", rightClick, "Details");
        main.calibrateBtn = Btn("Calibrate", rightClick, "Calibrate");
        main.buzzBtn = Btn("Identify", rightClick, "Identify");
        main.troubleshootBtn = Btn("Troubleshoot", rightClick, "Troubleshoot");

        GameObject details = Obj("DetailsWindow", null);
        main.detailWindow = details.AddComponent<SC_DetailsMenu>();
        // Panel gets a null main-logic argument here, so this copy has no mainPanel link, unlike
        // the hand panels.
        main.detailWindow.clonePanel = Panel("Device", details, null);
        main.detailWindow.nameText = Label("Names", details, string.Empty);
        main.detailWindow.valueText = Label("Values", details, string.Empty);
        main.detailWindow.diagnosticsBtn = Btn("Diagnostics", details, "Diagnostics");
        // Close has no script behind it; its listener just deactivates the window object.
        Btn("Close", details, "Close").onClick.AddListener(() => details.SetActive(false));

        main.debugText = Label("DebugText", null, string.Empty);

        calibration.mainLogic = main;
        // The calibration script gets the main logic and its own root-level button, separate from
        // the right-click Calibrate.
        calibration.calibrationButton = Btn("CalibrateGloves", null, "Calibrate");

        menu.menuButton = Btn("MenuButton", null, "Menu");
        GameObject menuPanel = Obj("MainMenu", null);
        (menuPanel.transform as RectTransform).sizeDelta = new Vector2(200, 250);
        menu.mainMenuExp = menuPanel.AddComponent<SC_MovePanel>();
        menu.settingsButton = Btn("Settings", menuPanel, "Settings");
        menu.settingsHL = Obj("SettingsHL", menuPanel);
        menu.connectionsButton = Btn("Connections", menuPanel, "Connections");
        SC_WebsiteBtn website = Btn("Website", menuPanel, "Visit our website").gameObject.AddComponent<SC_WebsiteBtn>();
        // The website component gets the Button on its own object, added by Btn just before.
        website.button = website.GetComponent<Button>();
        website.website = "https://www.glovemaker.example/";
        // Quit is wired straight to main.ShutDown rather than through the menu script.
        Btn("Quit", menuPanel, "Quit").onClick.AddListener(main.ShutDown);
        menu.mmDismiss = Obj("MenuDismiss", null).AddComponent<SC_ClickableArea>();

        GameObject settings = Obj("SettingsPanel", null);
        (settings.transform as RectTransform).sizeDelta = new Vector2(200, 250);
        menu.settingsPanel = settings.AddComponent<SC_SettingsMenu>();
        Label("AutoCalibrateLabel", settings, "Calibrate a Nova when it connects");
        menu.settingsPanel.toggle_NovaAutoCal = Obj("AutoCalToggle", settings).AddComponent<SC_UIToggle>();
        // The toggle's state is a Slider on the toggle's own object, so show prints it as a slider
        // value.
        menu.settingsPanel.toggle_NovaAutoCal.slider = menu.settingsPanel.toggle_NovaAutoCal.gameObject.AddComponent<Slider>();
        menu.settingsPanel.closeSettingsBtn = Btn("CloseSettings", settings, "Close");

        rescan.scanBtn = Btn("RescanBtn", null, "Rescan");
        // Both popups are plain labels whose objects the rescan script holds, not their Text
        // components.
        rescan.scanPopup = Label("PleaseWait", null, "Please wait while we look for your devices...").gameObject;
        rescan.idlePopup = Label("IdlePopup", null, "A device is idle. Turn it on, then press Rescan.").gameObject;
    }

    private static void BuildCalibration()
    {
        // The calibration root carries both the scene script, whose ReturnToMain serves the Back
        // button, and the calibration script that owns the hands and labels.
        GameObject root = ConnectionSetup("Calibration");
        SC_HapticGloveCalibration scene = root.AddComponent<SC_HapticGloveCalibration>();
        SC_ZenroZaCal cal = root.AddComponent<SC_ZenroZaCal>();
        cal.leftHand = Hand("LeftHand");
        cal.rightHand = Hand("RightHand");
        cal.instructionText = Label("Instructions", null, string.Empty);
        cal.leftHandInstr = Label("LeftInstructions", null, string.Empty);
        cal.rightHandInstr = Label("RightInstructions", null, string.Empty);
        SC_CloneTxt clone = root.AddComponent<SC_CloneTxt>();
        // Copies from the UI label to a world TextMesh, so show prints the instructions twice,
        // once per kind of text.
        clone.direction = SC_CloneTxt.CloneDirection.UI_to_World;
        clone.UIText = cal.instructionText;
        clone.worldText = Obj("WorldInstructions", null).AddComponent<TextMesh>();
        Btn("Back", null, "Back").onClick.AddListener(scene.ReturnToMain);
    }

    private static void BuildTroubleshoot()
    {
        GameObject root = ConnectionSetup("Troubleshoot");
        SC_ConnTroubleshoot diagnosis = root.AddComponent<SC_ConnTroubleshoot>();
        diagnosis.instrText = Label("Diagnosis", null, string.Empty);
        diagnosis.devicesText = Label("Connections", null, string.Empty);
        diagnosis.backBtn = Btn("Back", null, "Back");
        diagnosis.retryBtn = Btn("Retry", null, "Retry");

        SC_StaticScrollList scroll = root.AddComponent<SC_StaticScrollList>();
        // The viewport is the Connections label itself, with its left edge offset by 20, and the
        // scroll bar starts hidden.
        scroll.viewPort = diagnosis.devicesText.transform as RectTransform;
        scroll.viewPort.offsetMin = new Vector2(20, 0);
        scroll.scrollBar = Obj("ScrollBar", null).AddComponent<Scrollbar>();
        scroll.scrollBar.gameObject.SetActive(false);

        // These two scripts only get a label each to write into.
        root.AddComponent<SC_T_ConnectionStates>().uiText = Label("ConnectionStates", null, string.Empty);
        root.AddComponent<SG_PortScan>().placeHolderText = Label("Ports", null, string.Empty);
    }

    private static void BuildNovaTroubleshoot()
    {
        GameObject root = ConnectionSetup("NovaTroubleshoot");
        Nova_TroubleShoot ts = root.AddComponent<Nova_TroubleShoot>();
        ts.titleText = Label("Title", null, string.Empty);
        ts.prevBtn = Btn("Previous", null, "Previous");
        ts.nextBtn = Btn("Next", null, "Next");
        // The back button's script lives on the root, apart from the step buttons.
        root.AddComponent<SC_BackButton>().backBtn = Btn("Back", null, "Back");

        // Step returns the component and passes out its root object, so the step's labels can be
        // parented under it.
        ts.connectionInstr = Step<NovaTS_ValidateStep>("Scanning", out GameObject scanning);
        Label("Waiting", scanning, "Waiting for a Nova to connect...");

        ts.speedModule = Step<NovaTS_SpeedTest>("SpeedTest", out GameObject speed);
        ts.speedModule.instrText = Label("Instructions", speed, string.Empty);
        ts.speedModule.variablesText = Label("Variables", speed, string.Empty);

        ts.finalPage = Step<NovaTS_FurtherReads>("FurtherReads", out GameObject further);
        ts.finalPage.instructionTxt = Label("Instructions", further, string.Empty);
        ts.finalPage.outputTxt = Label("Output", further, string.Empty);
        ts.finalPage.websiteButton = Btn("Website", further, "Support website");
        ts.finalPage.locateLogsButton = Btn("GenerateReport", further, "Generate Report");

        // This runs last because Children copies only the children that exist at that moment. A
        // label added to a step after this loop would not be in its qcObjects.
        foreach (NovaTS_ValidateStep step in new NovaTS_ValidateStep[] { ts.connectionInstr, ts.speedModule, ts.finalPage })
        {
            step.qcObjects = Children(step.gameObject);
        }
    }

    private static void BuildDK1Troubleshoot()
    {
        GameObject root = ConnectionSetup("DK1Troubleshoot");
        DK1_TroubleShoot ts = root.AddComponent<DK1_TroubleShoot>();
        ts.titleText = Label("Title", null, string.Empty);
        ts.debugText = Label("Debug", null, string.Empty);
        // A bare root object, with no component, given to the troubleshooter as its background.
        ts.backgroundElement = Obj("Background", null);
        ts.prevBtn = Btn("Previous", null, "Previous");
        ts.nextBtn = Btn("Next", null, "Next");
        root.AddComponent<SC_BackButton>().backBtn = Btn("Back", null, "Back");
        ts.leftHand = Hand("LeftHand");
        ts.rightHand = Hand("RightHand");

        ts.connectionInstr = Step<DK1TS_ValidateStep>("Scanning", out GameObject scanning);
        Label("Waiting", scanning, "Waiting for a ZenroZa DK1 to connect...");
        ts.initialInstr = Step<DK1TS_ValidateStep>("Introduction", out GameObject intro);
        Label("Instructions", intro, "This troubleshooter tests your DK1's sensors, force-feedback, vibration motors and IMU. Use Next and Previous, or the arrow keys.");

        ts.sensorModule = Step<DK1TS_SensorTests>("SensorData", out GameObject sensors);
        ts.sensorModule.sensorInstructions = Label("Instructions", sensors, string.Empty);
        // Five rows, Row0 to Row4, each with X, Y and Z labels and one check mark object per axis.
        ts.sensorModule.sensorVisuals = new DK1TS_SensorRow[5];
        for (int f = 0; f < 5; f++)
        {
            DK1TS_SensorRow row = Obj("Row" + f, sensors).AddComponent<DK1TS_SensorRow>();
            row.title = Label("Title", row.gameObject, string.Empty);
            row.sensorTexts = new Text[] { Label("X", row.gameObject, string.Empty), Label("Y", row.gameObject, string.Empty), Label("Z", row.gameObject, string.Empty) };
            row.checkMarks = new GameObject[] { Obj("CheckX", row.gameObject), Obj("CheckY", row.gameObject), Obj("CheckZ", row.gameObject) };
            ts.sensorModule.sensorVisuals[f] = row;
        }
        ts.sensorModule.gloveModelLeft = Obj("LeftGloveModel", null).AddComponent<SG_DK1Model>();
        ts.sensorModule.gloveModelRight = Obj("RightGloveModel", null).AddComponent<SG_DK1Model>();

        // One builder serves both steps because DK1TS_VibroTests derives from DK1TS_FFBTests,
        // which is what HapticsStep's constraint requires.
        ts.ffbModule = HapticsStep<DK1TS_FFBTests>("ForceFeedback");
        ts.vibroModule = HapticsStep<DK1TS_VibroTests>("Vibrotactile");

        ts.imuModule = Step<DK1TS_IMUTests>("IMU", out GameObject imu);
        ts.imuModule.instructionTxt = Label("Instructions", imu, string.Empty);
        ts.imuModule.sensorText = Label("Sensor", imu, string.Empty);
        ts.imuModule.calibrButton = Btn("Recalibrate", imu, "Re-calibrate");
        ts.imuModule.IMUOutput = ColorCube("IMUCube").transform;
        ts.imuModule.calibratedIMU = ColorCube("CalibratedCube").transform;
        ts.imuModule.zeroRotation = Obj("ZeroRotation", null).transform;
        ts.imuModule.leftHandObjs = new GameObject[] { ts.imuModule.IMUOutput.gameObject, ts.imuModule.calibratedIMU.gameObject };
        // Both fields share one array, so either hand shows and hides the same two cubes.
        ts.imuModule.rightHandObjs = ts.imuModule.leftHandObjs;

        ts.finalPage = Step<DK1TS_FurtherReads>("FurtherReads", out GameObject further);
        ts.finalPage.instructionTxt = Label("Instructions", further, string.Empty);
        ts.finalPage.outputTxt = Label("Output", further, string.Empty);
        ts.finalPage.websiteButton = Btn("Website", further, "Support website");
        ts.finalPage.locateLogsButton = Btn("GenerateReport", further, "Generate Report");

        // All seven steps of this troubleshooter are listed, including the two plain validate
        // steps.
        foreach (DK1TS_ValidateStep step in new DK1TS_ValidateStep[] { ts.connectionInstr, ts.initialInstr, ts.sensorModule, ts.ffbModule, ts.vibroModule, ts.imuModule, ts.finalPage })
        {
            step.qcObjects = Children(step.gameObject);
        }
    }

    // BUILDING BLOCKS ----------------------------------------------------------------------------------------

    private static GameObject Obj(string name, GameObject parent)
    {
        GameObject obj = new GameObject(name);
        // With no parent the object stays a scene root, which show lists at the top level.
        if (parent != null)
        {
            obj.transform.SetParent(parent.transform);
        }
        return obj;
    }

    /// <summary> The scene's root with the SC_ConnectionSetup that starts and quits SenseCom, and its shutdown overlay. </summary>
    private static GameObject ConnectionSetup(string name)
    {
        GameObject root = Obj(name, null);
        // The overlay is its own root label, not a child of the scene root.
        root.AddComponent<SC_ConnectionSetup>().shutdownOverlay = Label("ShutdownOverlay", null, "Shutting down SenseCom...").gameObject;
        return root;
    }

    private static Text Label(string name, GameObject parent, string text)
    {
        Text label = Obj(name, parent).AddComponent<Text>();
        // The text is set at build time, so show prints it before any script changes it.
        label.text = text;
        return label;
    }

    private static Button Btn(string name, GameObject parent, string caption)
    {
        // A button is a Text with a Button on the same object. Show prints its caption and
        // [button] on one line, and click finds it by this name.
        Text label = Label(name, parent, caption);
        return label.gameObject.AddComponent<Button>();
    }

    private static Image Img(string name, GameObject parent)
    {
        return Obj(name, parent).AddComponent<Image>();
    }

    private static GameObject[] Children(GameObject obj)
    {
        // Only direct children, in sibling order. An object with none gives an empty array, not
        // null.
        GameObject[] children = new GameObject[obj.transform.childCount];
        for (int i = 0; i < children.Length; i++)
        {
            children[i] = obj.transform.GetChild(i).gameObject;
        }
        return children;
    }

    private static T Step<T>(string name, out GameObject obj) where T : MonoBehaviour
    {
        // The step object is always a scene root; only the component type varies.
        obj = Obj(name, null);
        return obj.AddComponent<T>();
    }

    /// <summary> A device panel: silhouettes, connection, firmware and battery icons, name, hover area and menu button. </summary>
    private static SC_DevicePanel Panel(string name, GameObject parent, SC_MainLogic main)
    {
        GameObject obj = Obj(name, parent);
        SC_DevicePanel panel = obj.AddComponent<SC_DevicePanel>();
        panel.deviceConnectedImage = Img("Connected", obj);
        panel.deviceDisonnectedImage = Img("Disconnected", obj);
        panel.connectionImage = Img("Connection", obj);
        panel.firmwareImage = Img("FirmwareWarning", obj);
        panel.batteryImage = Img("Battery", obj);
        // The battery icon starts hidden, while the other icons start active.
        panel.batteryImage.gameObject.SetActive(false);
        panel.deviceText = Label("Name", obj, string.Empty);
        panel.mainPanel = main;
        panel.hoverArea = obj.AddComponent<SG_HoverAble>();
        // The hover area sits on the panel's own object and links back to it.
        panel.hoverArea.panel = panel;
        panel.rightClickAltBtn = Btn("MenuBtn", obj, "...");
        return panel;
    }

    /// <summary> A tracked hand with its glove link and hand model. </summary>
    private static SG_TrackedHand Hand(string name)
    {
        GameObject obj = Obj(name, null);
        SG_TrackedHand hand = obj.AddComponent<SG_TrackedHand>();
        // The glove component shares the hand's object, and the model is a child transform.
        hand.gloveHardware = obj.AddComponent<SG_HapticGlove>();
        hand.handModel = Obj("HandModel", obj).transform;
        return hand;
    }

    /// <summary> A force-feedback or vibration step: five finger sliders (0-100), on / off / toggle buttons. </summary>
    private static T HapticsStep<T>(string name) where T : DK1TS_FFBTests
    {
        T step = Step<T>(name, out GameObject obj);
        step.instructionTxt = Label("Instructions", obj, string.Empty);
        step.fingerLevels = new SC_SensorSlider[5];
        for (int f = 0; f < 5; f++)
        {
            GameObject sliderObj = Obj("Slider" + (f + 1), obj);
            SC_SensorSlider slider = sliderObj.AddComponent<SC_SensorSlider>();
            slider.valueSlider = sliderObj.AddComponent<Slider>();
            // With maxValue 100 and whole numbers, on top of the Slider's default minimum of 0,
            // each finger takes 0 to 100 in steps of 1. Sliders are named from Slider1, unlike the
            // sensor rows, which start at Row0.
            slider.valueSlider.maxValue = 100;
            slider.valueSlider.wholeNumbers = true;
            slider.titleText = Label("Title", sliderObj, string.Empty);
            slider.minValText = Label("Min", sliderObj, "0");
            slider.maxValText = Label("Max", sliderObj, "100");
            slider.currValText = Label("Value", sliderObj, string.Empty);
            slider.checkMark = Obj("CheckMark", sliderObj);
            step.fingerLevels[f] = slider;
        }
        step.onBtn = Btn("AllOn", obj, "All on");
        step.offBtn = Btn("AllOff", obj, "All off");
        step.toggleBtn = Btn("Toggle", obj, "Toggle");
        return step;
    }

    /// <summary> A cube with a coloured renderer on each face. </summary>
    private static SC_ColorCube ColorCube(string name)
    {
        GameObject obj = Obj(name, null);
        SC_ColorCube cube = obj.AddComponent<SC_ColorCube>();
        // Each face is its own child with a MeshRenderer, so show prints one color per face.
        cube.up = Obj("Up", obj).AddComponent<MeshRenderer>();
        cube.down = Obj("Down", obj).AddComponent<MeshRenderer>();
        cube.left = Obj("Left", obj).AddComponent<MeshRenderer>();
        cube.right = Obj("Right", obj).AddComponent<MeshRenderer>();
        cube.front = Obj("Front", obj).AddComponent<MeshRenderer>();
        cube.back = Obj("Back", obj).AddComponent<MeshRenderer>();
        return cube;
    }
}
