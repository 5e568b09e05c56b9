using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Displays varying texts 'popped out' of the default scroll pannel
/// </summary>
public class SC_TextPopup : MonoBehaviour
{
    public Text itemText;

    protected RectTransform rect;

    //The text
    public virtual string Text
    {
        get
        {
            // Without itemText assigned, reads return an empty string and writes are ignored.
            return itemText != null ? itemText.text : string.Empty;
        }
        set
        {
            if (itemText != null)
            {
                itemText.text = value;
            }
        }
    }

    //How big we are
    public RectTransform Rect
    {
        get
        {
            if (rect == null)
            {
                // Looked up once and cached; if there is no RectTransform it stays null and is
                // looked up again on each access.
                rect = GetComponent<RectTransform>();
            }
            return rect;
        }
    }

    //Whether we are showing
    public bool Showing
    {
        // activeSelf only: this can be true while a parent is inactive.
        get { return this.gameObject.activeSelf; }
        set { this.gameObject.SetActive(value); }
    }
}
