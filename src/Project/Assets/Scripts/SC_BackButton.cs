/*
 * Returns to the main menu when the assigned back button is clicked. The click listener exists
 * only while the component is enabled and is skipped when no button is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class SC_BackButton : MonoBehaviour
{
    public Button backBtn;

    public void BackBtnClicked()
    {
        SC_SceneControl.ReturnToMainMenu();
    }

    private void OnEnable()
    {
        if(backBtn != null)
        {
            backBtn.onClick.AddListener(BackBtnClicked);
        }
    }

    private void OnDisable()
    {
        if(backBtn != null)
        {
            backBtn.onClick.RemoveListener(BackBtnClicked);
        }
    }

}
