/*
 * Shows the last troubleshooting page. It has an instruction text, a button that opens the support
 * page in the default browser, and a button that writes the troubleshooter's report to a
 * timestamped log file and reveals it. The report button reads the glove stored by StartTest and
 * the troubleshooter assigned during setup, so it needs both to be set first.
 */
using UnityEngine;
using UnityEngine.UI;

using SGCore;
using SGCore.SG;
using SGCore.Haptics;

public class DK1TS_FurtherReads : DK1TS_ValidateStep
{
    public Text instructionTxt;
    public Text outputTxt;

    public Button websiteButton;
    public Button locateLogsButton;


    public string InstructionText
    {
        get { return instructionTxt != null ? instructionTxt.text : string.Empty; }
        set
        {
            if (instructionTxt != null)
            {
                instructionTxt.text = value;
            }
        }
    }

    public string OutputText
    {
        get { return outputTxt != null ? outputTxt.text : string.Empty; }
        set
        {
            if (outputTxt != null)
            {
                outputTxt.text = value;
            }
        }
    }

    protected override void SetupTest()
    {
        base.SetupTest();
        string devInstr = "If you have encountered an issue, but were unable to resolve it with these instructions, you can contact our support staff through the website below. ";
            devInstr += "When you contact ZenroZa support, any information you can provide helps. As such, we encourage you to attach a report of this session to your request. You can generate one by pressing the 'Generate Report' button below.";

        InstructionText = devInstr;
        // Clears any message left over from an earlier report.
        OutputText = string.Empty;
    }

    public override void StartTest(ZenroZa zenroZa, SG.SG_TrackedHand trackedHand)
    {
        base.StartTest(zenroZa, trackedHand);

    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // These are paired with the removals in OnDisable, so handlers do not pile up when the
        // page is enabled again.
        this.websiteButton.onClick.AddListener(this.OpenWebsite);
        this.locateLogsButton.onClick.AddListener(this.CreateReport);

    }

    protected override void OnDisable()
    {
        base.OnDisable();
        this.websiteButton.onClick.RemoveListener(this.OpenWebsite);
        this.locateLogsButton.onClick.RemoveListener(this.CreateReport);
    }

    #region Last Page buttons



    public void OpenWebsite()
    {
        Application.OpenURL("https://www.support-site.example/support/");
    }

    public void CreateReport()
    {
        Debug.Log("Generate Report.");

        string dir = SG.Util.SG_Util.ZenroZaDir + "Logs\\";
        // The name joins 'TS-', the device ID and the local time. The time uses hyphens instead of
        // colons, which Windows file names cannot contain.
        string filename = "TS-" + this.testGlove.GetDeviceID() + "-" + System.DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + ".log";

        // The report lines come from DK1_TroubleShoot.GenerateReport, and the returned flag
        // decides which message the user sees.
        bool success = SG.Util.FileIO.SaveTxtFile(dir, filename, this.troubleShooter.GenerateReport(),false);

        if (success)
        {
            this.OutputText = "Log saved as " + filename + " saved in " + dir;
            Debug.Log("Showing file!");
            // The saved path is shown and revealed only after a successful save.
            SC_Util.ShowFile(dir + filename);
        }
        else
        {
            this.OutputText = "Something went wrong attempting to save your log. Please try again...";
        }
    }
    #endregion

}
