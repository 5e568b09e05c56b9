using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Visits an online website from within the game engine.
/// </summary>
public class SC_WebsiteBtn : MonoBehaviour
{
    public Button button;
    public string website = string.Empty;

    /// <summary>
    /// Opens a webpage in the default browser
    /// </summary>
    public void OpenWebPage()
    {
        Application.OpenURL(website);
    }

    /// <summary>
    /// Registers button events on the component
    /// </summary>
    void OnEnable()
    {
        // Paired with the removal in OnDisable, so repeated enable/disable cycles never stack
        // listeners and one click opens the page once.
        button.onClick.AddListener(OpenWebPage);
    }

    /// <summary>
    /// Unregisters button event when turned off
    /// </summary>
    void OnDisable()
    {
        button.onClick.RemoveListener(OpenWebPage);
    }
}
