using UnityEngine;          //Gameobjects, MonoBehaviours, general functions
using UnityEngine.Events;   //delegates
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/*          ZenroZa_Nova_Util 
 *
 * Things related to 
 * 
 *      - Calibration of Zenroza Nova
 * 
 */

public class SC_HapticGloveCalibration : MonoBehaviour
{
    public void ReturnToMain() {
        // The scene is loaded by build index. This only works because MainMenu is 0 and
        // GetBuildScenes lists it first.
        SceneManager.LoadScene((int)SC_SceneControl.SCScene.MainMenu); //replaces the currently loaded scene.
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
