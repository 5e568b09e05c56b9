// Stand-in for the gloves themselves: reads the simulated glove system file named by SGCORE_SYSTEM, again
// whenever it changes. One line per connection (whitespace-separated, '#' starts a comment):
//   address type connected stage connectionCode exitCode [device]
// where device is: type id hardware firmware(main.sub) hand battery(0-1 or -) charging packetsIn packetsOut
//   five finger angles x,y,z (radians) five fingertips x,y,z (mm) imu x,y,z,w
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using SGCore.Kinematics;
using SGCore.Util;

namespace SGCore
{
    internal static class SimulatedSystem
    {
        internal static readonly List<ConnectionStatus> Connections = new List<ConnectionStatus>();
        internal static readonly List<SGDevice> Devices = new List<SGDevice>();
        private static string messages = string.Empty;
        private static string lastPath;
        private static DateTime lastWrite;
        private static long lastLength = -1;

        internal static string TakeMessages()
        {
            string taken = messages;
            messages = string.Empty;
            return taken;
        }

        /// <summary> Reads the file again if it (or the variable naming it) changed. </summary>
        internal static void Refresh()
        {
            string path = Environment.GetEnvironmentVariable("SGCORE_SYSTEM");
            FileInfo info = string.IsNullOrEmpty(path) ? null : new FileInfo(path);
            bool exists = info != null && info.Exists;
            DateTime write = exists ? info.LastWriteTimeUtc : DateTime.MinValue;
            long length = exists ? info.Length : -1;
            if (path == lastPath && write == lastWrite && length == lastLength)
            {
                return;
            }
            lastPath = path;
            lastWrite = write;
            lastLength = length;
            Read(exists ? File.ReadAllLines(path) : new string[0]);
        }

        private static void Read(string[] lines)
        {
            Connections.Clear();
            List<SGDevice> seen = new List<SGDevice>();
            for (int i = 0; i < lines.Length; i++)
            {
                string[] f = lines[i].Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0)
                {
                    continue;
                }
                try
                {
                    ConnectionStatus status = new ConnectionStatus()
                    {
                        Address = f[0],
                        ConnectionType = Enum.Parse<SGDevice.ConnectionType>(f[1], true),
                        IsConnected = Bool(f[2]),
                        LastTestState = (int)Enum.Parse<SGDevice.Test_Stage>(f[3], true),
                        LastConnectionCode = int.Parse(f[4], CultureInfo.InvariantCulture),
                        LastExitCode = int.Parse(f[5], CultureInfo.InvariantCulture),
                    };
                    if (f.Length > 6)
                    {
                        SGDevice device = ReadDevice(f, status);
                        status.DeviceType = SGDevice.Device_Types.Beta_Unknown + (int)device.type;
                        seen.Add(device);
                    }
                    Connections.Add(status);
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException)
                {
                    Console.Error.WriteLine("SGCORE_SYSTEM line " + (i + 1) + " skipped: " + e.Message);
                }
            }
            foreach (SGDevice device in Devices)
            {
                if (!seen.Contains(device))
                {
                    SetConnected(device, false);
                }
            }
        }

        private static SGDevice ReadDevice(string[] f, ConnectionStatus status)
        {
            DeviceType type = Enum.Parse<DeviceType>(f[6], true);
            string[] firmware = f[9].Split('.');
            Vect3D[] angles = new Vect3D[5];
            Vect3D[] tips = new Vect3D[5];
            for (int i = 0; i < 5; i++)
            {
                angles[i] = Vect(f[15 + i]);
                tips[i] = Vect(f[20 + i]);
            }
            float[] q = Floats(f[25], 4);
            float battery = f[11] == "-" ? -1 : float.Parse(f[11], CultureInfo.InvariantCulture);
            bool charging = Bool(f[12]);
            int packetsIn = int.Parse(f[13], CultureInfo.InvariantCulture);
            int packetsOut = int.Parse(f[14], CultureInfo.InvariantCulture);
            int main = int.Parse(firmware[0], CultureInfo.InvariantCulture);
            int sub = firmware.Length > 1 ? int.Parse(firmware[1], CultureInfo.InvariantCulture) : 0;

            SGDevice device = Devices.Find(d => d.id == f[7] && d.type == type);
            if (device == null)
            {
                device = type == DeviceType.ZENROZA ? new SG.ZenroZa() : type == DeviceType.NOVA ? new Nova.NovaGlove() : new SGDevice();
                device.index = Devices.Count;
                device.id = f[7];
                device.type = type;
                Devices.Add(device);
            }

            device.hardware = f[8];
            device.firmware = main;
            device.subFirmware = sub;
            device.right = f[10].Equals("right", StringComparison.OrdinalIgnoreCase);
            device.battery = battery;
            device.charging = charging;
            device.packetsIn = packetsIn;
            device.packetsOut = packetsOut;
            device.angles = angles;
            device.tips = tips;
            device.imu = new Quat(q[0], q[1], q[2], q[3]);
            device.address = status.Address;
            device.connection = status.ConnectionType;
            SetConnected(device, status.IsConnected);
            return device;
        }

        /// <summary> A change of connection is a message of the connection library. </summary>
        private static void SetConnected(SGDevice device, bool connected)
        {
            if (device.connected != connected)
            {
                device.connected = connected;
                messages += device.address + ": " + (connected ? "connected to " : "lost connection with ") + device.id + "\r\n";
            }
        }

        private static bool Bool(string text)
        {
            switch (text.ToLowerInvariant())
            {
                case "1": case "yes": case "true": return true;
                case "0": case "no": case "false": return false;
                default: throw new FormatException("'" + text + "' is not yes or no");
            }
        }

        private static float[] Floats(string text, int count)
        {
            string[] parts = text.Split(',');
            if (parts.Length != count)
            {
                throw new FormatException("'" + text + "' does not hold " + count + " numbers");
            }
            return Array.ConvertAll(parts, p => float.Parse(p, CultureInfo.InvariantCulture));
        }

        private static Vect3D Vect(string text)
        {
            float[] v = Floats(text, 3);
            return new Vect3D(v[0], v[1], v[2]);
        }
    }
}
