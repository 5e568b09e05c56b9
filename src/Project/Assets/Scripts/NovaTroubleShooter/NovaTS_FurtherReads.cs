/*
 * Final troubleshooting step that points the user to support. Setup fills in the instructions and
 * clears the output. One button opens a support web page. The other writes the troubleshooter's
 * session report to a timestamped log file and shows where it is. Button listeners exist only
 * while the component is enabled, and CreateReport dereferences the inherited testGlove and
 * troubleShooter.
 */
using SG;
using SGCore;
using UnityEngine;
using UnityEngine.UI;

public class NovaTS_FurtherReads : NovaTS_ValidateStep
{
    public Text instructionTxt;
    public Text outputTxt;

    public Button websiteButton;
    public Button locateLogsButton;

    /// <summary>
    /// Null-safe wrapper: with no Text assigned, reads return an empty string and writes are
    /// dropped.
    /// </summary>
    public string InstructionText
    {
        get { return this.instructionTxt != null ? this.instructionTxt.text : string.Empty; }
        set { if (this.instructionTxt != null) this.instructionTxt.text = value; }
    }

    public string OutputText
    {
        get { return this.outputTxt != null ? this.outputTxt.text : string.Empty; }
        set { if (this.outputTxt != null) this.outputTxt.text = value; }
    }


    protected override void SetupTest()
    {
        base.SetupTest();

        string iText = "If you have encountered an issue, but were unable to resolve it with these instructions, you can contact our support staff through the website below. ";
        iText += "When you contact ZenroZa support, any information you can provide helps. As such, we encourage you to attach a report of this session to your request. You can generate one by pressing the 'Generate Report' button below.";
        this.InstructionText = iText;
        
        // Clears any message from an earlier report, so a re-run starts without stale output.
        this.OutputText = string.Empty;
    }

    public override void StartTest(SGCore.Nova.NovaGlove novaGlove, SG_TrackedHand trackedHand)
    {
        base.StartTest(novaGlove, trackedHand);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Listeners are added here and removed in OnDisable, so enabling and disabling the object
        // repeatedly never stacks duplicate handlers.
        this.websiteButton.onClick.AddListener(OpenWebsite);
        this.locateLogsButton.onClick.AddListener(CreateReport);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        this.websiteButton.onClick.RemoveListener(OpenWebsite);
        this.locateLogsButton.onClick.RemoveListener(CreateReport);
    }

    public void OpenWebsite()
    {
        Application.OpenURL("https://www.glovemaker.example/support/");
    }

    /// <summary>
    /// Generates a report of the current connection/(troublshooting) session and stores it in a log file. Then it shows the user where the file can be found.
    /// </summary>
    public void CreateReport()
    {
        Debug.Log("Generate Report.");
        // 1) Store info in log file
        string dir = SG.Util.SG_Util.ZenroZaDir + "Logs\\";
        // The name joins the glove's device ID with the local time. Hyphens separate the time
        // parts because colons are not allowed in Windows file names.
        string filename = "TS-" + testGlove.GetDeviceID() + "-" + System.DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + ".log";
        bool saved = SG.Util.FileIO.SaveTxtFile(dir, filename, troubleShooter.GenerateReport(), false);

        // 2) Tell user which file this contains
        if (saved)
        {
            // The path is only shown and revealed when SaveTxtFile reports success; otherwise the
            // user gets a retry message.
            this.OutputText = "Log saved as " + filename + " saved in " + dir;

            // 3) Open Logs folder
            Debug.Log("Showing file!");
            SC_Util.ShowFile(dir + filename);
        }
        else
        {
            this.OutputText = "Something went wrong attempting to save your log. Please try again...";
        }

    }

}
