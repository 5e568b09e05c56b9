using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/*
 *          SC_SceneControl
 *          
 * places to quickly add/retrieve active scenes
 * 
 */
public class SC_SceneControl : MonoBehaviour
{
    /// <summary>
    /// GetBuildScenes lists paths in this enum's order and MainMenu is loaded by (int) cast, so
    /// reorder both together.
    /// </summary>
    public enum SCScene
    {
        MainMenu,
        HG_Calibration,
        Troubleshoot_SenseCom,
        Troubleshoot_Nova,
        Troubleshoot_DK1
    }

    public static string GetSceneName(SCScene scene) {
        switch (scene)
        {
            case SCScene.HG_Calibration:
                return "HG_Calibration";
            case SCScene.Troubleshoot_SenseCom:
                return "SC_Troubleshoot";
            case SCScene.Troubleshoot_Nova:
                return "Nova_Troubleshoot";
            case SCScene.Troubleshoot_DK1:
                return "DK1_Troubleshoot";
            default:
                // MainMenu and any unlisted value map to the base scene.
                return "SenseCom_Base";
        }
    }

    public static void GoToScene(string sceneName) {
        SceneManager.LoadScene( sceneName );
    }

    public static void GoToScene(SCScene scene)
    {
        string sceneName = GetSceneName(scene);
        // GetSceneName never returns an empty string, so this guard always passes.
        if (sceneName.Length > 0)
        {
            GoToScene(sceneName);
        }
    }

    public static void ReturnToMainMenu()
    {
        GoToScene(SCScene.MainMenu);
    }

    public void ReturnToMain_Btn() {
        ReturnToMainMenu();
    }

    // PATHS NEEDED FOR AUTO BUILD    EditorBuildSettings.scenes = path_List.ToArray();    To Work

    protected static string ToScenePath(SCScene scene) {
        return ToScenePath(GetSceneName(scene));
    }

    protected static string ToScenePath(string sceneName) {
        // For example, HG_Calibration becomes "Assets/Scenes/HG_Calibration.unity".
        return "Assets/Scenes/" + sceneName + ".unity";
    }

    /// <summary>
    /// Returns an array of scene names and paths in the same order used for Build Settings.
    /// </summary>
    /// <returns> A string array with both scene names as Asset/Scene/*.unity </returns>
    public static string[] GetBuildScenes()
    {
        // The order of this list is the build index order.
        List<string> path_List = new List<string>();
        path_List.Add(ToScenePath(SCScene.MainMenu));
        path_List.Add(ToScenePath(SCScene.HG_Calibration));
        path_List.Add(ToScenePath(SCScene.Troubleshoot_SenseCom));
        path_List.Add(ToScenePath(SCScene.Troubleshoot_Nova));
        path_List.Add(ToScenePath(SCScene.Troubleshoot_DK1));
        
        return path_List.ToArray();
    }
}
