using UnityEngine;
using SGCore;


/*      SC_GlobalVars
 * 
 * Variables to be used globally (in context of this application).
 * 
 */
public class SC_GlobalVars
{
    /// <summary>
    /// Static, so it survives scene loads. It starts as null.
    /// </summary>
    public static SGDevice sceneLoadDevice = null;
}
