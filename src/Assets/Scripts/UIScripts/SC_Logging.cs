/*
 * Keeps one session log writer for the whole process, held in static fields and shared by every
 * caller. GetStream creates the folder and opens the file on first use, and tries only once. After
 * a failed attempt streamTest stays set, so every later call reports no stream and Log silently
 * writes nothing. CloseLogging closes the writer through the same GetStream path.
 */
using System;
using System.IO;

using UnityEngine;
using UnityEngine.UI;

using SGCore;
using SGCore.Haptics;

/// <summary>
/// Writes session messages to a log file in the user's documents folder.
/// </summary>
public class SC_Logging : MonoBehaviour
{
    /// <summary>
    /// The trailing slash lets fileName be appended directly when the full path is built.
    /// </summary>
    private static string outputDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/ZenroZa/";

    private static string fileName = "sessionLog.txt";
    private static StreamWriter fileStream = null;
    private static bool streamTest = false;

    /// <summary>
    /// Tries to gain access to the output directory of this program. Returns false if that fails.
    /// </summary>
    /// <param name="stream"></param>
    /// <returns></returns>
    public static bool GetStream(out StreamWriter stream)
    {
        // streamTest limits the open attempt to once per session, whether it succeeds or fails.
        if (fileStream == null && !streamTest)
        {
            streamTest = true;
            try
            {
                bool okay = false;
                if (outputDir.Length > 0)
                {
                    DirectoryInfo dirInfo = System.IO.Directory.CreateDirectory(outputDir);
                    okay = dirInfo.Exists;
                }
                else
                {
                    okay = true;
                }

                if (okay)
                {
                    string fullPath = outputDir + fileName;
                    // The false argument means overwrite, so each session replaces the previous
                    // log file.
                    fileStream = new System.IO.StreamWriter(fullPath, false);
                    Debug.Log("Created a new logger at " + fullPath);
                }
                else {
                    Debug.LogError("Failed to create a log file. No logging available");
                }
            }
            catch (Exception anEx)
            {
                // Any exception from creating the folder or opening the file is logged here and
                // leaves fileStream null.
                Debug.LogError("There was a problem creatign a log file at " + outputDir + fileName);
                Debug.LogError(anEx.Message + "\r\n" + anEx.StackTrace);
            }
        }
        // Returns the shared writer, or null if no file could be opened.
        stream = fileStream;
        return (stream != null);
    }

    public static void Log(string message)
    {
        if (GetStream( out StreamWriter tempStream))
        {
            tempStream.WriteLine(message);
        }
    }

    public static void CloseLogging()
    {
        if (GetStream(out StreamWriter tempStream))
        {
            Debug.Log("Closed Logging to file.");
            tempStream.Close();
        }
    }

    private void OnApplicationQuit()
    {
    }

}
