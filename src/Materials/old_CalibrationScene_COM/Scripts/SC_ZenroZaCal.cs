using UnityEngine;
using SG;
using SGCore;
using SGCore.Kinematics;
using SGCore.SG;
using UnityEngine.UI;

/// <summary>
/// The class responsible calibrating the Gloves
/// </summary>
public class SC_ZenroZaCal : MonoBehaviour
{
    [Header("Calibration Components")]
    public SG_TrackedHand leftHand;
    public SG_TrackedHand rightHand;

    /// <summary>
    /// The current calibration stage we're in.
    /// </summary>
    protected CalStage calibrationStage;

    /// <summary>
    /// Calibration scores for the left & right glove.
    /// </summary>
    protected SingleGloveCalibration leftCalibration, rightCalibration;

    [Header("UI Components")]
    public Text instructionText;
    public Text leftHandInstr;
    public Text rightHandInstr;

    /// <summary>
    /// Returns the current calibration stage as an integer, for UI purposes.
    /// </summary>
    public int CalibrationStage
    {
        // Initialize is 0, CalibrateActive 1, Done 2, following the enum order.
        get { return (int)calibrationStage; }
    }

    //Called before the first frame
    void Awake()
    {
        // Sides are assigned before IsConnected is queried below.
        leftHand.gloveHardware.connectsTo = HandSide.LeftHand;
        rightHand.gloveHardware.connectsTo = HandSide.RightHand;

        instructionText.text = "Awaiting a connection with ZenroZa(s)";

        //Hide hands if there are no gloves connected
        SetHandModel(leftHand, leftHand.gloveHardware.IsConnected);
        SetHandModel(rightHand, rightHand.gloveHardware.IsConnected);

        //Instructions.
        leftHandInstr.text = string.Empty;
        rightHandInstr.text = string.Empty;

        // Only sets the stage; any existing per-glove calibrators and their progress are kept.
        ResetCalibration();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        //Unwrap ZenroZa calibration
        if (calibrationStage != CalStage.Done)
        {
            // Runs every frame until Done, so a glove that connects mid-calibration still gets its
            // own calibrator.
            CheckLinkGlove(leftHand, ref leftCalibration);
            CheckLinkGlove(rightHand, ref rightCalibration);

            if (calibrationStage == CalStage.Initialize)
            {
                // Starts as soon as one glove is linked; the other can still join later.
                if (leftCalibration != null || rightCalibration != null)
                {
                    calibrationStage = CalStage.CalibrateActive;
                    instructionText.text = string.Empty;

                    Debug.Log("Found at least one glove; lets get started.");
                }
            }
            else if (calibrationStage == CalStage.CalibrateActive)
            {
                if (leftCalibration != null)
                {
                    //Perform left calibration
                    leftCalibration.UpdateCalibration(Time.deltaTime);
                    // Status text is refreshed every frame while this hand is calibrating.
                    leftHandInstr.text = leftCalibration.GetStatus();
                }
                if (rightCalibration != null)
                {
                    //Perform right calibration
                    rightCalibration.UpdateCalibration(Time.deltaTime);
                    rightHandInstr.text = rightCalibration.GetStatus();
                }
                //Check if finished.
                if ((leftCalibration == null || leftCalibration.CalibrationFinished()) && (rightCalibration == null || rightCalibration.CalibrationFinished()))
                {
                    // A hand with no calibrator counts as finished, so one glove is enough; a
                    // glove linked after this point is never calibrated because Update stops at
                    // Done.
                    FinishCalibration();
                }
            }
        }
    }

    /// <summary>
    /// Hides or shows a ZenroZa hand model
    /// </summary>
    /// <param name="hand"></param>
    /// <param name="visible"></param>
    public void SetHandModel(SG_TrackedHand hand, bool visible)
    {
        // A null hand or a missing model is skipped without error.
        if (hand != null)
        {
            if (hand.handModel != null)
            {
                hand.handModel.gameObject.SetActive(visible);
            }
        }
    }

    /// <summary>
    /// Resets the current calibration
    /// </summary>
    public void ResetCalibration()
    {
        calibrationStage = CalStage.Initialize;
    }

    /// <summary>
    /// Checks whether
    /// </summary>
    /// <param name="hand"></param>
    /// <param name="calibrator"></param>
    protected void CheckLinkGlove (SG_TrackedHand hand, ref SingleGloveCalibration calibrator)
    {
        // A calibrator is created at most once per hand and only for a ZenroZa; other glove types
        // never get one. Disconnecting later does not remove it.
        if (calibrator == null && hand.gloveHardware.IsConnected && hand.gloveHardware.InternalGlove is ZenroZa)
        {
            calibrator = new SingleGloveCalibration((ZenroZa)hand.gloveHardware.InternalGlove);
            SetHandModel(hand, true);
        }
    }

    /// <summary>
    /// Finalizes calibration
    /// </summary>
    protected void FinishCalibration()
    {
        Debug.Log("Calibration has finised!");
        // Set first so Update stops stepping the calibrators; results are applied afterwards.
        calibrationStage = CalStage.Done;

        //Hide instructions
        this.leftHandInstr.text = string.Empty;
        this.rightHandInstr.text = string.Empty;


        if (leftCalibration != null)
        {
            // If a required pose is missing, ApplyCalibration returns false and the profile keeps
            // the default interpolation set from ResetCalibration.
            ApplyCalibration(leftCalibration.GetPoses(), ref leftCalibration.handProfile);
        }
        if (rightCalibration != null)
        {
            ApplyCalibration(rightCalibration.GetPoses(), ref rightCalibration.handProfile);
        }

    }

    /// <summary>
    /// Generates an interpolation 
    /// </summary>
    /// <returns></returns>
    public static HandInterpolator GenerateInterpolations(bool rightHand, SG_GlovePose handOpenPose, SG_GlovePose fistPose, SG_GlovePose thumbsUpPose)
    {
        // Starts from defaults, so every joint value not assigned below keeps its default.
        HandInterpolator result = HandInterpolator.Default(rightHand);

        Vect3D[] openAngles = handOpenPose.TotalGloveAngles;
        Vect3D[] fistAngles = fistPose.TotalGloveAngles;
        Vect3D[] thumbsUpAngles = thumbsUpPose.TotalGloveAngles;

        // Finger 0 is the thumb. Each entry pairs recorded glove angles (x0, x1) with target
        // angles in radians (y0, y1); here x0 comes from thumbs-up and x1 from the fist.
        result.jointInterpolations[0][2].y0 = 0;
        // Sign mirrors per hand: 60° is about 1.047 rad, positive for the right hand, negative for
        // the left.
        result.jointInterpolations[0][2].y1 = Mathf.Deg2Rad * (rightHand ? 60 : -60);
        // This joint reads the thumb's z angle; all the others below read y.
        result.jointInterpolations[0][2].x0 = thumbsUpAngles[0].z;
        result.jointInterpolations[0][2].x1 = fistAngles[0].z;

        // The remaining thumb joints share the same thumbs-up to fist range on y; only y0 differs
        // (-55°, -15°, -15°) and y1 keeps its default.
        result.jointInterpolations[0][1].x0 = thumbsUpAngles[0].y;
        result.jointInterpolations[0][1].y0 = -Mathf.Deg2Rad * 55;
        result.jointInterpolations[0][1].x1 = fistAngles[0].y;

        result.jointInterpolations[0][3].x0 = thumbsUpAngles[0].y;
        result.jointInterpolations[0][3].y0 = -Mathf.Deg2Rad * 15;
        result.jointInterpolations[0][3].x1 = fistAngles[0].y;

        result.jointInterpolations[0][4].x0 = thumbsUpAngles[0].y;
        result.jointInterpolations[0][4].y0 = -Mathf.Deg2Rad * 15;
        result.jointInterpolations[0][4].x1 = fistAngles[0].y;

        // Fingers 1 onward span open hand to thumbs-up, where those fingers are curled. The pose
        // angle arrays must hold at least as many entries as jointInterpolations. Joint 1 of each
        // finger keeps its default.
        for (int i = 1; i < result.jointInterpolations.Length; i++)
        {
            result.jointInterpolations[i][0].x0 = openAngles[i].y;
            // -15° is about -0.262 rad; joints 2 and 3 below use -10°, about -0.175 rad.
            result.jointInterpolations[i][0].y0 = -Mathf.Deg2Rad * 15;
            result.jointInterpolations[i][0].x1 = thumbsUpAngles[i].y;

            result.jointInterpolations[i][2].x0 = openAngles[i].y;
            result.jointInterpolations[i][2].y0 = -Mathf.Deg2Rad * 10;
            result.jointInterpolations[i][2].x1 = thumbsUpAngles[i].y;

            result.jointInterpolations[i][3].x0 = openAngles[i].y;
            result.jointInterpolations[i][3].y0 = -Mathf.Deg2Rad * 10;
            result.jointInterpolations[i][3].x1 = thumbsUpAngles[i].y;
        }

        return result;
    }



    /// <summary>
    /// Extrapolate a proper HandScale profile from a collection of SG_GloePoses. Returns false if at least 3 poses were not found.
    /// </summary>
    /// <param name="poses"></param>
    /// <param name="profile"></param>
    /// <returns></returns>
    public static bool ApplyCalibration(SG_GlovePose[] poses, ref SG_HandProfile profile)
    {
        // Only ThumbsUp, HandOpen and HandClose feed the interpolation; the pinch poses are
        // collected but not used here. The array must hold at least three entries.
        if (poses[(int)SGCalPoses.ThumbsUp] != null && poses[(int)SGCalPoses.HandOpen] != null && poses[(int)SGCalPoses.HandClose] != null)
        {
            // Argument order matches the parameters: open, fist (HandClose), thumbs-up.
            profile.InterpolationSet = GenerateInterpolations(profile.IsRight, poses[(int)SGCalPoses.HandOpen], poses[(int)SGCalPoses.HandClose], poses[(int)SGCalPoses.ThumbsUp]);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stores the result of calibration of one glove
    /// </summary>
    protected class SingleGloveCalibration
    {
        //public reference to the glove we're calibrating
        public ZenroZa zenroZa;
        /// <summary>
        /// Passed by ref to ApplyCalibration, which writes the new InterpolationSet into this
        /// field.
        /// </summary>
        public SG_HandProfile handProfile;
        public int currentPose;

        //Array of calibration poses, the final of which is for colliders.
        public CalibrationPose[] poses = new CalibrationPose[0]; //6 total

        public SingleGloveCalibration(ZenroZa device)
        {
            this.zenroZa = device;
            ResetCalibration();
        }

        /// <summary>
        /// Sets final calibration to of ZenroZas to null.
        /// </summary>
        public void ResetCalibration()
        {
            // Resets the profile to defaults for the glove's side, discarding any earlier
            // interpolation set.
            handProfile = SG_HandProfile.Default(zenroZa.IsRight());
            currentPose = 0;

            poses = new CalibrationPose[(int)SGCalPoses.All];

            // Bounds are in radians: ±20° is ±0.349 rad, closedT is π (180°), minT 5° is 0.087
            // rad, maxAngle 135° is 2.356 rad.
            float minF = (float)(-20 * System.Math.PI / 180.0);
            float maxF = (float)(20 * System.Math.PI / 180.0);

            float closedT = (float)System.Math.PI;

            float minT = (float)(5 * System.Math.PI / 180.0);

            float maxAngle = Mathf.Deg2Rad * 135;

            // Open hand: thumb not checked; each finger's flexion within ±20°. Every pose here
            // must be held 1 s, and standards are lowered after 2.5 s of unbroken stability. A
            // bound of ±10 rad is wider than a full turn, so it never limits.
            poses[(int)SGCalPoses.HandOpen] = new CalibrationPose(new bool[] { false, true, true, true, true }, 1, new float[] { -10, minF, minF, minF, minF }, new float[] { 10, maxF, maxF, maxF, maxF }, true, 2.5f); //Hand open
            // Fist: thumb at least 135° and each finger at least π; with no max array each upper
            // bound defaults to 10 rad.
            poses[(int)SGCalPoses.HandClose] = new CalibrationPose(new bool[] { true, true, true, true, true }, 1, new float[] { maxAngle, closedT, closedT, closedT, closedT }, null, true, 2.5f); //Hand closed
            // Thumbs up: thumb at most 5°, fingers curled to at least π.
            poses[(int)SGCalPoses.ThumbsUp] = new CalibrationPose(new bool[] { true, true, true, true, true }, 1f, new float[] { -10, closedT, closedT, closedT, closedT }, new float[] { minT, 10, 10, 10, 10 }, true, 2.5f); //Thumbs up

            // Pinch poses: last thumb joint and last finger joint within 35 mm (37.5 for the ring
            // finger); only those two fingers are checked for stability, and no range applies.
            poses[(int)SGCalPoses.ThumbIndex] = new CalibrationPose(1, Finger.Index, 35, true, 2.5f);
            poses[(int)SGCalPoses.ThumbMiddle] = new CalibrationPose(1, Finger.Middle, 35, true, 2.5f);
            poses[(int)SGCalPoses.ThumbRing] = new CalibrationPose(1, Finger.Ring, 37.5f, true, 2.5f);
        }

        /// <summary>
        /// Returns an array containing all Calibration Poses.
        /// </summary>
        /// <returns></returns>
        public SG_GlovePose[] GetPoses()
        {
            // Same length as poses; an entry is null where the pose is missing or not collected
            // yet.
            SG_GlovePose[] finalPoses = new SG_GlovePose[poses.Length];
            for (int i = 0; i < poses.Length; i++)
            {
                finalPoses[i] = poses[i] != null ? poses[i].finalPose : null;
            }
            return finalPoses;
        }

        /// <summary>
        /// Advances the stage of calibration.
        /// </summary>
        public void UpdateCalibration(float dT)
        {
            // Poses are collected strictly in enum order, one at a time; after the last one this
            // does nothing.
            if (currentPose < (int)SGCalPoses.All)
            {
                // A null pose is skipped but still counts toward CalibrationFinished.
                if (poses[currentPose] == null)
                {
                    Debug.LogError("Found a pose that is NULL, skipping...");
                    currentPose++;
                }
                else if (zenroZa.IsConnected())
                {
                    SG_GlovePose pose;
                    // A frame without a glove pose makes no progress but keeps the hold time.
                    if (zenroZa.GetGlovePose(out pose))
                    {
                        poses[currentPose].CheckForPose(pose, dT);

                        if (poses[currentPose].PoseReady())
                        {
                            Debug.Log("Found a pose for " + ((SGCalPoses)currentPose));
                            currentPose++;
                        }
                    }
                }
                else
                {
                    // Disconnection restarts the hold time of the current pose; stability and
                    // override timers keep their state.
                    poses[currentPose].ResetTimer();
                }
            }
        }

        /// <summary>
        /// Get the current calibration status.
        /// </summary>
        /// <returns></returns>
        public string GetStatus()
        {
            // Until finished, currentPose is below All, so the index below is in range.
            if (CalibrationFinished())
                return "Finished!";
            else
                return poses[currentPose].CurrentResults();
        }

        /// <summary>
        /// Whether the calibration routine has been finished.
        /// </summary>
        /// <returns></returns>
        public bool CalibrationFinished()
        {
            // Skipped null poses count as passed.
            return currentPose >= (int)SGCalPoses.All;
        }
    }

    /// <summary>
    /// A calibration pose is a moment in time that the user must meet to assert a condition for the calibration routine.
    /// </summary>
    protected class CalibrationPose
    {
        /*
        * Optionally, a calibration pose maybe stable. This is to check whether the user remains still for some time.
        *      Thresholds are required here because the sensor always introduces some noise.
        * Optionally, a calibration pose may require joint angles to be within a certain range.
        * Optionally, a CalibrationPose may require a finger to be pinched to another. 
        */

        /// <summary> Tells you how long a CalibrationPose should be asserted </summary>
        public float poseTime;
        /// <summary> If the pose is assessed longer than THIS, lower standards to finilize the calibration. </summary>
        protected static float stableOverrideTime = -1f;

        /// <summary>
        /// Seconds all conditions have held without a break; reset when one fails unless standards
        /// are lowered.
        /// </summary>
        protected float _poseTimer;

        /// <summary> Final pose the user is required to hold </summary>
        public SG_GlovePose finalPose;
        /// <summary> Array that flags whether this fingers should be checked in this calibration pose. </summary>
        public bool[] relevantFingers;

        /// <summary> Whether there is a max amount of change in Flexion. If false, these values are initialized but never used. </summary>
        public bool stableRequired;
        /// <summary> Determines the minimum amount that a finger should be flexed. </summary>
        public float[] minTotalAngles;
        /// <summary> Determines the maximum amounf that a finger should be flexed </summary>
        public float[] maxTotalAngles;

        /// <summary> Returns [ -1, 0, 1 ] for each finger, if it was too low, within, or too high. This is for UI purposes. </summary>
        public int[] fingerInRange = new int[5];

        /// <summary> The Finger the player must pinch. If Finger.Thumb, no pinch needs to occur. </summary>
        public Finger pinchTo;
        /// <summary> The distance that the fingers must pinch together in millimeters. Equal or less to counts as a pinch. </summary>
        public float pinchDistance = 1000.0f;

        /// <summary> The CHECK that tells us whether fingers have been still for a while so we can dermine the pose is stable. </summary>
        protected SG_StabilityChecker[] flexionStabilities = new SG_StabilityChecker[5];

        /// <summary>Whether the pose is stable </summary>
        public bool isStable;
        /// <summary>The last distance between a pinch | NOT USED YET</summary>
        public float lastPinchDist = 1000.0f;

        /// <summary> A difference between the final angles and this value counts as movement </summary>
        public static float thresholdOffset = Mathf.Deg2Rad * 3;
        /// <summary> The time we determine the user is still </summary>
        protected static float stableTime = 0.1f;
        /// <summary> The maximum angle difference that still counts as still </summary>
        protected static float maxDeviation = Mathf.Deg2Rad * 2.5f;
        /// <summary> If the range proves too hard, and the standards are lowered, the user has to hold within easierValues-range. </summary>
        protected static float easierValues = Mathf.Deg2Rad * 5.0f;
        /// <summary> If the pinch proves too hard, you have to be easierPinch off. | NOT USED YET </summary>
        protected static float easierPinch = 5;
        /// <summary> Moment in time we start tracking this calibration pose | LEAVE AT 0 FOR NOW</summary>
        protected float overrideTimer = 0.0f;

        /// <summary>
        /// Constructor for a pose where the hand has to be stable.
        /// </summary>
        /// <param name="fingers"> Flags which fingers should be relevant in this calibration pose</param>
        /// <param name="pTime"> How long the user should hold this pose for</param>
        /// <param name="minAngles"> The minimum angle flexion in which the user should record a pose [RADIANS!!!]</param>
        /// <param name="maxAngles"> the maximum angle flexion in which the user should record a pose [RADIANS!!!]</param>
        /// <param name="mustBeStable"> Whether this is all irrelevant to begin with</param>
        /// <param name="giveUpAfter"></param>
        public CalibrationPose(bool[] fingers, float pTime, float[] minAngles = null, float[] maxAngles = null, bool mustBeStable = true, float giveUpAfter = -1 )
        {
            // Normalised to exactly five entries.
            this.relevantFingers = CheckFingers(fingers);
            poseTime = pTime;
            // Arrays are kept by reference; a null array makes CheckRange use a default bound of
            // ±10 rad for that side.
            minTotalAngles = minAngles;
            maxTotalAngles = maxAngles;
            this.stableRequired = mustBeStable;

            // Only relevant fingers get a checker; the others stay null and are skipped in
            // CheckStability.
            this.flexionStabilities = GenerateStabilizers(this.relevantFingers);
            // stableOverrideTime is static, so every constructor overwrites it for all poses; the
            // value from the last pose built applies everywhere.
            stableOverrideTime = giveUpAfter;
        }

        /// <summary>
        /// Constructor for a Pinch Calibration Pose
        /// </summary>
        /// <param name="pTime"></param>
        /// <param name="pinchFinger"></param>
        /// <param name="pinchDist"></param>
        /// <param name="mustBeStable"></param>
        /// <param name="giveUpAfter"></param>
        public CalibrationPose(float pTime, Finger pinchFinger, float pinchDist, bool mustBeStable = true, float giveUpAfter = - 1)
        {
            poseTime = pTime;
            pinchTo = pinchFinger;
            pinchDistance = pinchDist;
            this.stableRequired = mustBeStable;

            // Thumb (index 0) is always relevant; the pinched finger's enum value is used as its
            // index.
            relevantFingers = new bool[] { true, false, false, false, false };
            relevantFingers[(int)pinchFinger] = true;

            this.flexionStabilities = GenerateStabilizers(this.relevantFingers);
            stableOverrideTime = giveUpAfter;
        }
        
        /// <summary>
        /// Returns whether this Calibration Pose is looking for a finger pinch.
        /// </summary>
        public bool RequiresPinch
        {
            get { return pinchTo != Finger.Thumb; }
        }

        /// <summary>
        /// Returns whether this CalibrationPose is looking for a certain range of motion.
        /// </summary>
        public bool RequiresRange
        {
            get { return minTotalAngles != null || maxTotalAngles != null; }
        }

        /// <summary>
        /// Returns whether we've collected enough data in this calibration pose.
        /// </summary>
        /// <returns></returns>
        public bool PoseReady()
        {
            return finalPose != null;
        }

        /// <summary>
        /// Resets the timer (prolly use for restarting calibration routines)
        /// </summary>
        public void ResetTimer()
        {
            _poseTimer = 0;
        }

        /// <summary>
        /// Whether we should apply lower standards for this calibration pose.
        /// </summary>
        public bool LowerStandards
        {
            // True once the pose has been stable without a break for stableOverrideTime seconds
            // (2.5 here); zero or negative disables it.
            get { return stableOverrideTime > 0 && overrideTimer >= stableOverrideTime; }
        }

        /// <summary>
        /// Returns the amount of time a user has been within this pose (0-1), used for UI purposes.
        /// </summary>
        /// <returns></returns>
        public float GetTimeRatio()
        {
            // A poseTime of 0 would divide by zero, so the ratio is then 0 or 1. Otherwise it can
            // end slightly above 1, since the timer stops only after passing poseTime.
            if (poseTime != 0)
                return _poseTimer / poseTime;
            else
                return this.PoseReady() ? 1 : 0;
        }

        /// <summary>
        /// Prints to string what data is being tracked.
        /// </summary>
        /// <returns></returns>
        public string CurrentResults()
        {
            // Begins, for example, "Collecting (0.53/1): ".
            string res = this.finalPose == null ? "Collecting (" + System.Math.Round(_poseTimer, 2) + "/" + System.Math.Round(this.poseTime, 2) + "): " : "Collected: ";

            if (this.stableRequired)
            {
                res += "Stable: " + (this.isStable ? "Yes [" : "No [");
                for(int i=0; i < this.flexionStabilities.Length; i++)
                {
                    // Separators assume five entries, one per finger.
                    res += (this.flexionStabilities[i] != null && this.flexionStabilities[i].IsSteady ? "1" : "0") + (i < 4 ? ", " : "] ");
                }
            }
            if (stableOverrideTime > 0)
            {
                res += "Override: " + System.Math.Round(overrideTimer, 2) + "/" + System.Math.Round(stableOverrideTime, 2) + "): ";
            }

            if (this.RequiresRange)
            {
                res += "Range: [";
                for (int i = 0; i < this.fingerInRange.Length; i++)
                {
                    res += this.fingerInRange[i] + (i < 4 ? ", " : "] ");
                }
            }

            if (this.RequiresPinch)
            {
                // lastPinchDist reads 1000 until CheckPinch has measured a distance.
                res += "Pinch: " + (int)System.Math.Round(this.lastPinchDist) + " / " + this.pinchDistance + " -> " + (this.lastPinchDist <= this.pinchDistance ? "Pinching" : "Not Pinching");
            }

            return res;
        }

        /// <summary>
        /// Create a bunch of steady checkers
        /// </summary>
        /// <param name="fingers"></param>
        /// <returns></returns>
        protected static SG_StabilityChecker[] GenerateStabilizers( bool[] fingers)
        {
            SG_StabilityChecker[] results = new SG_StabilityChecker[fingers.Length];
            for (int i = 0; i < fingers.Length; i++)
            {
                // Every finger uses the same tolerance: 2.5° (about 0.044 rad) held for 0.1 s.
                results[i] = fingers[i] ? new SG_StabilityChecker(maxDeviation, stableTime) : null;
            }
            return results;
        }

        /// <summary>
        /// Maps the fingers array from the constructor as a full array of bool, where every unassigned element is false.
        /// </summary>
        /// <param name="fingers"></param>
        /// <returns></returns>
        protected bool[] CheckFingers(bool[] fingers)
        {
            if (fingers != null)
            {
                bool[] finalFingers = new bool[5];
                for (int i = 0; i < 5; i++)
                {
                    // Shorter arrays are padded with false, longer ones cut to five.
                    finalFingers[i] = fingers.Length > i ? fingers[i] : false;
                }
                return finalFingers;
            }
            else
            {
                // No finger is marked, so CheckRange and CheckStability always pass.
                return new bool[5];
            }

        }

        /// <summary>
        /// Checks if the fingers are within range min-max range.
        /// </summary>
        /// <param name="totalAngles"></param>
        /// <returns></returns>
        public bool CheckRange(Vect3D[] totalAngles)
        {
            bool inRange = true;

            if (minTotalAngles != null || maxTotalAngles != null)
            {
                // totalAngles may hold at most five entries, the length of relevantFingers.
                for (int i = 0; i < totalAngles.Length; i++)
                {
                    if (this.relevantFingers[i])
                    {
                        // A missing bound defaults to ±10 rad, which never limits.
                        float minVal = minTotalAngles != null && minTotalAngles.Length > i ? minTotalAngles[i] : -10;
                        float maxVal = maxTotalAngles != null && maxTotalAngles.Length > i ? maxTotalAngles[i] : 10;

                        // Under lowered standards both bounds widen by 5°: the open hand's 20°
                        // upper bound becomes 25°.
                        minVal = LowerStandards ? minVal - easierValues : minVal;
                        maxVal = LowerStandards ? maxVal + easierValues : maxVal;

                        // The y component is the flexion checked; irrelevant fingers keep their
                        // previous fingerInRange value.
                        if (totalAngles[i].y < minVal)
                        {
                            fingerInRange[i] = -1;
                            inRange = false;
                        }
                        else if (totalAngles[i].y > maxVal) //check the max
                        {
                            fingerInRange[i] = 1;
                            inRange = false;
                        }
                        else
                        {
                            fingerInRange[i] = 0;
                        }
                    }
                }
            }

            return inRange;
        }

        /// <summary>
        /// Checks whether the user has kept still for some time, if this is requried by the CalibrationPose.
        /// </summary>
        /// <param name="totalAngles"></param>
        /// <param name="dT"></param>
        /// <returns></returns>
        public bool CheckStability(Vect3D[] totalAngles, float dT)
        {
            bool isCorrect = true;

            for (int i = 0; i < totalAngles.Length; i++)
            {
                if (flexionStabilities[i] != null)
                {
                    // Every checker is fed every frame, even after one finger is found unsteady,
                    // so none misses samples.
                    flexionStabilities[i].CheckStability(totalAngles[i].y, dT);
                    if (!flexionStabilities[i].IsSteady)
                    {
                        isCorrect = false;
                    }
                }
            }

            return isCorrect;
        }

        /// <summary>
        /// Checks whether the fingers are touching, if requested by the CalibrationPose.
        /// </summary>
        /// <param name="glovePose"></param>
        /// <returns></returns>
        public bool CheckPinch(SG_GlovePose glovePose)
        {
            if (RequiresPinch)
            {
                if (RequiresPinch)
                {
                    int pinchMap = (int)this.pinchTo;

                    // Distance between the last joint of the thumb (index 0) and of the pinched
                    // finger, in millimetres like pinchDistance. With no joint data the pinch
                    // counts as met.
                    if (glovePose.JointPositions[0].Length > 0 && glovePose.JointPositions[pinchMap].Length > 0)
                    {
                        this.lastPinchDist = (glovePose.JointPositions[pinchMap][glovePose.JointPositions[pinchMap].Length - 1] - glovePose.JointPositions[0][glovePose.JointPositions[0].Length - 1]).Magnitude();
                        bool isCorrect = lastPinchDist <= pinchDistance;
                        return isCorrect;
                    }

                }
            }
            // Also reached when no pinch is required.
            return true;
        }

        /// <summary>
        /// This is called in the CalibrationRoutine, checks all conditions
        /// </summary>
        /// <param name="glovePose"></param>
        /// <param name="dT"></param>
        public void CheckForPose(SG_GlovePose glovePose, float dT)
        {
            // Once set, the result is fixed; later frames are ignored.
            if (PoseReady())  //Pose already assigned.
            {
                return;
            }
            else //check whether we're holding poses 
            {
                Vect3D[] angles = glovePose.TotalGloveAngles;

                // Stability is always required here, whatever stableRequired says; that flag only
                // changes the CurrentResults text.
                this.isStable = CheckStability(angles, dT);

                //Check Timer
                if (stableOverrideTime > 0)
                {
                    // Grows only while stable and stops once it reaches stableOverrideTime (it may
                    // pass it by one dT); any unstable frame resets it.
                    if (this.isStable)
                    {
                        if (overrideTimer < stableOverrideTime)
                        {
                            overrideTimer += dT;
                        }
                    }
                    else
                    {
                        overrideTimer = 0;
                    }
                }

                // Range and pinch are evaluated even when unstable, keeping fingerInRange and
                // lastPinchDist current for the status text.
                bool inRange = CheckRange(angles);

                bool extraCondition = CheckPinch(glovePose);

                // All three must hold for poseTime seconds without a break: 1 s is about 60 frames
                // at 60 fps.
                if (inRange && this.isStable && extraCondition)
                {
                    _poseTimer += dT;
                    if (_poseTimer >= this.poseTime)
                    {
                        this.finalPose = glovePose;
                    }
                }
                else if (this.LowerStandards)
                {
                    // Reached only when stable but out of range or not pinching, since an unstable
                    // frame has just reset overrideTimer; the hold time is kept instead of reset,
                    // and this logs on every such frame.
                    Debug.Log("You're stable for some time... Lowering the standards and trying again");
                }
                else
                {
                    ResetTimer();
                }

            }

        }
    }

    /// <summary>
    /// The stage of calibration we're currently in
    /// </summary>
    protected enum CalStage
    {
        /// <summary>
        /// Order sets the int values exposed by CalibrationStage.
        /// </summary>
        Initialize,
        CalibrateActive,
        Done
    }

    /// <summary>Calibration poses for easier reference</summary>
    public enum SGCalPoses
    {
        /// <summary>
        /// Values are indexes into the poses array and set the collection order; All is the count
        /// and must stay last.
        /// </summary>
        ThumbsUp = 0,
        HandOpen = 1,
        HandClose = 2,

        ThumbIndex = 3,
        ThumbMiddle = 4,
        ThumbRing = 5,

        All = 6
    }
}
