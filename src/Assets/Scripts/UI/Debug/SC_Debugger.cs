/*
 * Each frame, once SC_ConnectionSetup.initCode is positive, moves pending connection-library
 * messages into SC_ConnectionSetup.internalMessages and can also echo them to the console.
 */
using UnityEngine;

using SGCore.Diagnostics;


public class SC_Debugger : MonoBehaviour
{
    public bool logToConsole = false;

    // Update is called once per frame
    void Update()
    {
        string messages;
        if (SC_ConnectionSetup.initCode > 0 && Debugger.GetConnectionLibMessages(out messages)) {
            if (logToConsole)
            {
                Debug.Log(messages);
            }
            SC_ConnectionSetup.internalMessages.Add(messages);
        }

    }
}
