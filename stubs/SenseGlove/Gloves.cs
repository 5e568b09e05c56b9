// Stand-in for the glove vendor's SGCore gloves (not its code): the ZenroZa DK1 and the Nova, their haptic
// commands and the poses, sensor data and hand profiles made from the simulated glove system file.
using System;
using SGCore.Kinematics;

namespace SGCore.Haptics
{
    /// <summary> A Nova's thumper (wrist vibration) at a level of 0-100. </summary>
    public class ThumperCmd
    {
        internal readonly int level;

        public ThumperCmd(int level)
        {
            this.level = level;
        }
    }
}

namespace SGCore.Nova
{
    public class NovaGlove : HapticGlove
    {
        public bool SendHaptics(Haptics.ThumperCmd cmd)
        {
            return Receive("thumper " + cmd.level);
        }
    }
}

namespace SGCore.SG
{
    /// <summary> Vibration levels (0-100) per finger. </summary>
    public class SG_BuzzCmd
    {
        internal readonly int[] levels = new int[5];

        public SG_BuzzCmd(Finger finger, int level)
        {
            levels[(int)finger] = level;
        }

        public SG_BuzzCmd(int[] levels)
        {
            Array.Copy(levels, this.levels, Math.Min(levels.Length, 5));
        }
    }

    /// <summary> Force-feedback levels (0-100) per finger. </summary>
    public class SG_FFBCmd
    {
        internal readonly int[] levels = new int[5];

        public SG_FFBCmd(int[] levels)
        {
            Array.Copy(levels, this.levels, Math.Min(levels.Length, 5));
        }
    }

    public class ZenroZa : HapticGlove
    {
        public bool SendHaptics(SG_BuzzCmd cmd)
        {
            return Receive(Describe("buzz", cmd.levels));
        }

        public bool SendHaptics(SG_FFBCmd cmd)
        {
            return Receive(Describe("ffb", cmd.levels));
        }

        public bool GetGlovePose(out SG_GlovePose pose)
        {
            pose = IsConnected() ? new SG_GlovePose(angles, tips) : null;
            return pose != null;
        }

        public bool GetSensorData(out SG_SensorData data)
        {
            data = IsConnected() ? new SG_SensorData(Array.ConvertAll(angles, a => new float[] { a.x, a.y, a.z })) : null;
            return data != null;
        }

        public bool GetIMURotation(out Quat rotation)
        {
            rotation = imu;
            return IsConnected();
        }

        public SG_GloveModel GetGloveModel()
        {
            return new SG_GloveModel(this);
        }

        /// <summary> The first connected ZenroZa of the system, if any. </summary>
        public static bool GetZenroZa(out ZenroZa zenroZa)
        {
            zenroZa = Array.Find(DeviceList.GetDevices(), d => d is ZenroZa && d.IsConnected()) as ZenroZa;
            return zenroZa != null;
        }
    }

    /// <summary> The glove's hardware description. </summary>
    public class SG_GloveModel
    {
        private readonly string values;

        internal SG_GloveModel(ZenroZa glove)
        {
            values = "id=" + glove.GetDeviceID() + "; hardware=" + glove.GetHardwareVersion() + "; firmware=" + glove.FirmwareString()
                + "; hand=" + (glove.IsRight() ? "right" : "left") + "; fingers=" + Enum.GetNames(typeof(Finger)).Length;
        }

        public string Serialize()
        {
            return values;
        }
    }

    /// <summary> The hand as the glove measures it: total flexion angles per finger and joint positions (mm). </summary>
    public class SG_GlovePose
    {
        public Vect3D[] TotalGloveAngles { get; private set; }
        public Vect3D[][] JointPositions { get; private set; }

        internal SG_GlovePose(Vect3D[] totalAngles, Vect3D[] fingertips)
        {
            TotalGloveAngles = (Vect3D[])totalAngles.Clone();
            JointPositions = Array.ConvertAll(fingertips, tip => new Vect3D[] { tip });
        }
    }

    public class SG_SensorData
    {
        public float[][] SensorAngles { get; private set; }

        internal SG_SensorData(float[][] sensorAngles)
        {
            SensorAngles = sensorAngles;
        }
    }

    public class SG_HandProfile
    {
        public bool IsRight;
        public HandInterpolator InterpolationSet;

        public static SG_HandProfile Default(bool rightHand)
        {
            return new SG_HandProfile() { IsRight = rightHand, InterpolationSet = HandInterpolator.Default(rightHand) };
        }
    }

    /// <summary> Steady once a value has stayed within maxDeviation of where it settled for the given time. </summary>
    public class SG_StabilityChecker
    {
        private readonly float maxDeviation;
        private readonly float steadyTime;
        private float reference = float.NaN;
        private float timer;

        public SG_StabilityChecker(float maxDeviation, float steadyTime)
        {
            this.maxDeviation = maxDeviation;
            this.steadyTime = steadyTime;
        }

        public bool IsSteady
        {
            get { return timer >= steadyTime; }
        }

        public void CheckStability(float value, float deltaTime)
        {
            if (float.IsNaN(reference) || Math.Abs(value - reference) > maxDeviation)
            {
                reference = value;
                timer = 0;
            }
            else
            {
                timer += deltaTime;
            }
        }
    }
}
