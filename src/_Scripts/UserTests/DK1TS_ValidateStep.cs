using UnityEngine;

using SGCore;
using SGCore.SG;
using SGCore.Haptics;

/// <summary>
/// Base for each troubleshooting page. Setup runs once; StartTest and CleanupTest run on every
/// visit to the page.
/// </summary>
public class DK1TS_ValidateStep : MonoBehaviour
{
    protected ZenroZa testGlove;
    protected SG.SG_TrackedHand testHand;

    public DK1_TroubleShoot troubleShooter;

    [Header("Module Properties")]
    public GameObject[] qcObjects = new GameObject[] { };
    /// <summary>
    /// True until the first Setup call. It makes SetupTest run once, whether Start or the owner
    /// calls Setup first.
    /// </summary>
    protected bool setup = true;

    #region CUSTOM FUNCTIONS

    public virtual bool BackgoundEnabled()
    {
        return true;
    }

    public virtual string GetSubTitleText()
    {
        return string.Empty;
    }

    /// <summary> Sets whether or not the QC-Visible objects are show. </summary>
    public void SetAssets(bool enabled)
    {
        SetAssets(this.qcObjects, enabled);
    }
    /// <summary> Sets the active state of a set of game objects  </summary>
    public static void SetAssets(GameObject[] objs, bool enabled)
    {
        // Every entry must be non-null.
        for (int i = 0; i < objs.Length; i++)
        {
            objs[i].gameObject.SetActive(enabled);
        }
    }


    public void Setup()
    {
        if (setup)
        {
            setup = false;
            SetupTest();
        }
    }

    /// <summary> To be called once. Initializes the Quality-Check Options with their submethods assigned. Order is important! </summary>
    protected virtual void SetupTest()
    {
       
    }

    /// <summary> Turns all visible qc-objects off until this display mode is set again. </summary>
    public virtual void CleanupTest()
    {
        this.SetAssets(false);
    }

    public virtual void StartTest(ZenroZa zenroZa, SG.SG_TrackedHand trackedHand)
    {
        // Stored before subclasses continue in their overrides, which call this first.
        this.testGlove = zenroZa;
        this.testHand = trackedHand;
        this.SetAssets(true);
    }


    #endregion

    #region Unity default overrides
    protected virtual void OnEnable()
    {

    }

    protected virtual void OnDisable()
    {
        // Disabling a page stops any haptics it started, so leaving a step ends its feedback.
        if (testGlove != null)
        {
            testGlove.StopHaptics();
        }
    }

    protected virtual void Start()
    {
        Setup();
    }
    #endregion

}
