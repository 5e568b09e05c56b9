using UnityEngine;
using UnityEngine.UI;


/*      SC_Button_Calibration
 * 
 * Sets the calibration-button (and text) active / inactive based on the connections detected by SGCore Hardware.
 * 
 */
public class SC_HG_Calibration : MonoBehaviour
{
    /// <summary>
    /// Count of connected Novas at the last check, shared by all instances. A rise in this count is
    /// what triggers auto-calibration.
    /// </summary>
    protected static int lastNovaAmount = 0;

    public SC_MainLogic mainLogic;

    public Button calibrationButton;

    /// <summary> Gets/Sets the active state of the calibration button. Set to false if a Nova is calibrating. 
    /// (therefore calling UpdateBtnLogic() can overwrite this value) </summary>
    public bool ButtonState
    {
        // calibrationButton must be assigned. Unlike SC_Util.SetButton, there is no null check
        // here.
        get { return calibrationButton.gameObject.activeSelf; }
        set { calibrationButton.gameObject.SetActive(value); }
    }

    public void ManualCalibration() {
        GoToCalibration(true);
    }

    /// <summary> Go to the Nova calibration scene. set Manual to false to honor AutoCal setting. </summary>
    /// <param name="manual"></param>
    public void GoToCalibration(bool manual) {

        // Manual requests always go ahead. Automatic ones go ahead only when AutoCalibrate_Nova is
        // set.
        if (manual || SC_IniVars.AutoCalibrate_Nova)
        { //deactivates buttons -> don't go to cal scene if it does nothing

            // Passing true refreshes the button without starting another auto-calibration, which
            // would call back into this method.
            UpdateCalLogic(true);

            // A glove that disconnected since the click leaves the button hidden, and the scene
            // does not change.
            if (ButtonState) //if still connected
            {
                //Loads the Haptic Glove Calibration Scene.
                SC_SceneControl.GoToScene(SC_SceneControl.SCScene.HG_Calibration);
            }
            else
            {
                Debug.Log("Just disconnected as we pushed the button...");
            }
        }
    }

    /// <summary>  Set lastHGLoadout equal to the current amount of HG in range, so it can update its state appropriately. </summary>
    public static void UpdateNovaCount()
    {
        // Only the Nova count is kept; the connected count is discarded.
        SC_HG_Calibration.CountHapticGloves(out int nothing, out lastNovaAmount);
    }


    #region UpdatingLogic

    //Update the UI 
    public void UpdateCalLogic() {
        UpdateCalLogic(false);
    }

    /// <summary>
    /// Identifies how many gloves there are, and how many of them are in need of calibration.    
    /// </summary>
    /// <param name="connectedGloves"></param>
    /// <param name="glovesInNeedOfCalibration"></param>
    public static void CountHapticGloves(out int connectedGloves, out int glovesInNeedOfCalibration)
    {

        // Every connected glove counts as connected, but only Novas count as needing calibration.
        connectedGloves = 0;
        glovesInNeedOfCalibration = 0;
        SGCore.HapticGlove[] gloves = SGCore.HapticGlove.GetHapticGloves(true);

        for (int i = 0; i < gloves.Length; i++) {
            if (gloves[i].IsConnected()) {
                connectedGloves++;
                if (gloves[i].GetDeviceType() == SGCore.DeviceType.NOVA)
                { //Nova needs to be calibrated
                    glovesInNeedOfCalibration++;
                }
            }
        }
    }

    /// <summary> Figures out what needs to be done in this situation. Update button and text visibility. </summary>
    public void UpdateCalLogic(bool buttonClick) {

        CountHapticGloves(out int connectedAmount, out int needingCal);
        
        ButtonState = connectedAmount > 0;

        // lastNovaAmount is updated on every path, but only a rise outside a button click starts
        // calibration. Going from 1 to 2 Novas calls GoToCalibration(false); going from 2 to 1
        // just stores 1.
        if (!buttonClick)
        {
            if (needingCal > lastNovaAmount)
            {   //attempt an auto-call if options are set, there's 1 more HG to calibrate (but don't if we just pushed the button)
                lastNovaAmount = needingCal;
                GoToCalibration(false);
            }
            else {
                lastNovaAmount = needingCal;
            }
        }
        else
        {
            lastNovaAmount = needingCal;
        }
    }
    #endregion

    private void OnEnable()
    {
        // mainLogic and calibrationButton must be assigned before the object is enabled.
        mainLogic.DeviceStatusChanged.AddListener(UpdateCalLogic);
        calibrationButton.onClick.AddListener(ManualCalibration);
    }
    void OnDisable()
    {
        mainLogic.DeviceStatusChanged.RemoveListener(UpdateCalLogic);
        calibrationButton.onClick.RemoveListener(ManualCalibration);
    }

    // Use this for setting initial situation
    void Start()
    {
        // Seeding the count first means gloves already connected at start don't trigger
        // auto-calibration in the call below.
        UpdateNovaCount(); //start keeping track of the Gloves that may need calibration
        UpdateCalLogic();
    }
}
