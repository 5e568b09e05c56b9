using UnityEngine;
using UnityEngine.UI;
using SGCore;
using SGCore.Util;

public class SC_T_ConnectionStates : MonoBehaviour
{
    private float timer = 0;
    public float updateTick = 0.2f;

    public Text uiText;

    /// <summary>
    /// A string containing the Connection State
    /// </summary>
    public string UIText
    {
        get { return uiText != null ? uiText.text : string.Empty; }
        set { if (uiText != null) { uiText.text = value; } }
    }

    /// <summary>
    /// Updates the UI based on current connection states.
    /// </summary>
    public void UpdateUI()
    {
        ConnectionStatus[] statusses = DeviceList.GetConnectionStates();
        // Shown when no connection states are returned.
        string text = "No active connections";
        if (statusses.Length > 0)
        {
            text = string.Empty;
            for (int c = 0; c < statusses.Length; c++)
            {
                text += statusses[c].ToString();
                // Newline only between entries, none after the last.
                if (c < statusses.Length - 1)
                {
                    text += "\r\n";
                }
            }
        }
        this.UIText = text;
    }


    // Use this for initialization
    void Start()
    {
        // The flag is static and shared: it is set while this object lives and cleared in
        // OnDestroy, so destroying any instance clears it for all.
        SG.Util.SG_Connections.andr_checkConnectionStates = true;
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= updateTick)
        {
            // Reset to 0 rather than reduced by updateTick, so the overshoot is dropped and
            // updates run slightly less often than every 0.2 s.
            timer = 0;
            UpdateUI();
        }
    }

    void OnDestroy()
    {
        SG.Util.SG_Connections.andr_checkConnectionStates = false;
    }
}
