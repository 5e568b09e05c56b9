using UnityEngine;

/// <summary>
/// Holds a set of floats over a certain timespan, to display as a graph. Really not sure how to make this yet.
/// </summary>
public class SC_UIGraph : MonoBehaviour
{
    /// <summary> ELS, I actually mean the range of the x axis, so put in a Time here if you're going for a time/value graph </summary>
    public float horizontalLimit = 1f;
    /// <summary> And the range here. </summary>
    public float verticalLimit = 1f;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
