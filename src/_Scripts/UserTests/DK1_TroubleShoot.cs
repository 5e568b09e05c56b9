/*
 * Drives the glove troubleshooting screen as a linear sequence of step modules, one per DK1TS_Step
 * value, moved through with the prev/next buttons and arrow keys. Awake fills the modules array in
 * enum order and puts both tracked hands in manual mode. Start prepares every module once, then
 * either takes the glove handed over from the main scene or starts polling for one about every
 * second. Once a glove exists, Update assigns it to the matching hand and opens the first
 * instruction step. GoTo cleans up the old module before starting the new one, then refreshes
 * buttons and title.
 */
using System.Collections.Generic;
using UnityEngine;

using SGCore;
using SGCore.SG;
using SGCore.Kinematics;
using UnityEngine.UI;
using SGCore.Haptics;
using SGCore.Util;

public class DK1_TroubleShoot : MonoBehaviour
{
    /// <summary>
    /// The values double as indices into modules. All is not a step: it is the count used to size
    /// the array.
    /// </summary>
    public enum DK1TS_Step : int  { 
        AwaitingInstr = 0,
        InitialInstr = 1,
        SensorData = 2,
        ForceFeedback = 3,
        VibrotactileFeedback = 4,
        IMU = 5,
        FurtherResources = 6,
        All = 7
    }

    protected ZenroZa troubleshootGlove;

    /// <summary>
    /// Seconds between scans for a glove while none has been found.
    /// </summary>
    protected static float hardwareCheckTime = 1f;
    protected float timer_checkForGlove = 0;

    public Text titleText;
    public Text debugText;

    public SG.SG_TrackedHand leftHand;
    public SG.SG_TrackedHand rightHand;
    protected SG.SG_TrackedHand activeHand;

    public Button nextBtn;
    public Button prevBtn;
    public GameObject backgroundElement;

    public DK1TS_Step currentStep;

    [Header("Individual Modules")]
    public DK1TS_ValidateStep connectionInstr;
    public DK1TS_ValidateStep initialInstr;
    public DK1TS_SensorTests sensorModule;
    public DK1TS_FFBTests ffbModule;
    public DK1TS_VibroTests vibroModule;
    public DK1TS_IMUTests imuModule;
    public DK1TS_FurtherReads finalPage;

    public string Title
    {
        get { return titleText != null ? titleText.text : string.Empty; }
        set
        {
            if (titleText != null)
            {
                titleText.text = value;
            }
        }
    }

    public string DebugTxt
    {
        get { return debugText != null ? debugText.text : string.Empty; }
        set
        {
            if (debugText != null)
            {
                debugText.text = value;
            }
        }
    }

    protected bool init = true;

    protected DK1TS_ValidateStep[] modules = new DK1TS_ValidateStep[] { };
    public KeyCode nextTestKey = KeyCode.RightArrow;
    public KeyCode prevTestKey = KeyCode.LeftArrow;
    /// <summary>
    /// Accepts the handed-over device only when its type matches the one this screen handles. Any
    /// other device counts as not found.
    /// </summary>
    protected bool GetFromMainScene(ref ZenroZa device)
    {
        SGDevice fromMain = SC_TroubleshootVars.GetTroubleshootingDevice();
        if(fromMain != null && fromMain.GetDeviceType() == SGCore.DeviceType.ZENROZA)
        {
            device = (ZenroZa)fromMain;
            return true;
        }
        return false;
    }

    protected bool CheckForGlove(ref ZenroZa device)
    {
        // Returns true only if the lookup produced a device.
        ZenroZa.GetZenroZa(out device);
        return device != null;
    }

    public void AssignGloveVariables()
    {
        Title = this.troubleshootGlove.GetDeviceID();
    }

    public void GoTo(DK1TS_Step step)
    {
        Debug.Log("Going from " + this.currentStep + " to " + step);
        // Asking for the current step does nothing, so repeated calls cannot restart a module.
        if (step != this.currentStep)
        {
            Debug.Log(this.currentStep + "->" + step);
            // The order matters: the old module is cleaned up and disabled before currentStep
            // changes, and the button and title updates below read the new currentStep.
            CleanupStep(this.currentStep);
            this.currentStep = step;
            StartStep(this.currentStep);
            EvaluateButtons();
            EvaluateTitle();
        }
    }

    public void CleanupStep(DK1TS_Step step)
    {
        int index = (int)step;
        if (index > -1 && index < modules.Length)
        {
            modules[index].CleanupTest();
            // Disabling triggers the module's OnDisable. In the base class this stops haptics, and
            // some modules also remove their button listeners there.
            modules[index].enabled = false;
        }
    }

    public void StartStep(DK1TS_Step step)
    {
        int index = (int)step;
        if (index > -1 && index < modules.Length)
        {
            // The module is enabled before StartTest, so its OnEnable has already added its
            // listeners. The background then follows the module's BackgoundEnabled answer.
            modules[index].enabled = true;
            modules[index].StartTest(this.troubleshootGlove, this.activeHand);
            backgroundElement.SetActive(modules[index].BackgoundEnabled());
        }
    }

    public void EvaluateTitle()
    {
        if(this.currentStep != DK1TS_Step.AwaitingInstr)
        {
            string subTitle = modules[(int)currentStep].GetSubTitleText();
            // For the IMU step this gives "<ID>: IMU", and a module with an empty subtitle shows
            // only the ID.
            this.Title = this.troubleshootGlove.GetDeviceID() + (subTitle.Length > 0 ? ": " + subTitle : string.Empty);
        }
        else
        {
            this.Title = "Scanning...";
        }
    }

    public void EvaluateButtons()
    {
        // AwaitingInstr, and anything below it, hides both buttons.
        if ((int)this.currentStep <= 0)
        {
            this.prevBtn.gameObject.SetActive(false);
            this.nextBtn.gameObject.SetActive(false);
        }
        else
        {
            // Prev shows from SensorData onward, and next shows up to IMU. At InitialInstr only
            // next is visible, and at FurtherResources only prev.
            this.prevBtn.gameObject.SetActive( (int)this.currentStep > (int)DK1TS_Step.InitialInstr);
            this.nextBtn.gameObject.SetActive( (int)this.currentStep < (int)DK1TS_Step.All - 1);
        }
    }
    
    public void SetupTests()
    {
        for(int i=0; i<modules.Length; i++)
        {
            if(modules[i] == null)
            {
                Debug.LogError("Ït seems we have not assigned a module for step " + i + ": " + ((DK1TS_Step)i) );
            }
            else
            {
                // Assets are on while Setup runs. Afterwards only the AwaitingInstr module keeps
                // them visible.
                modules[i].SetAssets(true);
                // Setup runs SetupTest and clears the module's flag, so the module's own Start
                // later skips it.
                modules[i].Setup();
                // Toggling enabled runs OnEnable and then OnDisable once, which leaves each module
                // disabled until StartStep.
                modules[i].enabled = true;
                modules[i].enabled = false;
                modules[i].SetAssets(i == (int)DK1TS_Step.AwaitingInstr);
                modules[i].troubleShooter = this;
            }
        }
    }

    public void NextTest()
    {
        // Stops at FurtherResources, which is All - 1.
        if ((int)this.currentStep < (int)DK1TS_Step.All -1)
        {
            GoTo((DK1TS_Step)((int)this.currentStep + 1));
        }
    }

    public void PreviousTest()
    {
        // Never goes back below InitialInstr, so AwaitingInstr cannot be reached again.
        if ((int)this.currentStep > (int)DK1TS_Step.InitialInstr)
        {
            GoTo((DK1TS_Step)((int)this.currentStep - 1));
        }
    }

    public string[] GenerateReport()
    {
        // The report is built as header lines, a blank line, a glove summary, then the glove
        // model's serialized values. It needs troubleshootGlove to be set.
        List<string> report = SC_Util.GenerateReportHeader();
        report.Add(string.Empty);
        report.Add("Troubleshooting " + this.troubleshootGlove.GetDeviceID() + ": " + this.troubleshootGlove.GetDeviceType().ToString()+ " connected via " 
            + this.troubleshootGlove.GetConnectionType() + " at " + this.troubleshootGlove.GetAddress() 
            + " running firmware v" + this.troubleshootGlove.FirmwareString());
        report.Add("Serialized Values:");

        report.Add(this.troubleshootGlove.GetGloveModel().Serialize());

        return report.ToArray();
    }

    #region Unity Regulars && Required Inheritance stuff

    void Awake()
    {
        this.Title = "Scanning...";
        this.backgroundElement.SetActive(true);

        this.currentStep = DK1TS_Step.AwaitingInstr;

        // Sized by All so that each step value indexes its own module.
        this.modules = new DK1TS_ValidateStep[(int)DK1TS_Step.All];
        this.modules[(int)DK1TS_Step.AwaitingInstr] = this.connectionInstr;
        this.modules[(int)DK1TS_Step.InitialInstr] = this.initialInstr;
        this.modules[(int)DK1TS_Step.SensorData] = this.sensorModule;
        this.modules[(int)DK1TS_Step.ForceFeedback] = this.ffbModule;
        this.modules[(int)DK1TS_Step.VibrotactileFeedback] = this.vibroModule;
        this.modules[(int)DK1TS_Step.IMU] = this.imuModule;
        this.modules[(int)DK1TS_Step.FurtherResources] = this.finalPage;

        // The hands do not connect on their own. The glove that is found is assigned to the active
        // hand's hardware in Update.
        this.leftHand.gloveHardware.manualConnections = true;
        this.leftHand.HandEnabled = false;
        this.leftHand.gloveHardware.checkCalibrationOnStart = false;
        this.rightHand.gloveHardware.manualConnections = true;
        this.rightHand.HandEnabled = false;
        this.rightHand.gloveHardware.checkCalibrationOnStart = false;
    }

    void Start()
    {
        this.SetupTests();
        if (GetFromMainScene(ref this.troubleshootGlove))
        {
            Debug.Log("Found " + troubleshootGlove + " from troubleshootVars. Let's goooo");

            // Update's init block assigns activeHand later. Its own GoTo(InitialInstr) then does
            // nothing, because GoTo skips a step that has not changed.
            GoTo(DK1TS_Step.InitialInstr);
        }
        else
        {
            Debug.LogWarning("No Troubleshooting glove available in memory. We'll have to try to connect to the first one we can find, then...");
            // Starting the timer at the threshold makes the first scan happen on the first Update
            // instead of a second later.
            this.timer_checkForGlove = DK1_TroubleShoot.hardwareCheckTime;
        }

        prevBtn.onClick.AddListener(PreviousTest);
        nextBtn.onClick.AddListener(NextTest);
        EvaluateButtons();
    }

    void Update()
    {
        if (this.troubleshootGlove == null)
        {
            // The timer is reset to 0 after each scan, so this check holds every frame and a scan
            // runs about every hardwareCheckTime seconds.
            if (timer_checkForGlove <= hardwareCheckTime)
            {
                timer_checkForGlove += Time.deltaTime;
                if (timer_checkForGlove >= hardwareCheckTime)
                {
                    timer_checkForGlove = 0.0f;
                    CheckForGlove(ref troubleshootGlove);
                    if (troubleshootGlove != null)
                    {
                        Debug.Log("Found a Nova after scanning; " + troubleshootGlove);
                    }
                }
            }
        }
        else
        {
            // Runs once, the first time a glove is available, whether it came from the main scene
            // or from a scan.
            if (init)
            {
                init = false;
                AssignGloveVariables();
                activeHand = troubleshootGlove.IsRight() ? rightHand: leftHand;
                activeHand.gloveHardware.InternalGlove = troubleshootGlove;
                GoTo(DK1TS_Step.InitialInstr);
            }

            // Because this is else-if, next wins when both keys go down in the same frame.
            if (Input.GetKeyDown(nextTestKey))
            {
                NextTest();
            }
            else if (Input.GetKeyDown(prevTestKey))
            {
                PreviousTest();
            }
        }
       
    }

    #endregion
}
