/*
 * Every updateInterval seconds (1 by default), placeHolderText is replaced with the current port
 * info, with a blank line between entries. The text becomes empty when the port query fails.
 */
using UnityEngine;
using SGCore;
using UnityEngine.UI;

public class SG_PortScan : MonoBehaviour
{
    public Text placeHolderText;
    private float updateTimer;
    public float updateInterval = 1.0f;

    void UpdateUI()
    {
        string txtOut = string.Empty;
        string[] portInfo;
        if (ISGConnect.GetPortInfo(true, out portInfo))
        {
            for (int i = 0; i < portInfo.Length; i++)
            {
                txtOut += portInfo[i] + "\r\n\r\n";
            }
        }
        placeHolderText.text = txtOut;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The timer adds the frame time and resets to 0 after each refresh. An updateInterval of
        // zero or less never passes this check, so the text never refreshes.
        if (updateTimer < updateInterval)
        {
            updateTimer += Time.deltaTime;
            if (updateTimer >= updateInterval)
            {
                UpdateUI();
                updateTimer = 0;
            }
        }
    }
}
