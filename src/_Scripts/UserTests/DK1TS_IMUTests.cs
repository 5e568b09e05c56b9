/*
 * Shows the glove's wrist IMU rotation next to a calibrated copy and lets the user re-align the
 * calibrated one to a reference transform. Each frame, UpdateIMU reads the raw rotation, applies
 * the stored offset Qcalibration, and writes both rotations to the scene and to the sensor text.
 * CalibrateIMU recomputes that offset from the latest raw reading, so it is meaningful only after
 * at least one successful read. While the step runs, only the objects for the glove's hand side
 * are shown.
 */
using SGCore.SG;
using SGCore.Kinematics;
using SGCore.Util;
using SG.Util;

using UnityEngine;
using UnityEngine.UI;


public class DK1TS_IMUTests : DK1TS_ValidateStep
{
    public Text instructionTxt;
    public Text sensorText;


    public Transform IMUOutput;
    public Transform calibratedIMU;
    public Transform zeroRotation;
    public Button calibrButton;
    public KeyCode calibrHotkey = KeyCode.Space;
    /// <summary>
    /// Kept between frames so that calibration uses the most recent successful reading. It stays
    /// identity until the first reading arrives.
    /// </summary>
    protected Quat lastIMU = Quat.identity;
    protected Quat lastCalibrated = Quat.identity;
    /// <summary>
    /// The offset is applied on the left of the raw rotation: calibrated = Qcalibration * raw.
    /// </summary>
    protected Quat Qcalibration = Quat.identity;

    public GameObject[] leftHandObjs = new GameObject[] { };
    public GameObject[] rightHandObjs = new GameObject[] { };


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

    public string SensorText
    {
        get { return sensorText != null ? sensorText.text : string.Empty; }
        set
        {
            if (sensorText != null)
            {
                sensorText.text = value;
            }
        }
    }

    #region Custom logic methods

    public override string GetSubTitleText()
    {
        return "IMU";
    }

    public override bool BackgoundEnabled()
    {
        return false;
    }

    public override void StartTest(ZenroZa zenroZa, SG.SG_TrackedHand trackedHand)
    {
        base.StartTest(zenroZa, trackedHand);

        string devInstr = "The ZenroZa DK1 has a built in Inertial Measurement Unit (IMU). It registers the wrist rotation relative to the earth. It therefore needs to be calibrated to another object, such as a Vive Wrist Tracker. " +
                "In this example, click the button below, or press " +
                this.calibrHotkey +
                " to re-align it with the red (x) axis..";

        // Only the matching side's objects are turned on here, and CleanupTest hides both sides.
        if (zenroZa.IsRight())
        {
            DK1TS_ValidateStep.SetAssets(this.rightHandObjs, true);
        }
        else
        {
            DK1TS_ValidateStep.SetAssets(this.leftHandObjs, true);
        }

        InstructionText = devInstr;
        SensorText = string.Empty;
        // Reading before calibrating gives CalibrateIMU a current raw value, so the calibrated
        // view starts aligned with zeroRotation.
        UpdateIMU();
        CalibrateIMU();
    }

    public override void CleanupTest()
    {
        base.CleanupTest();
        DK1TS_ValidateStep.SetAssets(this.leftHandObjs, false);
        DK1TS_ValidateStep.SetAssets(this.rightHandObjs, false);
    }
    public void UpdateIMU()
    {
        Quat normalValue;
        // When the read fails nothing is updated, including the text, so the last values stay on
        // screen.
        if (testGlove.GetIMURotation(out normalValue))
        {
            // Normalised so that the inverse taken in CalibrateIMU and the products below stay
            // unit rotations.
            this.lastIMU = Quat.Normalize(normalValue);
            this.lastCalibrated = this.Qcalibration * this.lastIMU;

            this.IMUOutput.rotation = SG_Conversions.ToUnityQuaternion(this.lastIMU);
            this.calibratedIMU.rotation = SG_Conversions.ToUnityQuaternion(this.lastCalibrated);

            Vect3D euler = this.lastIMU.ToEuler();
            Vect3D euler2 = this.lastCalibrated.ToEuler();

            string shown = "IMU Output (x, y, z, w):\n" + System.Math.Round(this.lastIMU.x, 3) + "\t" + System.Math.Round(this.lastIMU.y, 3) + "\t" + System.Math.Round(this.lastIMU.z, 3) + "\t" + System.Math.Round(this.lastIMU.w, 3) ;
                shown += "\nEuler Notation (degrees):\n";
                shown += StrStuff.DegString(euler.x) + "\t" + StrStuff.DegString(euler.y) + "\t" + StrStuff.DegString(euler.z);
            shown += "\n\n";
            shown += "Calibrated Euler Angles:\n";
                shown += StrStuff.DegString(euler2.x) + "\t" + StrStuff.DegString(euler2.y) + "\t" + StrStuff.DegString(euler2.z);

            this.SensorText = shown;
        }
    }

    public void CalibrateIMU()
    {
        Debug.Log("Calibrate IMU");

        // With Q = zero * inverse(raw), the calibrated value at that moment is zero * inverse(raw)
        // * raw = zero, so the calibrated object lines up with zeroRotation. Later readings keep
        // the same offset.
        this.Qcalibration = SG_Conversions.ToQuaternion(this.zeroRotation.rotation) * Quat.Invert(this.lastIMU);
    }

    #endregion

    #region Regular Unity, required inheritance methods

    protected override void SetupTest()
    {
        base.SetupTest();
        DK1TS_ValidateStep.SetAssets(this.leftHandObjs, true); //For turning around stuff
        DK1TS_ValidateStep.SetAssets(this.leftHandObjs, false);

        DK1TS_ValidateStep.SetAssets(this.rightHandObjs, true); //For turning around stuff
        DK1TS_ValidateStep.SetAssets(this.rightHandObjs, false);

    }


    protected override void OnEnable()
    {
        base.OnEnable();

        calibrButton.onClick.AddListener(CalibrateIMU);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        calibrButton.onClick.RemoveListener(CalibrateIMU);
    }


    /// <summary>
    /// Runs only while this step's component is enabled. A default key shared with another step,
    /// such as Space, therefore acts only on the step being shown.
    /// </summary>
    protected void Update()
    {
        this.UpdateIMU();
        if(Input.GetKeyDown(this.calibrHotkey))
        {
            this.CalibrateIMU();
        }
    }
    #endregion
}
