// The host's part of Unity: loads build index 0, runs the player loop and takes the user's input as typed
// commands (wait, click, rightclick, hover, leave, key, show, quit); end of input quits.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Turns typed lines into player actions. Run starts the first scene and feeds each line to
/// Execute. Every command that acts on the scene then advances the loop by whole frames of
/// FrameStep, so the next command sees its effect.
/// </summary>
public static class Host
{
    /// <summary> Game time of one frame, in seconds. </summary>
    public const float FrameStep = 0.02f;

    /// <summary>
    /// Scenes are registered and the build list is set before LoadScene(0), which names the scene
    /// only by build index. LoadPendingScene then applies that request, so the first Frame already
    /// runs the loaded objects before any input is read.
    /// </summary>
    public static void Run(TextReader input)
    {
        Scenes.Register();
        Player.SetBuildScenes(SC_SceneControl.GetBuildScenes());
        SceneManager.LoadScene(0);
        Player.LoadPendingScene();
        Player.Frame(FrameStep);

        string line;
        // Running is tested before ReadLine, so no further line is consumed once the player has
        // stopped, for example after a quit command.
        while (Player.Running && (line = input.ReadLine()) != null)
        {
            Execute(line.Trim());
        }
        // End of input while still running counts as a typed quit, so the scene gets the same
        // shutdown frames.
        if (Player.Running)
        {
            Execute("quit");
        }
    }

    public static void Execute(string line)
    {
        // Text after the first '#' is dropped. The rest splits into at most two parts, the command
        // and the whole remainder, so "click Devices/LeftHand" keeps the path intact. The
        // remainder can keep leading spaces, hence the Trim below.
        string[] parts = line.Split('#')[0].Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        // Blank and comment-only lines stop here without running a frame.
        if (parts.Length == 0)
        {
            return;
        }
        switch (parts[0])
        {
            case "wait":
                // The invariant culture makes "0.5" parse the same whatever the system locale.
                if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                {
                    // Seconds become a rounded count of frames, with at least one. For example,
                    // wait 1 runs 50 frames, and wait 0 or a negative value still runs 1. The loop
                    // ends early if a frame stops the player.
                    for (int i = Math.Max(1, (int)Math.Round(seconds / FrameStep)); i > 0 && Player.Running; i--)
                    {
                        Player.Frame(FrameStep);
                    }
                }
                else
                {
                    Console.WriteLine("wait needs a number of seconds");
                }
                break;
            // All four pointer commands share Pointer for the lookup and the following frame; each
            // lambda only picks the event to send.
            case "click":
                Pointer(arg, obj => Player.Click(obj, PointerEventData.InputButton.Left));
                break;
            case "rightclick":
                Pointer(arg, obj => Player.Click(obj, PointerEventData.InputButton.Right));
                break;
            case "hover":
                Pointer(arg, obj => Player.Hover(obj, true));
                break;
            case "leave":
                Pointer(arg, obj => Player.Hover(obj, false));
                break;
            case "key":
                // Names match KeyCode members ignoring case, so "key space" and "key Space" both
                // work. One frame follows so the press is seen.
                if (Enum.TryParse(arg, true, out KeyCode key))
                {
                    Player.PressKey(key);
                    Player.Frame(FrameStep);
                }
                else
                {
                    Console.WriteLine("No key called '" + arg + "'");
                }
                break;
            case "show":
                Show();
                break;
            case "quit":
                // Up to 100 frames (2 s of game time) follow so the shutdown can run, ending as
                // soon as Running turns false.
                Application.Quit();
                for (int i = 0; i < 100 && Player.Running; i++)
                {
                    Player.Frame(FrameStep);
                }
                break;
            default:
                Console.WriteLine("Unknown command '" + parts[0] + "': use wait, click, rightclick, hover, leave, key, show or quit");
                break;
        }
    }

    /// <summary> Sends a pointer event to the named object, then runs a frame. </summary>
    private static void Pointer(string nameOrPath, Action<GameObject> send)
    {
        GameObject obj = Player.Find(nameOrPath);
        // With no match nothing is sent and no frame runs, so a mistyped name leaves the scene
        // untouched.
        if (obj == null)
        {
            Console.WriteLine("No active object called '" + nameOrPath + "'");
            return;
        }
        send(obj);
        Player.Frame(FrameStep);
    }

    /// <summary> Prints the screen: scene, resolution and every active object with what it shows. </summary>
    private static void Show()
    {
        Console.WriteLine("Scene " + SceneManager.GetActiveScene().name + ", " + Screen.width + "x" + Screen.height);
        // Each root starts two spaces in, and each level of children adds two more.
        foreach (GameObject root in Player.Roots())
        {
            Show(root, "  ");
        }
    }

    private static void Show(GameObject obj, string indent)
    {
        // activeInHierarchy is false under an inactive parent, so one check skips a whole hidden
        // subtree.
        if (!obj.activeInHierarchy)
        {
            return;
        }
        string line = indent + obj.name;
        Text text = obj.GetComponent<Text>();
        TextMesh mesh = obj.GetComponent<TextMesh>();
        // Text wins over TextMesh when an object has both. With neither, the string is empty and
        // nothing is added.
        string shown = text != null ? text.text : mesh != null ? mesh.text : string.Empty;
        if (shown.Length > 0)
        {
            // Line endings are normalised and trailing newlines dropped. Each later line is
            // indented four spaces past the object name, so a two-line label prints as one quoted
            // block.
            line += " \"" + shown.Replace("\r\n", "\n").TrimEnd('\n').Replace("\n", "\n" + indent + "    ") + "\"";
        }
        Image image = obj.GetComponent<Image>();
        if (image != null && image.sprite != null)
        {
            line += " [sprite " + image.sprite.name + "]";
        }
        Slider slider = obj.GetComponent<Slider>();
        if (slider != null)
        {
            line += " [slider " + slider.value.ToString(CultureInfo.InvariantCulture) + "]";
        }
        Button button = obj.GetComponent<Button>();
        if (button != null)
        {
            line += button.interactable ? " [button]" : " [button, not interactable]";
        }
        MeshRenderer renderer = obj.GetComponent<MeshRenderer>();
        if (renderer != null)
        {
            line += " [color " + renderer.material.color + "]";
        }
        Vector2 at = (obj.transform as RectTransform).anchoredPosition;
        // Only objects moved off their anchor get a position, which keeps most lines short.
        if (at.x != 0 || at.y != 0)
        {
            line += " at " + at;
        }
        Console.WriteLine(line);
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            Show(obj.transform.GetChild(i).gameObject, indent + "  ");
        }
    }
}
