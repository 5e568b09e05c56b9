using System.Collections.Generic;
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Managed wrapper around the native SGConnect library; the extern calls throw DllNotFoundException
/// when that library cannot be loaded.
/// </summary>
public static class ISGConnect
{
    #region DLL Importers

    /// <summary>
    ///  Initializes the Connection DLL. MUST BE called before use.
    /// </summary>
    /// <returns>
    /// 0 if succesful
    /// 1 if a port is already open (this is freaky)
    /// -1 if the open failed (something went horribly wrong)
    /// -101 if your C++ project didn't include Commscripts
    /// </returns>
    [DllImport("SGConnect")]
    public static extern int Init();

    /// <summary>
    /// Closes the connection.
    /// </summary>
    /// <returns></returns>
    [DllImport("SGConnect")]
    public static extern int Dispose();

    /// <summary>
    /// Returns all ports that are likely to connect to an actual ZenroZa (based on manufacturer)
    /// If there's not enough memory allocated by the StringBuilder, you will get a SystemAccessViolationException (handled in [PortControl] )
    /// </summary>
    /// <param name="withBT">Whether to search bluetooth devices (ELS_ does nothing)</param>
    /// <param name="output">The outputstring where you want the results</param>
    /// <returns></returns>
    [DllImport("SGConnect", EntryPoint = "GetPortInfo")]
    static extern int I_GetPortInfo(bool withBT, StringBuilder output);

    #endregion


    /// <summary>
    /// The 'default' ports one may want to use. Most DAQs (and thus COM devices) use the serial port. Bluetooth has been buggy so far, so don't use it.
    /// </summary>
    /// <param name="withBT"></param>
    /// <param name="ports"></param>
    /// <returns></returns>
    public static bool GetPortInfo(bool withBT, out string[] ports)
    {
        try
        {
            //StringBuilder size at 4096 is way too much, but all allocation errors are caught here. Simply makes sure C# does not mess up the pointers.
            StringBuilder inputBuilder = new StringBuilder(4096);
            // The native side writes into the builder's buffer, so its capacity has to be set
            // before the call.
            int rval = I_GetPortInfo(withBT, inputBuilder);
            // Only a return value of 1 is taken as success here; any other value falls through to
            // an empty array and false.
            if (rval == 1)
            {
                String input = inputBuilder.ToString(); //another way of converting it to a string, I suppose.. 
                // A trailing NUL character is stripped before splitting so it does not end up in
                // the last entry.
                if (input.Length > 0 && input[input.Length - 1] == 0)
                { //we need the pArray to NOT contain the trailing 0, it gets messy over on SGConnect's end.
                    input = input.Substring(0, input.Length - 1);
                }

                // Entries are '@'-separated: "COM3@@COM4@X" splits to "COM3", "", "COM4", "X";
                // empty parts are dropped and only parts containing "COM" (case-sensitive) are
                // kept, giving COM3 and COM4.
                string[] splits = input.Split('@');

                List<String> finalPorts = new List<string>();
                for (int i = 0; i < splits.Length; i++)
                {
                    if (splits[i].Length > 0)
                    {
                        if (splits[i].Contains("COM"))
                        {
                            finalPorts.Add(splits[i]);
                        }
                    }
                }
                ports = finalPorts.ToArray();
                return true;
            }

        }
        catch (DllNotFoundException dlle)
        {
            Debug.LogError("DLL Not Found!");
            SC_Logging.Log("ERROR when reading ports: DLL not found!");
            SC_Logging.Log(dlle.Message);
            SC_Logging.Log(dlle.StackTrace);
        }
        catch( Exception e)
        {
            Debug.Log("Strange error in C++ interface:");
            Debug.Log(e.Message);
            SC_Logging.Log("ERROR Unhandled error when reading ports" + "\r\n" + e.Message + "\r\n" + e.StackTrace);
        }
        // Every failure path ends here, so callers always get a non-null, possibly empty array.
        ports = new string[0];
        return false;
    }
}
