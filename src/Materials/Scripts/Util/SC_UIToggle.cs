using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A button that you can toggle between On & Off. Default value is false.
/// If a patch is added later, and the settings variable is saved somewhere else, it can retrieve it by toggling 'SetValue' once
/// </summary>
public class SC_UIToggle : SC_ClickableArea
{
    public Slider slider;

    /// <summary> The moment this boolean is registered to be true. Is either true or false.</summary>
    protected bool valueTrue = false;
    /// <summary>
    /// True while the slider is travelling toward the current value; UpdateSlider clears it once
    /// the slider reaches 0 or 1.
    /// </summary>
    protected bool moving;

    /// <summary>
    /// How long it takes to transition to the new value, in seconds.
    /// </summary>
    public float toggleTime = 0.1f;
    /// <summary>
    /// Slider units per second, set to 1 / toggleTime in Start and OnValidate; toggleTime 0.1 gives
    /// 10, so a full sweep takes 0.1 s.
    /// </summary>
    protected float toggleSpeed = 1.0f;
    
    /// <summary> The variable that represents this Toggle UI's value </summary>
    public bool Value { get { return valueTrue; } }

    /// <summary>
    /// Sets the value of this button.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="snap"></param>
    public void SetValue(bool value, bool snap = false)
    {
        this.valueTrue = value;
        // Animates only without snap, with a positive speed and when the slider is not already at
        // the target; otherwise the slider jumps straight there below.
        this.moving = !snap && this.toggleSpeed > 0 && (valueTrue? (slider.value != 1) : slider.value != 0);
        if (!this.moving)
        {
            slider.value = valueTrue ? 1 : 0;
        }
    }

    /// <summary>
    /// Gets the value of this button
    /// </summary>
    /// <returns></returns>
    public bool GetValue()
    {
        return this.valueTrue;
    }

    /// <summary>
    /// Swaps the value of this button. 
    /// </summary>
    public void ToggleValue()
    {
        SetValue(!GetValue());
    }

    /// <summary>
    /// You keep clicking.
    /// </summary>
    /// <param name="ped"></param>
    public override void OnPointerClick(PointerEventData ped)
    {
        if (ped.button == PointerEventData.InputButton.Left)
        {
            ToggleValue();
            // The base click is raised after toggling, so Clicked handlers read the new Value.
            // Other mouse buttons neither toggle nor raise it.
            base.OnPointerClick(ped);
        }
    }

    /// <summary>
    /// Is Called every frame
    /// </summary>
    protected void UpdateSlider(float dT)
    {
        if (moving)
        {
            if (valueTrue)
            {
                // Clamped to the end so the slider never overshoots, and movement stops there.
                slider.value += dT * toggleSpeed;
                if (slider.value >= 1)
                {
                    slider.value = 1;
                    moving = false;
                }
            }
            else
            {
                slider.value -= dT * toggleSpeed;
                if (slider.value <= 0)
                {
                    slider.value = 0;
                    moving = false;
                }
            }
        }
    }



    /// <summary>
    /// Recalculates the toggleSpeed based on the user-specified Toggle Time.
    /// </summary>
    protected void RecalcSpeed()
    {
        // A negative toggleTime gives a negative speed, which makes SetValue snap instead of
        // animating.
        this.toggleSpeed = 1.0f / this.toggleTime;
    }

    /// <summary>
    /// Sets up the UI & Slider
    /// </summary>
    public void Setup()
    {
        slider.minValue = 0;
        slider.maxValue = 1;
        slider.wholeNumbers = false;
        // Matches the slider to the stored value without animating.
        slider.value = valueTrue ? 1 : 0;
    }

    // Use this for initialization
    void Start()
    {
        this.Setup();
        RecalcSpeed();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateSlider(Time.deltaTime);
    }

    /// <summary>
    /// Callback on value changed in the editor
    /// </summary>
    void OnValidate()
    {
        RecalcSpeed();
    }
}
