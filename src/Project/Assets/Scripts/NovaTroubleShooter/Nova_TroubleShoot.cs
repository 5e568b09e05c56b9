/*
 * Steps a user through checks on one Nova glove. While currentStep is AwaitingGlove, Update
 * searches for a glove once per hardwareCheckTime, and a hit moves it to ConnectionSpeed. From
 * then on the buttons and arrow keys move only between ConnectionSpeed and FurtherResources. Each
 * step's numeric value is also the index of its module in modules, so Awake must fill that array
 * before Start and GoTo use it. GoTo cleans up and disables the old module before enabling the new
 * one and handing it the glove.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using SGCore;
using SGCore.Nova;

/// <summary> Walks the user through the Nova troubleshooting steps: the Nova twin of DK1_TroubleShoot. </summary>
public class Nova_TroubleShoot : MonoBehaviour
{
    /// <summary>
    /// The values index modules: 0 is connectionInstr, 1 speedModule, 2 finalPage; All has no
    /// module, so GoTo(All) would index past the array.
    /// </summary>
    public enum NovaTS_Step : int
    {
        AwaitingGlove = 0,
        ConnectionSpeed = 1,
        FurtherResources = 2,
        All = 3
    }

    protected NovaGlove troubleshootGlove;

    /// <summary>
    /// Static, so every instance shares it; Start primes the timer with it so that the very first
    /// Update already searches.
    /// </summary>
    protected static float hardwareCheckTime = 1f;
    protected float timer_checkForNova = 0;

    public Text titleText;

    public Button nextBtn;
    public Button prevBtn;

    public NovaTS_Step currentStep;

    [Header("Individual Modules")]
    public NovaTS_ValidateStep connectionInstr;
    public NovaTS_SpeedTest speedModule;
    public NovaTS_FurtherReads finalPage;

    protected NovaTS_ValidateStep[] modules = new NovaTS_ValidateStep[] { };
    public KeyCode nextTestKey = KeyCode.RightArrow;
    public KeyCode prevTestKey = KeyCode.LeftArrow;

    public string Title
    {
        get { return titleText != null ? titleText.text : string.Empty; }
        set { if (titleText != null) titleText.text = value; }
    }

    /// <summary> The glove chosen in the main scene, or else the first connected Nova. </summary>
    protected bool FindGlove()
    {
        // A chosen device that is not a NovaGlove becomes null through the as cast, so the search
        // falls back to the first connected Nova; Array.Find gives null when there is none.
        troubleshootGlove = SC_TroubleshootVars.GetTroubleshootingDevice() as NovaGlove;
        if (troubleshootGlove == null)
        {
            troubleshootGlove = System.Array.Find(HapticGlove.GetHapticGloves(true), glove => glove is NovaGlove) as NovaGlove;
        }
        return troubleshootGlove != null;
    }

    public void GoTo(NovaTS_Step step)
    {
        if (step != this.currentStep)
        {
            modules[(int)currentStep].CleanupTest();
            modules[(int)currentStep].enabled = false;
            this.currentStep = step;
            modules[(int)currentStep].enabled = true;
            modules[(int)currentStep].StartTest(this.troubleshootGlove, null);

            // Prev shows only above ConnectionSpeed and Next only below FurtherResources, so on
            // ConnectionSpeed (1) only Next is visible and on FurtherResources (2) only Prev.
            this.prevBtn.gameObject.SetActive(this.currentStep > NovaTS_Step.ConnectionSpeed);
            this.nextBtn.gameObject.SetActive(this.currentStep < NovaTS_Step.All - 1);
            string subTitle = modules[(int)currentStep].GetSubTitleText();
            // Needs a glove, which holds because GoTo is first reached after FindGlove succeeded;
            // an empty subtitle gives the device ID alone, a subtitle "Speed" gives "ID: Speed".
            this.Title = this.troubleshootGlove.GetDeviceID() + (subTitle.Length > 0 ? ": " + subTitle : string.Empty);
        }
    }

    public void NextTest()
    {
        // Does nothing while still awaiting a glove, and nothing on FurtherResources, the last
        // step that has a module.
        if (this.currentStep > NovaTS_Step.AwaitingGlove && this.currentStep < NovaTS_Step.All - 1)
        {
            GoTo(this.currentStep + 1);
        }
    }

    public void PreviousTest()
    {
        // Stops at ConnectionSpeed, so the user is never sent back to AwaitingGlove.
        if (this.currentStep > NovaTS_Step.ConnectionSpeed)
        {
            GoTo(this.currentStep - 1);
        }
    }

    public string[] GenerateReport()
    {
        List<string> report = SC_Util.GenerateReportHeader();
        report.Add(string.Empty);
        // Dereferences troubleshootGlove, so it needs a found glove; the report is the shared
        // header, one empty line and this single line about the glove.
        report.Add("Troubleshooting " + this.troubleshootGlove.GetDeviceID() + ": " + this.troubleshootGlove.GetDeviceType().ToString() + " connected via "
            + this.troubleshootGlove.GetConnectionType() + " at " + this.troubleshootGlove.GetAddress()
            + " running firmware v" + this.troubleshootGlove.FirmwareString());
        return report.ToArray();
    }

    void Awake()
    {
        this.Title = "Scanning...";
        this.currentStep = NovaTS_Step.AwaitingGlove;
        this.modules = new NovaTS_ValidateStep[] { this.connectionInstr, this.speedModule, this.finalPage };
    }

    void Start()
    {
        for (int i = 0; i < modules.Length; i++)
        {
            modules[i].Setup();
            // Only the AwaitingGlove module, connectionInstr, starts enabled with its assets
            // shown, so its page is what the user sees while scanning.
            modules[i].enabled = i == (int)NovaTS_Step.AwaitingGlove;
            modules[i].SetAssets(i == (int)NovaTS_Step.AwaitingGlove);
            modules[i].troubleShooter = this;
        }
        this.prevBtn.gameObject.SetActive(false);
        this.nextBtn.gameObject.SetActive(false);
        prevBtn.onClick.AddListener(PreviousTest);
        nextBtn.onClick.AddListener(NextTest);
        this.timer_checkForNova = hardwareCheckTime;
    }

    void Update()
    {
        if (this.currentStep == NovaTS_Step.AwaitingGlove)
        {
            timer_checkForNova += Time.deltaTime;
            // With hardwareCheckTime 1, the first frame searches at once; on a miss the timer goes
            // back to 0 and the next search comes about one second of frames later.
            if (timer_checkForNova >= hardwareCheckTime && FindGlove())
            {
                GoTo(NovaTS_Step.ConnectionSpeed);
            }
            else if (timer_checkForNova >= hardwareCheckTime)
            {
                timer_checkForNova = 0;
            }
        }
        else if (Input.GetKeyDown(nextTestKey))
        {
            NextTest();
        }
        else if (Input.GetKeyDown(prevTestKey))
        {
            PreviousTest();
        }
    }
}
