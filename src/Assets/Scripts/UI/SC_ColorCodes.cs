using UnityEngine;

/* SenseCom Color Codes
 * 
 * A collection of reoccurring colors that we'd like to have
 * 
 */ 
public class SC_ColorCodes : MonoBehaviour
{
    /// <summary>
    /// Eight hex digits, RRGGBBAA, without a leading '#'.
    /// </summary>
    public static string darkestBlue = "1D3551FF"; 

}
