/*
 * Runs the force-feedback step of the troubleshooter. One slider per finger holds a level from 0
 * to 100, and buttons and keys set, clear or flip those levels. Every frame the levels are packed
 * into a force-feedback command and sent to the glove under test. StartTest stores the glove
 * through the base class, hides sliders past the last finger and sets everything off. The slider
 * values are the only shared state: buttons and keys write them, and CollectAndSendHaptics reads
 * them.
 */
using SGCore;
using SGCore.SG;
using SGCore.Haptics;

using UnityEngine;
using UnityEngine.UI;

public class DK1TS_FFBTests : DK1TS_ValidateStep
{
    public Button offBtn;
    public Button onBtn;
    public Button toggleBtn;

    public Text instructionTxt;
    /// <summary>
    /// Indexed by finger in enum order. Only the first (int)Finger.Pinky + 1 entries reach the
    /// glove, and later ones are hidden when the step starts.
    /// </summary>
    public SC_SensorSlider[] fingerLevels = new SC_SensorSlider[] { };

    public bool allowQuickToggles = true;
    public KeyCode quickToggleKey = KeyCode.Space;


    public override string GetSubTitleText()
    {
        return "Force-Feedback";
    }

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

    public override void StartTest(ZenroZa zenroZa, SG.SG_TrackedHand trackedHand)
    {
        base.StartTest(zenroZa, trackedHand);

        // This is the highest finger index. The range shown to the user, 1 to maxSliders + 1, is
        // the range of number keys that Update maps to these sliders.
        int maxSliders = (int)Finger.Pinky;
        for(int i=maxSliders + 1; i<this.fingerLevels.Length; i++)
        {
            this.fingerLevels[i].gameObject.SetActive(false);
        }

        this.InstructionText = "Your ZenroZa has Force-Feedback actuators on each of the fingers." +
            " Use the sliders above to adjust their 'levels'. " +
            " Use " + this.quickToggleKey + " to toggle all on or off, or use the numbers 1-" + (maxSliders + 1) + " to toggle individual fingers.\n\n" +
            "Please ensure that your ZenroZa DK1 is connected via a Link Box before turning all Force-Feedback on at the same time.";

        SetAllOff();
    }


    #region Custom logic methods
    /// <summary>
    /// A slider counts as enabled only at exactly 100, so a partial level such as 60 counts as not
    /// enabled here.
    /// </summary>
    public bool FullyEnabled(int index)
    {
        return  (this.fingerLevels[index].SliderValue == 100);
    }

    /// <summary>
    /// Get is true only when every slider, hidden ones included, is at 100, and it is true for an
    /// empty array. Set writes 100 or 0 to all sliders.
    /// </summary>
    public bool AllEnabled
    {
        get
        {
            for(int i=0; i<this.fingerLevels.Length; i++)
            {
                if(!FullyEnabled(i))
                {
                    return false;
                }
            }
            return true;
        }
        set
        {
            for(int i=0; i< this.fingerLevels.Length; i++)
            {
                fingerLevels[i].SliderValue = value ? 100 : 0;
            }
        }
    }

    public void SetAllOn()
    {
        this.AllEnabled = true;
    }

    public void SetAllOff()
    {
        this.AllEnabled = false;
    }

    /// <summary>
    /// If any slider is below 100, all sliders go to 100, and only when all are at 100 do they drop
    /// to 0. For example, levels 100 and 40 both become 100.
    /// </summary>
    public void ToggleAll()
    {
        this.AllEnabled = !this.AllEnabled;
    }

    public void Toggle(int index)
    {
        // Anything below 100 jumps to 100 and 100 drops to 0, so a slider at 50 becomes 100, not
        // 0.
        int newVal = (this.fingerLevels[index].SliderValue < 100) ? 100 : 0;
        this.fingerLevels[index].SliderValue = newVal;
    }

    public virtual void CollectAndSendHaptics()
    {
        // Holds one entry per finger. Fingers without a slider stay 0, and sliders beyond the last
        // finger are ignored by the loop bound.
        int[] hapticLevels = new int[(int)Finger.Pinky +1];
        for(int i=0; i<this.fingerLevels.Length && i<hapticLevels.Length; i++)
        {
            hapticLevels[i] = (int)this.fingerLevels[i].SliderValue;
        }

        SG_FFBCmd cmd = new SG_FFBCmd(hapticLevels);
        // Nothing is sent until StartTest has stored a glove.
        if(testGlove != null)
        {
            testGlove.SendHaptics(cmd);
        }

    }

    #endregion

    #region Regular Unity, required inheritance methods
    /// <summary> Called the first time a script is active on a scene (similar to Awake()). </summary>
    protected override void SetupTest()
    {
        base.SetupTest();

        this.AllEnabled = false;
        for(int i=0; i<this.fingerLevels.Length; i++)
        {
            // The index is cast to the finger enum to make a label, and an index with no enum
            // member prints as its number.
            this.fingerLevels[i].Title = ((Finger)i).ToString();
        }
    }

    /// <summary> Delta-Unity event function; Called when this script gets enabled. </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        // These listeners are removed again in OnDisable, so re-enabling the step does not stack
        // duplicate handlers.
        this.onBtn.onClick.AddListener(this.SetAllOn);
        this.offBtn.onClick.AddListener(this.SetAllOff);
        this.toggleBtn.onClick.AddListener(this.ToggleAll);
    }

    /// <summary> Delta-Unity event function; Called when this script gets disabled. </summary>
    protected override void OnDisable()
    {
        // The base OnDisable stops haptics on the stored glove, so leaving this step releases the
        // actuators.
        base.OnDisable();

        this.onBtn.onClick.RemoveListener(this.SetAllOn);
        this.offBtn.onClick.RemoveListener(this.SetAllOff);
        this.toggleBtn.onClick.RemoveListener(this.ToggleAll);
    }

    /// <summary> Delta-Unity event function; called every time a frame has been rendered. </summary>
    protected void Update()
    {
        if(allowQuickToggles)
        {
            for(int i=0; i<this.fingerLevels.Length && i < 9; i++)
            {
                // Alpha0 + 1 + i maps slider 0 to key 1 and slider 8 to key 9, and the i < 9 bound
                // keeps the mapping inside the digit keys.
                KeyCode sel = KeyCode.Alpha0 + (1+i);
                if(Input.GetKeyDown(sel))
                {
                    Toggle(i);
                }
            }
        }

        // Unlike the number keys, this check ignores allowQuickToggles.
        if(Input.GetKeyDown(quickToggleKey))
        {
            ToggleAll();
        }

        // The command is sent every frame, so the glove follows the current slider values.
        CollectAndSendHaptics();
    }
    #endregion
}
