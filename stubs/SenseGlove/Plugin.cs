// Stand-in for the glove vendor's Unity plug-in (namespaces SG, SG.Util; not its code): tracked hands linked to
// the simulated gloves, events, file helpers and conversions. SG_DK1Model stands in for a rendered glove model.
using System;
using System.IO;
using SGCore;
using SGCore.Kinematics;
using SGCore.SG;
using UnityEngine;

namespace SG
{
    public enum HandSide
    {
        AnyHand,
        LeftHand,
        RightHand
    }

    /// <summary> The link between a hand in the scene and a haptic glove. </summary>
    public class SG_HapticGlove : MonoBehaviour
    {
        public HandSide connectsTo = HandSide.AnyHand;
        public bool manualConnections;
        public bool checkCalibrationOnStart = true;

        public HapticGlove InternalGlove { get; set; }

        /// <summary> Whether the linked glove is connected; unless manualConnections, first links the first connected glove of its side. </summary>
        public bool IsConnected
        {
            get
            {
                if (!manualConnections && (InternalGlove == null || !InternalGlove.IsConnected()))
                {
                    InternalGlove = Array.Find(HapticGlove.GetHapticGloves(true),
                        g => connectsTo == HandSide.AnyHand || g.IsRight() == (connectsTo == HandSide.RightHand));
                }
                return InternalGlove != null && InternalGlove.IsConnected();
            }
        }
    }

    public class SG_TrackedHand : MonoBehaviour
    {
        public SG_HapticGlove gloveHardware;
        public Transform handModel;

        public bool HandEnabled { get; set; } = true;
    }
}

namespace SG.Util
{
    public class SGEvent : UnityEngine.Events.UnityEvent { }

    /// <summary> The plug-in's connection component (used on Android). </summary>
    public class SG_Connections : MonoBehaviour
    {
        private static SG_Connections instance;

        public static bool andr_checkConnectionStates;

        public static bool ExistsInScene
        {
            get { return instance; }
        }

        private void Awake()
        {
            instance = this;
        }
    }

    public static class SG_Util
    {
        /// <summary> The ZenroZa folder in the user's documents. </summary>
        public static string ZenroZaDir
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/ZenroZa/"; }
        }
    }

    public static class FileIO
    {
        public static bool ReadTxtFile(string path, out string[] lines)
        {
            try
            {
                lines = File.ReadAllLines(path);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                lines = new string[0];
                return false;
            }
        }

        /// <summary> Writes the lines to directory + fileName, creating the directory. </summary>
        public static bool SaveTxtFile(string directory, string fileName, string[] lines, bool append)
        {
            try
            {
                Directory.CreateDirectory(directory);
                if (append)
                {
                    File.AppendAllLines(directory + fileName, lines);
                }
                else
                {
                    File.WriteAllLines(directory + fileName, lines);
                }
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }

    /// <summary> Between the glove's rotations and Unity's, each undoing the other. </summary>
    public static class SG_Conversions
    {
        public static Quaternion ToUnityQuaternion(Quat q)
        {
            return new Quaternion(q.x, q.z, q.y, -q.w);
        }

        public static Quat ToQuaternion(Quaternion q)
        {
            return new Quat(q.x, q.z, q.y, -q.w);
        }
    }

    /// <summary> Stands in for the rendered DK1 glove model: it keeps the glove it shows and the last pose. </summary>
    public class SG_DK1Model : MonoBehaviour
    {
        private SG_GloveModel glove;
        private SG_GlovePose pose;

        public void LinkDevice(SG_GloveModel model)
        {
            glove = model;
        }

        public void UpdateModel(SG_GlovePose newPose)
        {
            pose = newPose;
        }
    }
}
