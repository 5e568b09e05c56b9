using SGCore;
using SG.Util;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

/// <summary>
/// SC_IniVars: this class only serves as a way to store and load settings.
/// If certain ini values don't exist yet, it is also loaded with default values.
/// 
/// </summary>
public class SC_IniVars
{
    /// <summary>
    /// A machine-wide folder (CommonApplicationData), so every user on the system reads the same
    /// settings file.
    /// </summary>
    public static string iniDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\ZenroZa\\";
    public static string iniFile = "SenseComUI.ini";


    /// <summary>
    /// Null until first use. Loaded once and then kept, so later changes to the file on disk are
    /// not re-read.
    /// </summary>
    private static SafeFileValues instance = null;


    /// <summary>
    /// Loads the ini file from disk if it hasn't been loaded already
    /// </summary>
    public static void TryLoadINI()
    {
        if (instance != null)
        {
            return;
        }
        // 1) load from disk
        try
        {
            string path = iniDir + iniFile;
            string[] contents;
            // A missing or unreadable file leaves instance null and falls through to the defaults
            // below.
            if (File.Exists(path) && FileIO.ReadTxtFile(path, out contents))
            {
                instance = SafeFileValues.ParseFromFile(contents);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Error reading .ini file\n: " + e.Message + "\nFalling back to default values");
        }
        // 2) if that failed for whatever reason, generate an empty one. 
        if (instance == null)
        {
            instance = new SafeFileValues();
        }
    }


    /// <summary>
    /// Stores the current values in the ini file.
    /// </summary>
    public static void StoreINI()
    {
        // 1) perform a quick check to see if this function has to be called in the first place
        if (instance == null)
        {
            return;
        }
        // 2) do the serializing
        FileIO.SaveTxtFile(iniDir, iniFile, instance.Serialize(), false);
    }



    /// <summary>
    /// createEntry defaults to true here, so a missing key is added in memory with its fallback. It
    /// reaches disk on the next StoreINI, which only SetValue calls.
    /// </summary>
    private static bool GetBool(string key, bool fallback, bool createEntry = true)
    {
        TryLoadINI();
        return instance.GetBool(key, fallback, createEntry);
    }

    private static void SetValue(string key, bool value)
    {
        TryLoadINI();
        instance.SetValue(key, value);

        // Every setter rewrites the whole file immediately.
        StoreINI();
    }

    // Start off with some generic stuff.
    private const string key_autoCal_nova = "autoCalibrateNova";
    private const bool default_autoCal_nova = true;
    /// <summary>
    /// Whether or not Nova Gloves should be calibrated on application start or not?
    /// </summary>
    public static bool AutoCalibrate_Nova
    {
        get { return GetBool(key_autoCal_nova, default_autoCal_nova); }
        set { SetValue(key_autoCal_nova, value); }
    }

}




/// <summary>
/// A class that represents values stored in some type of document. Will store default value if read fails.
/// </summary>
public class SafeFileValues
{
    protected Dictionary<string, bool> boolVals = new Dictionary<string, bool>();
    protected Dictionary<string, int> intVals = new Dictionary<string, int>();

    public SafeFileValues()
    {
        this.boolVals = new Dictionary<string, bool>();
        this.intVals = new Dictionary<string, int>();
    }

    /// <summary>
    /// The given dictionaries are stored as they are, not copied.
    /// </summary>
    public SafeFileValues(Dictionary<string, bool> booleans, Dictionary<string, int> integers)
    {
        this.boolVals = booleans;
        this.intVals = integers;
    }

    public void SetValue(string key, bool value)
    {
        this.boolVals[key] = value;
    }

    public void SetValue(string key, int value)
    {
        this.intVals[key] = value;
    }

    public bool GetBool(string key, bool fallbackVal, bool createEntry = false)
    {
        bool result;
        if (this.boolVals.TryGetValue(key, out result))
        {
            return result;
        }
        else if (createEntry)
        {
            this.SetValue(key, fallbackVal);
        }
        return fallbackVal;
    }

    public int GetInt(string key, int fallbackVal, bool createEntry = false)
    {
        int result;
        if (this.intVals.TryGetValue(key, out result))
        {
            return result;
        }
        else if (createEntry)
        {
            this.SetValue(key, fallbackVal);
        }
        return fallbackVal;
    }


    public string[] Serialize()
    {
        int index = 0;
        // Sized exactly for both dictionaries. A stored true for autoCalibrateNova becomes the
        // line b:"autoCalibrateNova":1.
        string[] data = new string[this.boolVals.Count + this.intVals.Count];
        foreach (KeyValuePair<string, bool> b in this.boolVals)
        {
            data[index] = "b:\"" + b.Key + "\":" + (b.Value ? "1" : "0");
            index++;
        }
        foreach (KeyValuePair<string, int> b in this.intVals)
        {
            data[index] = "i:\"" + b.Key + "\":" + b.Value.ToString();
            index++;
        }
        return data;
    }


    /// <summary>
    /// startIndex 1 skips the type letter. The key lies between the first quote and the next `":`.
    /// Example: i:"x":42 gives key x and value 42. A missing value yields an empty string, and an
    /// empty key returns false.
    /// </summary>
    public static bool Extract(string line, out string key, out string value, int startIndex = 1) // an ini line always starts with b:\" or i:\"
    {
        key = string.Empty;
        if(line.Length < 2)
        {
            value = string.Empty;
            return false;
        }
        value = string.Empty;

        int index = line.IndexOf('\"', startIndex); // get index of first " after startindex
        if(index > -1 && line.Length > (index+1)) // if the string is long enough for us to work with....
        {
            int sspIndex = line.IndexOf("\":", index +1); //" , get the next "
            if (sspIndex > -1)
            {
                key = line.Substring(index +1, sspIndex - index - 1); // the key is in-between the quotes
                if (line.Length > (sspIndex+ 2))
                {
                    value = line.Substring(sspIndex+2);
                }
            }
        }

        return key.Length > 0; // ignore it the key is blank. No point in 'garbage' data
    }


    private static void AddFromLine(string line, ref Dictionary<string, bool> dict)
    {
        string key, val;
        if (Extract(line, out key, out val))
        {
            // Only a leading '1' reads as true. An empty value, or anything else, reads as false.
            bool value = val.Length > 0 && val[0] == '1';
            dict[key] = value;
        }
    }

    private static void AddFromLine(string line, ref Dictionary<string, int> dict)
    {
        string key, val;
        if (Extract(line, out key, out val))
        {
            int value = SGCore.Util.StrStuff.ToInt(val);
            dict[key] = value;
        }
    }

    public static SafeFileValues ParseFromFile(string[] lines)
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, int> ints = new Dictionary<string, int>();
        for (int i = 0; i < lines.Length; i++)
        {
            // Lines of 2 characters or fewer are skipped. The first letter picks the dictionary,
            // and a later duplicate key overwrites an earlier one.
            if(lines[i].Length > 2)
            {
                switch (lines[i][0])
                {
                    case 'b': AddFromLine(lines[i], ref bools); break;
                    case 'i': AddFromLine(lines[i], ref ints); break;
                    default:
                        break;
                }
            }
        }
        return new SafeFileValues(bools, ints);
    }

}
