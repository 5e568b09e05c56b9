/*
 * Drives the slide-out main menu and its settings panel. Start wires up the buttons and the
 * dismiss area, then snaps the menu closed. After that, the menu button toggles the menu, clicking
 * the dismiss area closes it, and the back key closes the settings panel first and the menu
 * second. Closing the menu snaps the settings panel shut, and the dismiss area is active only
 * while the menu is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class SC_MainMenu : MonoBehaviour
{
    public Button menuButton;
    public SC_MovePanel mainMenuExp;
    public SC_ClickableArea mmDismiss;

    public SC_SettingsMenu settingsPanel;
    public Button settingsButton;
    public GameObject settingsHL;

    public Button connectionsButton;
    public KeyCode backKey = KeyCode.Escape ;


    public void ConnectionButtonClicked()
    {
        SC_SceneControl.GoToScene(SC_SceneControl.SCScene.Troubleshoot_SenseCom);
    }

    private void MmDismiss_Clicked(object source, SC_ClickableArea.SC_ClickEvent args)
    {
        this.SetMainMenu(false, false);
    }

    /// <summary>
    /// The dismiss area is shown together with the menu, so clicking outside the menu can close it.
    /// </summary>
    public void SetMainMenu(bool expanded, bool snap)
    {
        mainMenuExp.SetState(expanded, snap);
        if(!expanded)
        { 
            this.SetSettingsPanel(false, true);
        }
        if(this.mmDismiss)
        {
            this.mmDismiss.gameObject.SetActive(expanded);
        }
    }

    public void SetSettingsPanel(bool open, bool snap)
    {
        if (settingsPanel != null)
        {
            settingsPanel.SetState(open, snap);
        }
        this.settingsHL.SetActive(open);
    }

    public void ToggleMainMenu()
    {
        this.SetMainMenu(!mainMenuExp.IsOpened, false);
        if (this.mmDismiss)
        {
            this.mmDismiss.gameObject.SetActive(mainMenuExp.IsOpened);
        }
    }

    public void ToggleSettings()
    {
        if (settingsPanel != null)
        {
            SetSettingsPanel(!settingsPanel.IsOpened, false);
        }
    }

    public void CloseSettings()
    {
        SetSettingsPanel(false, false);
    }

    /// <summary>
    /// Each back key press undoes one level: open settings close first and leave the menu open.
    /// </summary>
    protected void GoBackOneStep()
    {
        if (settingsPanel != null && settingsPanel.IsOpened)
        {
            SetSettingsPanel(false, false);
        }
        else if (mainMenuExp.IsOpened)
        {
            SetMainMenu(false, false);
        }
    }


    /// <summary>
    /// Acts as Start(), sets variables
    /// </summary>
    protected void SetupMM()
    {
        mainMenuExp.gameObject.SetActive(true); // forcefully open main menu
        menuButton.onClick.AddListener(ToggleMainMenu);
        // Setup records the panel's open and closed positions only once, so later SetState calls
        // reuse them.
        mainMenuExp.Setup();

        SetMainMenu(false, true);

        mmDismiss.Clicked += MmDismiss_Clicked;

        connectionsButton.onClick.AddListener(ConnectionButtonClicked);

        settingsHL.SetActive(false);
        // The settings buttons are wired only when a settings panel is assigned; without one, the
        // settings button does nothing.
        if (settingsPanel != null)
        {
            settingsButton.onClick.AddListener(ToggleSettings);
            settingsPanel.closeSettingsBtn.onClick.AddListener(CloseSettings);
        }
    }

    private void Start()
    {
        SetupMM();

        SetMainMenu(false, true);
    }

    void Update()
    {
        if (Input.GetKeyDown(backKey))
        {
            GoBackOneStep();
        }
    }
}
