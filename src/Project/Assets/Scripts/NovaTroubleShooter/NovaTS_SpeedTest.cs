/*
 * Connection-speed step of the glove troubleshooter. While active, it re-checks the tested glove
 * every updateTime seconds, records its received packet rate, and inspects the device connection
 * states to explain whether other Bluetooth connections could slow it down. StartTest stores the
 * fixed explanation in baseInstr. Each CheckConnections call then appends the glove's address, its
 * packet rates and a verdict chosen from the connection states. Nothing is written while the glove
 * is disconnected, so the last text stays on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SG;
using SGCore;
using SGCore.Util;
using System;

/// <summary>
/// Attempts to provide information about slow connections caused by interfering Bluetooth connections
/// </summary>
public class NovaTS_SpeedTest : NovaTS_ValidateStep
{
    public Text instrText;
    public Text variablesText;


    /// <summary>
    /// Seconds between checks; 0.2 gives roughly five CheckConnections calls per second.
    /// </summary>
    public float updateTime = 0.2f;
    protected float timer_update;

    /// <summary>
    /// Text set through the InstructionText property
    /// </summary>
    protected string baseInstr = string.Empty;

    /// <summary>
    /// Receives one PacketsPerSecondReceived sample on each check made while the glove is
    /// connected; AveragePPS reads it back.
    /// </summary>
    protected SimpleMovingAvg ppsTracker = new SimpleMovingAvg(10);

    public string InstructionText
    {
        get { return this.instrText != null ? this.instrText.text : string.Empty; }
        set { if (this.instrText != null) this.instrText.text = value; }
    }

    public string VariablesText
    {
        get { return this.variablesText != null ? this.variablesText.text : string.Empty; }
        set { if (this.variablesText != null) this.variablesText.text = value; }
    }

    public override string GetSubTitleText()
    {
        return "Connection Speed";
    }

    /// <summary>
    /// Counts both the BLE and the serial-port connection types as Bluetooth.
    /// </summary>
    public static bool IsBlueooth(SGDevice.ConnectionType type)
    {
        return type == SGDevice.ConnectionType.CT_BTLE || type == SGDevice.ConnectionType.CT_SerialPort;
    }

    public override void StartTest(SGCore.Nova.NovaGlove novaGlove, SG_TrackedHand trackedHand)
    {
        base.StartTest(novaGlove, trackedHand);

        // Tell the user about connections interfereing.
        baseInstr = "Your connection speed can be influenced by the Bluetooth Devices on your system. SenseCom tries to connect to paired Bluetooth devices until a succesful connection is made. Attempting to connect to a device takes up a lot of bandwidth, especially when it is turned off. ";

        // Runs once immediately, so the text is filled in before the first Update tick.
        CheckConnections();
        this.VariablesText = string.Empty;

    }

    /// <summary>
    /// Returns a tracked average of the sensor packets received per second.
    /// </summary>
    /// <returns></returns>
    public float AveragePPS()
    {
        return (float)ppsTracker.GetCurrentValue();
    }


    /// <summary>
    /// Checks the bluetooth connections.
    /// </summary>
    public void CheckConnections()
    {
        string more = string.Empty;
        if (testGlove.IsConnected())
        {
            ppsTracker.Update(testGlove.PacketsPerSecondReceived());

            ConnectionStatus[] states = DeviceList.GetConnectionStates();
            // A single state means the tested glove is the only known connection.
            if (states.Length == 1)
            {
                more = "Your device is the only one connected to this system. You should not experience any issues. If you are, please contact the ZenroZa support team.";
            }
            else if (states.Length > 0)
            {
                SGDevice.ConnectionType ct = testGlove.GetConnectionType();
                string testGloveAddress = testGlove.GetAddress();

                ConnectionStatus previous = null;
                List<ConnectionStatus> statesWithDisconnect = new List<ConnectionStatus>();
                List<ConnectionStatus> statesTooSoon = new List<ConnectionStatus>();

                // Only states that share the glove's connection type are classified. The first one
                // whose address matches the glove is taken to be the glove itself and skipped. Any
                // other that has not reached Comm_Tested counts as interfering if it gave up on a
                // timeout, or as recently lost if it quit because another BLE device connected.
                for (int i = 0; i < states.Length; i++)
                {
                    if(states[i].ConnectionType == ct)
                    {
                        if(previous == null && states[i].Address.Equals(testGloveAddress))
                        {
                            previous = states[i];
                        }
                        else 
                        if(states[i].LastTestState < (int)SGDevice.Test_Stage.Comm_Tested)
                        {
                            if(states[i].LastConnectionCode == (int)CT_BTLE.givenUpTimeOut)
                            {
                                statesTooSoon.Add(states[i]);
                            }
                            else if(states[i].LastExitCode == (int)NovaTroubleShooter.exitcode.quitTest_BleConnectedOther)
                            {
                                statesWithDisconnect.Add(states[i]);
                            }
                            // otherwise they are discarded.
                        }
                    }
                }


                // Verdicts are ranked: a timed-out device outranks a recent disconnect, which
                // outranks simply counting the others. For example, three states with nothing
                // flagged give 'There are 2 other active Bluetooth connections'.
                if (statesTooSoon.Count > 0)
                {
                    more = "There is one connection interfering with your Nova Glove. ";
                    more += "Please check your paired devices.\n\nIf there is another Nova paired to the system, but it's turned off, you should either turn it on or remove it from your paired devices to improve performance. If it is not a ZenroZa device, then it has the same device signature as a Nova. Please remove it from your paired devices.";
                }
                else if (statesWithDisconnect.Count > 0)
                {
                    more = "We recently lost connection to a Bluetooth device. Checking it for interference. This might take a few seconds...";
                }
                else if (states.Length > 1)
                {
                    if (states.Length > 2)
                        more = "There are " + (states.Length - 1) + " other active Bluetooth connections, but they should not interfere with your device. ";
                    else
                        more = "There is 1 other active Bluetooth connection, but it should not interfere with your device. ";

                    more += "If you are still experiencing issues, ensure that your Bluetooth hardware supports Bluetooth 4.0.";
                }
                else
                {
                    more = "There are currently no other Bluetooth connections that might interfere with your device. If you are still experiencing issues, ensure that your Bluetooth hardware supports Bluetooth 4.0.";
                }
            }

            // Rebuilt in full on every check so the packet rates stay current, with baseInstr
            // always placed first.
            this.InstructionText = baseInstr + "\n\n" +
                                   testGlove.GetDeviceID() + (testGlove.IsConnected() ? " connected to " + testGlove.GetAddress() : " disconnected...") +
                                   "\nReceiving " + testGlove.PacketsPerSecondReceived() + " sensor packets / s" +
                                   "\nSending " + testGlove.PacketsPerSecondSent() + " sensor packets / s" +
                                   "\n\n" + more;
        }

    }

    protected void Update()
    {
        // The timer is reset to 0 whenever it reaches updateTime, so this condition keeps holding
        // and the checks repeat for as long as the component updates.
        if (timer_update <= updateTime) // check this one first, happens quicker. 
        {
            timer_update += Time.deltaTime;
            if (timer_update >= updateTime)
            {
                timer_update = 0;
                CheckConnections();
            }
        }

    }



}
