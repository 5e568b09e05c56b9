/*
 * Drives the glove's vibration motors from the same five sliders, keys and buttons as the
 * force-feedback step it inherits from. It overrides only the subtitle, the instruction text and
 * how slider levels become a command, here one SG_BuzzCmd.
 */
using SGCore;
using SGCore.SG;

/// <summary> The force-feedback step's twin for the vibration motors: the same sliders and keys, sent as a buzz command. </summary>
public class DK1TS_VibroTests : DK1TS_FFBTests
{
    public override string GetSubTitleText()
    {
        return "Vibrotactile Feedback";
    }

    public override void StartTest(ZenroZa zenroZa, SG.SG_TrackedHand trackedHand)
    {
        base.StartTest(zenroZa, trackedHand);

        this.InstructionText = "Your ZenroZa has vibration motors on the fingers." +
            " Use the sliders above to adjust their 'levels'. " +
            " Use " + this.quickToggleKey + " to toggle all on or off, or use the numbers 1-" + ((int)Finger.Pinky + 1) + " to toggle individual fingers.";
    }

    public override void CollectAndSendHaptics()
    {
        // There is one slot per finger, five in all. Extra sliders are ignored and missing ones
        // leave a 0 level. The cast truncates, so a value of 37.8 sends 37.
        int[] hapticLevels = new int[(int)Finger.Pinky + 1];
        for (int i = 0; i < this.fingerLevels.Length && i < hapticLevels.Length; i++)
        {
            hapticLevels[i] = (int)this.fingerLevels[i].SliderValue;
        }

        // With no glove set, the levels are collected but nothing is sent.
        if (testGlove != null)
        {
            testGlove.SendHaptics(new SG_BuzzCmd(hapticLevels));
        }
    }
}
