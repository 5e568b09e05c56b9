// Stand-in for the glove vendor's SGCore device library (not its code): devices, the device list and the
// connection library, simulated from the glove system file named by SGCORE_SYSTEM (see SimulatedSystem.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using SGCore.Kinematics;

namespace SGCore
{
    public enum DeviceType
    {
        BETA_UNKNOWN,
        BETA_GLOVE,
        ZENROZA,
        NOVA
    }

    public enum Finger
    {
        Thumb = 0,
        Index,
        Middle,
        Ring,
        Pinky
    }

    /// <summary> A device on one of the system's connections; its state comes from its line of the file. </summary>
    public class SGDevice
    {
        public enum ConnectionType
        {
            Null,
            USB,
            BT,
            CT_SerialPort,
            CT_BTLE
        }

        public enum Test_Stage
        {
            Connect_Attempt,
            Pinging,
            Connect_Recovery,
            Comm_Tested,
            Max_Tries,
            Connect_Fatal,
            Not_SG,
            Idle_State
        }

        public enum Exit_Code
        {
            BT_Pairing_Error = 13
        }

        public enum Device_Types
        {
            Device_Null,
            Beta_Unknown,
            Beta_Glove,
            ZenroZa,
            Nova
        }

        internal int index;
        internal string id;
        internal DeviceType type;
        internal string hardware;
        internal int firmware;
        internal int subFirmware;
        internal bool right;
        internal float battery = -1; // below 0: no battery
        internal bool charging;
        internal int packetsIn;
        internal int packetsOut;
        internal Vect3D[] angles;
        internal Vect3D[] tips;
        internal Quat imu;
        internal string address;
        internal ConnectionType connection;
        internal bool connected;

        public string GetDeviceID() { return id; }
        public DeviceType GetDeviceType() { return type; }
        public string GetHardwareVersion() { return hardware; }
        public int GetFirmwareVersion() { return firmware; }
        public int GetSubFirmwareVersion() { return subFirmware; }
        public string FirmwareString() { return firmware + "." + subFirmware; }
        public int GetDeviceIndex() { return index; }
        public bool IsConnected() { SimulatedSystem.Refresh(); return connected; }
        public ConnectionType GetConnectionType() { return connection; }
        public string GetAddress() { return address; }
        public int PacketsPerSecondReceived() { return connected ? packetsIn : 0; }
        public int PacketsPerSecondSent() { return connected ? packetsOut : 0; }
        public bool HasBattery() { return battery >= 0; }
        public bool IsCharging() { return charging; }

        public bool GetBatteryLevel(out float level)
        {
            level = Math.Max(battery, 0);
            return HasBattery();
        }

        public override string ToString()
        {
            return id + " (" + type + ", " + hardware + ")";
        }
    }

    /// <summary> A glove with haptics; commands sent to it are printed each time they change. </summary>
    public class HapticGlove : SGDevice
    {
        private string lastCommand;

        public bool IsRight() { return right; }

        public bool StopHaptics()
        {
            return Receive("stop");
        }

        internal bool Receive(string command)
        {
            if (IsConnected() && command != lastCommand)
            {
                lastCommand = command;
                Console.WriteLine(address + " <- " + command);
            }
            return connected;
        }

        public static HapticGlove[] GetHapticGloves(bool onlyConnected)
        {
            List<HapticGlove> gloves = new List<HapticGlove>();
            foreach (SGDevice device in DeviceList.GetDevices())
            {
                if (device is HapticGlove glove && (!onlyConnected || glove.IsConnected()))
                {
                    gloves.Add(glove);
                }
            }
            return gloves.ToArray();
        }

        /// <summary> "kind Finger level ..." for the fingers whose level is above 0, or "kind off". </summary>
        internal static string Describe(string kind, int[] levels)
        {
            string text = kind;
            for (int f = 0; f < levels.Length; f++)
            {
                text += levels[f] > 0 ? " " + (Finger)f + " " + levels[f] : string.Empty;
            }
            return text == kind ? kind + " off" : text;
        }
    }

    public static class DeviceList
    {
        /// <summary> Every device seen so far; each keeps its index and object. </summary>
        public static SGDevice[] GetDevices()
        {
            SimulatedSystem.Refresh();
            return SimulatedSystem.Devices.ToArray();
        }

        public static Util.ConnectionStatus[] GetConnectionStates()
        {
            SimulatedSystem.Refresh();
            return SimulatedSystem.Connections.ToArray();
        }

        /// <summary> Whether a connection process (SenseCom) registered itself. </summary>
        public static bool SenseCommRunning()
        {
            return SenseCom.registered;
        }
    }

    public static class SenseCom
    {
        internal static bool registered;

        public static void RegisterExe()
        {
            registered = true;
        }
    }

    public static class SGConnect
    {
        internal static int debugLevel;

        /// <summary> True only when the native SGConnect library can be loaded. </summary>
        public static bool Validate_DLLs()
        {
            if (NativeLibrary.TryLoad("SGConnect", typeof(SGConnect).Assembly, null, out IntPtr handle))
            {
                NativeLibrary.Free(handle);
                return true;
            }
            return false;
        }

        public static bool GetSGConnectionInfo(bool withBluetooth, out string[] addresses)
        {
            SimulatedSystem.Refresh();
            addresses = SimulatedSystem.Connections.ConvertAll(c => c.Address).ToArray();
            return true;
        }

        public static void SetDebugLevel(int level)
        {
            debugLevel = level;
        }

        /// <summary> Idle connections try to connect again, until the file says otherwise. </summary>
        public static void ReleaseIdleConnections()
        {
            SimulatedSystem.Refresh();
            foreach (Util.ConnectionStatus c in SimulatedSystem.Connections)
            {
                if (c.LastTestState == (int)SGDevice.Test_Stage.Idle_State)
                {
                    c.LastTestState = (int)SGDevice.Test_Stage.Connect_Attempt;
                }
            }
        }
    }

    public static class Library
    {
        public static string Version
        {
            get { return "SGCore v" + typeof(Library).Assembly.GetName().Version + " (stand-in)"; }
        }

        public static string SGConnectVersion
        {
            get { return "SGConnect (stand-in)"; }
        }
    }

    /// <summary> Codes of the Nova's Bluetooth LE connection test, as found in a connection's exit code. </summary>
    public class NovaTroubleShooter
    {
        public enum exitcode
        {
            quitTest_BleConnectedOther = 101
        }
    }

    /// <summary> Codes of a Bluetooth LE connection attempt, as found in a connection's connection code. </summary>
    public class CT_BTLE
    {
        public const int givenUpTimeOut = 201;
    }
}

namespace SGCore.Util
{
    /// <summary> The state of one connection (port) of the system. </summary>
    public class ConnectionStatus
    {
        public string Address;
        public SGDevice.ConnectionType ConnectionType;
        public bool IsConnected;
        public int LastTestState;
        public int LastConnectionCode;
        public int LastExitCode;
        public SGDevice.Device_Types DeviceType;

        public override string ToString()
        {
            return Address + " [" + ConnectionType + "] " + (IsConnected ? "Connected" : "Disconnected") + ", " + DeviceType
                + ", stage " + (SGDevice.Test_Stage)LastTestState + ", C: " + LastConnectionCode + ", E: " + LastExitCode;
        }
    }

    public class SimpleMovingAvg
    {
        private readonly Queue<double> values = new Queue<double>();
        private readonly int size;

        public SimpleMovingAvg(int size)
        {
            this.size = size;
        }

        public void Update(double value)
        {
            values.Enqueue(value);
            if (values.Count > size)
            {
                values.Dequeue();
            }
        }

        public double GetCurrentValue()
        {
            double sum = 0;
            foreach (double v in values)
            {
                sum += v;
            }
            return values.Count > 0 ? sum / values.Count : 0;
        }
    }

    public static class StrStuff
    {
        /// <summary> The integer in text, or 0 when it holds none. </summary>
        public static int ToInt(string text)
        {
            return int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : 0;
        }

        /// <summary> An angle in radians written in degrees. </summary>
        public static string DegString(float radians)
        {
            return Math.Round(radians * 180.0 / Math.PI, 1).ToString(CultureInfo.InvariantCulture) + "°";
        }
    }
}

namespace SGCore.Diagnostics
{
    public static class Debugger
    {
        internal static bool collecting;

        public static void SetConnectionLibCollection(bool collect)
        {
            collecting = collect;
        }

        /// <summary> The connection library's messages since the last call; false when there are none. </summary>
        public static bool GetConnectionLibMessages(out string messages)
        {
            SimulatedSystem.Refresh();
            messages = SimulatedSystem.TakeMessages();
            return messages.Length > 0;
        }
    }
}
