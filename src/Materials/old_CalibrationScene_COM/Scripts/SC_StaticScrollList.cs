using UnityEngine;
using UnityEngine.UI;

public class SC_StaticScrollList : MonoBehaviour
{
    public Scrollbar scrollBar;
    public RectTransform viewPort;

    /// <summary>
    /// Frames checked since the last (re)start; bounded by maxFrames.
    /// </summary>
    protected int checks;
    protected int maxFrames = 5;

    /// <summary>
    /// Starts checking this script again.
    /// </summary>
    public void StartCheckingAgain()
    {
        this.enabled = true;
        checks = 0;
    }

    /// <summary>
    /// Checks if the scrollbar is active, if not, tells the text not to move due to this.
    /// </summary>
    /// <returns></returns>
    public bool CheckScrollBar()
    {
        if (!scrollBar.gameObject.activeSelf)
        {
            // With the scrollbar hidden, the viewport's left edge is set to 0.
            SC_Util.Rect_SetLeft(viewPort, 0f);
            return true;
        }
        else
        {
            return false;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        //checking needs to be done multiple frames, unity UI is delayed by a tick
        bool result = CheckScrollBar();
        checks++;

        // Disables itself once the scrollbar is found hidden or after maxFrames (5) frames;
        // StartCheckingAgain re-enables it.
        if (result || checks >= maxFrames)
        {
            checks = 0;
            this.enabled = false;
        }
    }
}
