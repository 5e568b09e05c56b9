using UnityEngine;

using SGCore.Nova;

/// <summary> One step of the Nova troubleshooter: the Nova twin of DK1TS_ValidateStep. </summary>
public class NovaTS_ValidateStep : MonoBehaviour
{
    protected NovaGlove testGlove;
    protected SG.SG_TrackedHand testHand;

    public Nova_TroubleShoot troubleShooter;

    [Header("Module Properties")]
    public GameObject[] qcObjects = new GameObject[] { };
    protected bool setup = true;

    public virtual string GetSubTitleText()
    {
        return string.Empty;
    }

    /// <summary> Sets whether or not the QC-Visible objects are show. </summary>
    public void SetAssets(bool enabled)
    {
        DK1TS_ValidateStep.SetAssets(this.qcObjects, enabled);
    }

    public void Setup()
    {
        if (setup)
        {
            setup = false;
            SetupTest();
        }
    }

    /// <summary> To be called once, before the first StartTest. </summary>
    protected virtual void SetupTest()
    {

    }

    /// <summary> Turns all visible qc-objects off until this step is started again. </summary>
    public virtual void CleanupTest()
    {
        this.SetAssets(false);
    }

    public virtual void StartTest(NovaGlove novaGlove, SG.SG_TrackedHand trackedHand)
    {
        this.testGlove = novaGlove;
        this.testHand = trackedHand;
        this.SetAssets(true);
    }

    protected virtual void OnEnable()
    {

    }

    protected virtual void OnDisable()
    {
        if (testGlove != null)
        {
            testGlove.StopHaptics();
        }
    }

    protected virtual void Start()
    {
        Setup();
    }
}
