using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// All Text fields, the slider and checkMark must be assigned. None of the properties check for
/// null.
/// </summary>
public class SC_SensorSlider : MonoBehaviour
{
    public Text titleText;
    public Text minValText;
    public Text maxValText;
    public Text currValText;
    public Slider valueSlider;

    public GameObject checkMark;

    /// <summary>
    /// The text describing this slider
    /// </summary>
    public string Title
    {
        get{ return this.titleText.text; }
        set { this.titleText.text = value; }
    }

    /// <summary>
    /// Whether or not this slider should be marked with a checkmark.
    /// </summary>
    public bool ShowCheckMark
    {
        get { return this.checkMark.activeSelf; }
        set { this.checkMark.SetActive(value); }
    }

    /// <summary>
    /// Min Value of the slider. Also automatically updates the text
    /// </summary>
    public float MinValue
    {
        get { return this.valueSlider.minValue; }
        set 
        { 
            this.valueSlider.minValue = value;
            this.minValText.text = value.ToString();
        }
    }

    /// <summary>
    /// Max Value of the slider. Also automatically updates the text
    /// </summary>
    public float MaxValue
    {
        get { return this.valueSlider.maxValue; }
        set 
        { 
            this.valueSlider.maxValue = value;
            this.maxValText.text = value.ToString();
        }
    }

    /// <summary>
    /// Displayed Value of the slider, can be different from reality! Updates the UI element.
    /// </summary>
    public float SliderValue
    {
        get { return this.valueSlider.value; }
        set 
        { 
            this.valueSlider.value = value;
            // The label shows the requested value. If that value lies outside min/max, the slider
            // clamps it and the label no longer matches the bar.
            this.currValText.text = value.ToString(); 
        }
    }

    /// <summary>
    /// Update the slider
    /// </summary>
    /// <param name="currValue">current value</param>
    /// <param name="_minValue">minimum value</param>
    /// <param name="_maxValue">maximum value</param>
    public void UpdateSlider(float currValue, float _minValue, float _maxValue)
    {
        // Min and max are set before the value so it is clamped to the new range. Example: old
        // range 0-1, new range 0-10, value 5 would otherwise end up at 1.
        this.MinValue = _minValue;
        this.MaxValue = _maxValue;
        this.SliderValue = currValue;
    }

    /// <summary>
    /// Update the slider, but forces the display of a number different from that of the current value
    /// </summary>
    /// <param name="currValue">The value of the slider</param>
    /// <param name="_minValue">The minimum value of the slider</param>
    /// <param name="_maxValue">The maximum value of the slider</param>
    /// <param name="currDisplayVal">the displayed value of the slider</param>
    public void UpdateSlider(float currValue, float _minValue, float _maxValue, string currDisplayVal)
    {
        this.MinValue = _minValue;
        this.MaxValue = _maxValue;
        // Writes the slider directly instead of through SliderValue, so the label keeps
        // currDisplayVal rather than the number.
        this.valueSlider.value = currValue;
        this.currValText.text = currDisplayVal;
    }
}
