using UnityEngine;
using UnityEngine.UI;


/// <summary>	Intended to copy Text into a space-world TextMesh or UI Text. </summary>
public class SC_CloneTxt : MonoBehaviour
{
    public enum CloneDirection
    {
        UI_to_World,
        World_to_UI,
    }

    public TextMesh worldText; // copy text 
    public Text UIText; // copy text 

    /// <summary>	The clone direction.   </summary>
    public CloneDirection direction = CloneDirection.World_to_UI; // from where to where?

    /// <summary>	True to copy active.   </summary>
    public bool copyActive = true; 

    /// <summary>	Gets or sets the content of the world text.  </summary>
    /// <value>	The content of the world text.   </value>
    public string WorldTextContent
    {
        get
        {
            // A missing source reads as an empty string, so copying from it clears the target.
            return (worldText != null) ? worldText.text : string.Empty;
        }
        set
        {
            if (worldText != null)
            {
                worldText.text = value;
            }
        }
    }

    /// <summary>	Gets or sets the content of the user interface text.  </summary>
    /// <value>	The content of the user interface text.   </value>
    public string UITextContent
    {
        get
        {
            return (UIText != null) ? UIText.text : string.Empty;
        }
        set
        {
            if (UIText != null)
            {
                UIText.text = value;
            }
        }
    }

    /// <summary>	Executes the 'clone text' action. </summary>
    public void CloneText()
    {
        // With copyActive false, both texts keep whatever they last held.
        if (copyActive)
        {
            if (direction == CloneDirection.UI_to_World)
            {
                WorldTextContent = UITextContent;
            }
            else
            {
                UITextContent = WorldTextContent;
            }
        }
    }

    /// <summary>	Start this object. </summary>
    private void Start()
    {
        CloneText();
    }

    /// <summary>	Executes the 'late update' action. </summary>
    private void LateUpdate()
    {
        // Copying every frame in LateUpdate lets text changed during Update appear in the target
        // within the same frame.
        CloneText();
    }
}
