/*
 * Shows the glove's live sensor angles per finger and animates a left or right glove model from
 * its pose. It can also keep a bounded, tab-separated log of sensor samples. SetupTest labels the
 * rows and hides both models, and StartTest shows the model for the glove's side and links it to
 * the glove's model data. Once a glove is stored, Update refreshes the rows and the model each
 * frame. CompileData turns the log list, capped at maxSensorPoints, into text with a header row.
 */
using System.Collections.Generic;


using SGCore;
using SGCore.SG;

using UnityEngine;
using UnityEngine.UI;
using SG.Util;

public class DK1TS_SensorTests : DK1TS_ValidateStep
{
    /// <summary>
    /// This is the size limit for sensorData: once it is full, each new sample pushes out the
    /// oldest one.
    /// </summary>
    protected static int maxSensorPoints = 10000; 

    public class SensorLog
    {
        protected static string delim = "\t";

        protected float timeStamp;
        protected float[] rawData;
        public SensorLog(float tS, float[] sData)
        {
            this.timeStamp = tS;
            this.rawData = sData;
        }

        /// <summary>
        /// Always returns five values in header order, and a missing vector gives 0. Thumb
        /// abduction comes from z of the first vector, and the flexions from y of the first four
        /// vectors.
        /// </summary>
        public static float[] ExtractData(Vector3[] vectors)
        {
            return new float[] {
                    vectors.Length > 0 ? vectors[0].z : 0, //ThumbAbd
                    vectors.Length > 0 ? vectors[0].y : 0, //ThumbFlex
                    vectors.Length > 1 ? vectors[1].y : 0, //IndexFlex
                    vectors.Length > 2 ? vectors[2].y : 0,  //MiddleFlex
                    vectors.Length > 3 ? vectors[3].y : 0,  //RingFlex

                };

        }


        public static string SensorHeader()
        {
            return "TimeStamp" + delim + "ThumbAbd" + delim + "ThumbFlex" +
                 delim + "IndexFlex" + delim + "MiddleFlex" + delim + "RingFlex";
        }


        public string Serialize()
        {
            // Only the timestamp has its dots replaced by commas, while the data values are
            // appended as they format.
            string result = this.timeStamp.ToString().Replace(".", ",");
            for(int i=0; i<this.rawData.Length; i++)
            {
                result += delim + this.rawData[i];
            }


            return result;
        }
    }
    public Text sensorInstructions;

    public SG.Util.SG_DK1Model gloveModelLeft;
    public SG.Util.SG_DK1Model gloveModelRight;
    protected SG.Util.SG_DK1Model animateGlove;

    public DK1TS_SensorRow[] sensorVisuals = new DK1TS_SensorRow[] { };
    protected List<SensorLog> sensorData = new List<SensorLog>();

    public string InstructionText
    {
        get { return sensorInstructions != null ? sensorInstructions.text : string.Empty; }
        set
        {
            if (sensorInstructions != null)
            {
                sensorInstructions.text = value;
            }
        }
    }

    #region CUSTOM FUNCTIONS

    public override bool BackgoundEnabled()
    {
        return false;
    }

    public override string GetSubTitleText()
    {
        return "Sensor Data";
    }

    protected override void SetupTest()
    {
        base.SetupTest();

        for (int i = 0; i < sensorVisuals.Length; i++)
        {
            sensorVisuals[i].TitleText = ((Finger)i).ToString();
        }

        this.gloveModelLeft.gameObject.SetActive(false);
        this.gloveModelLeft.enabled = false;
        this.gloveModelRight.gameObject.SetActive(false);
        this.gloveModelRight.enabled = false;
    }

    public override void StartTest(ZenroZa zenroZa, SG.SG_TrackedHand trackedHand)
    {
        base.StartTest(zenroZa, trackedHand);


        // The model's component was disabled in SetupTest and is not re-enabled here. Its pose is
        // pushed by UpdateGlove instead.
        this.animateGlove = zenroZa.IsRight() ? this.gloveModelRight : this.gloveModelLeft;
        this.animateGlove.gameObject.SetActive(true);
        this.animateGlove.LinkDevice(zenroZa.GetGloveModel());

        InstructionText = "This is the sensor output of your ZenroZa. When calibrating, you must move each sensor a minimum amount. If a sensor value hardly changes when you move your fingers, this could indicate a hardware problem.";
    }

    public void UpdateGlove()
    {
        if(this.animateGlove != null)
        {
            SG_GlovePose pose;
            if(this.testGlove != null && testGlove.GetGlovePose(out pose))
            {
                this.animateGlove.UpdateModel(pose);
            }
        }
    }
    public void UpdateSliders()
    {
        SG_SensorData zenroZaData;

        if(testGlove != null && testGlove.GetSensorData(out zenroZaData))
        {
            // Rows stop at the shorter of the two: the visual rows or the sensor data rows.
            for (int i = 0; i < sensorVisuals.Length && i < zenroZaData.SensorAngles.Length; i++)
            {
                for (int j = 0; j < zenroZaData.SensorAngles[i].Length; j++)
                {
                    // Angles arrive in radians, and multiplying by 180/π gives degrees, so π/2
                    // shows as 90°. SetValue ignores columns beyond a row's labels.
                    sensorVisuals[i].SetValue(j, zenroZaData.SensorAngles[i][j] * 180/ Mathf.PI, false);
                }
            }
            
        }
    }

    public void AddDataPoint(SensorLog data)
    {
        // At 10000 entries the first one is removed before adding, so the count stays at the cap.
        // RemoveAt(0) shifts every remaining entry down by one.
        if(this.sensorData.Count == maxSensorPoints)
        {
            this.sensorData.RemoveAt(0);
        }

        this.sensorData.Add(data);
    }

    /// <summary>
    /// Produces the header, then one serialized sample after each delim. With no samples it returns
    /// a fixed message instead.
    /// </summary>
    public string CompileData(string delim = "\n")
    {
        if(this.sensorData.Count == 0)
        {
            return "No Sensor Data available :(";
        }

        string result = SensorLog.SensorHeader();

        for(int i=0; i<this.sensorData.Count; i++)
        {
            result += delim + this.sensorData[i].Serialize();
        }

        return result;
    }

    /// <summary> Turns all visible qc-objects off until this display mode is set again. </summary>
    public override void CleanupTest()
    {
        base.CleanupTest();

        if(this.animateGlove != null)
        {
            this.animateGlove.gameObject.SetActive(false);
        }
        // This uses the glove stored by StartTest, so cleanup assumes the step was started.
        testGlove.StopHaptics();

    }

    public void ResetCalibration()
    {
        Debug.Log("Resetting Calibration");
    }

    /// <summary> Delta-Unity event function; Called when this script gets enabled. </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

    }

    /// <summary> Delta-Unity event function; Called when this script gets disabled. </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

    }

    #endregion

    #region REGULAR UNITY 

    /// <summary>
    /// Does nothing until StartTest has stored a glove.
    /// </summary>
    private void Update()
    {
        if(testGlove != null)
        {
            this.UpdateSliders();

            this.UpdateGlove();

        }
    }
    #endregion

}
