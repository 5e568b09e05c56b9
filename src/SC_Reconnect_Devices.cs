/*
 * Offers a rescan button for idle device connections and briefly shows an idle notice. Update
 * polls DeviceList every checkTime seconds and shows the button only when connections exist and at
 * least one is idle. Pressing it releases idle connections, disables the button and shows a wait
 * popup. After popupLifeTime seconds the lock is lifted and the state is polled again. The static
 * showIdle flag is shared by all instances, so the idle popup shows once per idle period and
 * re-arms only when no connection is idle.
 */
using System.Collections;
using System.Collections.Generic;
using SG.Util;
using SGCore;
using SGCore.Util;
using UnityEngine;
using UnityEngine.UI;

public class SC_Reconnect_Devices : MonoBehaviour
{
    public static float checkTime = 1f;
    public static float idlePopupLifeTime = 2.5f;
    public static float idleCheckTime = 0.2f;
    public static float popupLifeTime = 2.5f;
    /// <summary>
    /// Static, so one instance showing the idle popup suppresses it for every other instance until
    /// the idle period ends.
    /// </summary>
    protected static bool showIdle = true;
    public Button scanBtn;
    public GameObject scanPopup;
    public GameObject idlePopup;
    protected bool activationLocked;
    protected float timer_check;
    protected static float timer_idleCheck;
    protected Text btnText;
    public Color disabledTxtColor = Color.gray;
    /// <summary>
    /// Captured from the button text in Start, so ButtonInteractable can restore it after greying
    /// the text out.
    /// </summary>
    protected Color originalColor = Color.white;

    public bool RescanPopupState
    {
        get
        {
            return this.scanPopup != null ? this.scanPopup.activeSelf : false;
        }

        set
        {
            if (this.scanPopup != null)
                this.scanPopup.SetActive(value);
        }
    }

    public bool IdlePopupState
    {
        get
        {
            return this.idlePopup != null ? this.idlePopup.activeSelf : false;
        }

        set
        {
            if (this.idlePopup != null)
                this.idlePopup.SetActive(value);
        }
    }

    public bool ButtonInteractable
    {
        get
        {
            return this.scanBtn != null ? this.scanBtn.interactable : false;
        }

        set
        {
            if (this.scanBtn != null)
            {
                this.scanBtn.interactable = value;
                // The text colour follows interactability: disabledTxtColor while disabled,
                // originalColor otherwise.
                this.CurrentTextColor = value ? this.originalColor : this.disabledTxtColor;
            }
        }
    }

    public bool ButtonVisible
    {
        get
        {
            return this.scanBtn != null ? this.scanBtn.gameObject.activeSelf : false;
        }

        set
        {
            if (this.scanBtn != null)
                this.scanBtn.gameObject.SetActive(value);
        }
    }

    public Color CurrentTextColor
    {
        get
        {
            return this.btnText != null ? this.btnText.color : Color.white;
        }

        set
        {
            if (this.btnText != null)
                this.btnText.color = value;
        }
    }

    public static bool AnyIdleConnections(ConnectionStatus[] states)
    {
        for (int i = 0; i < states.Length; i++)
        {
            if (states[i].LastTestState == (int)SGDevice.Test_Stage.Idle_State)
                return true; // easiest way to check.
        }
        return false;
    }

    public void CheckButtonState(int connectionAmount, bool anyIdle)
    {
        // The button is visible only with at least one connection and one idle state, and
        // interactable unless a rescan is still pending.
        bool btnAct = connectionAmount > 0 && anyIdle;
        this.ButtonVisible = btnAct; // show rescan button if visible and valid.
        this.ButtonInteractable = !this.activationLocked;

        // Resetting here makes the next checkTime interval count from this check.
        this.timer_check = 0; // restart timer.
    }

    public void CheckIdlePopup(int noConnections, bool anyIdle)
    {
        if (showIdle && anyIdle)
        {
            // Cleared before starting the coroutine, so later polls in the same idle period do not
            // start another popup.
            showIdle = false;
            this.StartCoroutine(ShowIdlePopup());
            timer_idleCheck = 0;
        }
        else
            if (!showIdle && !anyIdle)
            showIdle = true;
    }

    public void RescanDevices()
    {
        if (this.activationLocked)
            return;
        // Releases idle connections. The lock set below blocks further presses until Update lifts
        // it after popupLifeTime seconds.
        SGConnect.ReleaseIdleConnections();
        // 1) Disable scanning let BTLE Service do it's thing

        this.ButtonInteractable = false;
        this.IdlePopupState = false;

        // 2) Enable 'Pleaes Wait' popup
        this.RescanPopupState = true;
        this.activationLocked = true;

        // Restarts the timer so the popupLifeTime wait counts from the press.
        this.timer_check = 0;
    }

    private IEnumerator ShowIdlePopup()
    {
        this.IdlePopupState = true;
        yield return new WaitForSeconds(idlePopupLifeTime);
        this.IdlePopupState = false;
    }

    void Start()
    {
        this.ButtonVisible = false;

        timer_idleCheck = idleCheckTime;
        timer_check = checkTime;
        if (this.btnText == null && this.scanBtn != null)
            this.btnText = this.scanBtn.GetComponentInChildren<Text>();

        this.originalColor = this.CurrentTextColor;
    }


    public void Update()
    {
        timer_check += Time.deltaTime;
        // While locked, only the lock timeout is checked; regular checkTime polling resumes after
        // the unlock.
        if (this.activationLocked)
        {
            if (timer_check >= popupLifeTime)
            {
                ConnectionStatus[] states = DeviceList.GetConnectionStates();
                bool anyIdle = AnyIdleConnections(states);
                this.RescanPopupState = false;
                this.activationLocked = false;
                this.CheckButtonState(states.Length, anyIdle);
            }
        }
        else
            if (timer_check >= checkTime)
        {
            ConnectionStatus[] states = DeviceList.GetConnectionStates();
            bool anyIdle = AnyIdleConnections(states);
            this.CheckButtonState(states.Length, anyIdle);
            if (showIdle)
                this.CheckIdlePopup(states.Length, anyIdle);
        }

        // Once the idle popup has been used, this faster idleCheckTime poll watches for the idle
        // period to end so that showIdle can re-arm.
        if (!showIdle)
        {
            timer_idleCheck += Time.deltaTime;
            if (timer_idleCheck >= idleCheckTime)
            {
                ConnectionStatus[] states = DeviceList.GetConnectionStates();
                bool anyIdle = AnyIdleConnections(states);
                this.CheckIdlePopup(states.Length, anyIdle);
            }
        }
    }

    void OnEnable()
    {
        this.RescanPopupState = false;
        this.IdlePopupState = false;

        if (this.scanBtn != null)
            this.scanBtn.onClick.AddListener(this.RescanDevices);
        // Starting at checkTime makes the first Update after enabling poll at once.
        this.timer_check = checkTime;
    }

    void OnDisable()
    {
        this.RescanPopupState = false;
        this.IdlePopupState = false;

        if (this.scanBtn != null)
            this.scanBtn.onClick.RemoveListener(this.RescanDevices);
    }
} 
