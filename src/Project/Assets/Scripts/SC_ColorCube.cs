using UnityEngine;

public class SC_ColorCube : MonoBehaviour
{
    public MeshRenderer up;
    public MeshRenderer down;
    public MeshRenderer left;
    public MeshRenderer right;
    public MeshRenderer front;
    public MeshRenderer back;

    /// <summary>
    /// The order must match UpdateColors: up, down, left, right, front, back.
    /// </summary>
    protected static Color[] sideColors = { Color.green, Color.yellow, Color.blue, Color.magenta, Color.red, Color.white};

    public static void ApplyColor(MeshRenderer rendr, Color col)
    {
        if(rendr != null)
        {
            // Reading .material gives this renderer its own material instance, so other objects
            // sharing the material keep their color.
            rendr.material.color = col;
        }
    }

    /// <summary>
    /// Update the colors of all mesh renderers, regardless of if they ar enull or not.
    /// </summary>
    public void UpdateColors()
    {
        ApplyColor(this.up, sideColors[0]);
        ApplyColor(this.down, sideColors[1]);
        ApplyColor(this.left, sideColors[2]);
        ApplyColor(this.right, sideColors[3]);
        ApplyColor(this.front, sideColors[4]);
        ApplyColor(this.back, sideColors[5]);
    }

    // Use this for initialization
    protected void Start()
    {
        UpdateColors();
    }


}
