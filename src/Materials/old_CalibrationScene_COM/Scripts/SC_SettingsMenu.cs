using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SGCore.SG;

public class SC_SettingsMenu : SC_MovePanel  //[SG] SettingsMenu
{
    [Header("Setting Menu")]
    public Button closeSettingsBtn;

    public SC_UIToggle toggle_NovaAutoCal;

    /// <summary>
    /// Slowly closes this panel.
    /// </summary>
    /// <param name="opened"></param>
    /// <param name="snap"></param>
    public override void SetState(bool opened, bool snap = false)
    {
        if (opened) //We wish to open the panel:
        {
            // The object must be active before the open transition starts; when closing, it stays
            // active until FullyClosed.
            this.gameObject.SetActive(true); //activate it ...
        }

        //Then decide what to do;
        base.SetState(opened, snap);
    }

    /// <summary>
    /// Sets this object inactive when fully closed.
    /// </summary>
    protected override void FullyClosed()
    {
        base.FullyClosed();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets up the Settings Menu
    /// </summary>
    protected override void SetupPanel()
    {
        base.SetupPanel();
        // Snaps so the stored setting shows without animation; SetValue raises no Clicked event,
        // so loading does not write the setting back.
        toggle_NovaAutoCal.SetValue(SC_IniVars.AutoCalibrate_Nova, true);
        // Each call to SetupPanel adds another subscription.
        toggle_NovaAutoCal.Clicked += Toggle_NovaAutoCal_Clicked;
    }

    private void Toggle_NovaAutoCal_Clicked(object source, SC_ClickableArea.SC_ClickEvent args)
    {
        // The toggle flips before raising Clicked, so Value already holds the new state.
        SC_IniVars.AutoCalibrate_Nova = toggle_NovaAutoCal.Value;
    }

}
