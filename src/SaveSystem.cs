/*
 * Persists PlayerData with BinaryFormatter to a single file under Application.persistentDataPath.
 * Saving overwrites that file and, in a WebGL build, then calls the native SyncFiles. Loading
 * returns null when the file is missing, empty or unreadable. Otherwise it replaces any null
 * collection with an empty one, so callers can use the collections directly. Errors go to a
 * browser alert on WebGL and to the Unity log elsewhere.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public static class SaveSystem
{
    /// <summary>
    /// Both externs come from the WebGL build's "__Internal" plugin code, so they are called only
    /// when the platform is WebGLPlayer.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void SyncFiles();

    [DllImport("__Internal")]
    private static extern void WindowAlert(string message);

    // called for saves
    public static void SavePlayerData (PlayerData data)
    {
        // FileMode.Create replaces any existing save file. LoadPlayer treats a zero-length file as
        // having no save.
        BinaryFormatter formatter = new BinaryFormatter();
        using FileStream stream = new FileStream(Application.persistentDataPath + "/playerdata.ugu", FileMode.Create);

        try
        {
            formatter.Serialize(stream, data);
            stream.Close();

            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                SyncFiles();
            }
        }
        catch (Exception e)
        {
            PlatformSafeMessage("Failed to Save: " + e.Message);
        }

    }

    // called for loads
    public static PlayerData LoadPlayer()
    {
        string path = Application.persistentDataPath + "/playerdata.ugu";
        if (File.Exists(path))
        {
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                using FileStream stream = new FileStream(path, FileMode.Open);

                PlayerData data = null;
                // A zero-length file yields null instead of reaching Deserialize and throwing.
                if (stream.Length != 0)
                {
                    data = formatter.Deserialize(stream) as PlayerData;
                }

                stream.Close();

                if (data == null)
                {
                    return null;
                }
                // Any collection that the stored data leaves null is replaced with an empty one,
                // matching what the PlayerData constructor sets up.
                if (data.knownCombos == null)
                {
                    data.knownCombos = new List<Combo>();
                }
                if (data.knownComboAlts == null)
                {
                    data.knownComboAlts = new List<ComboAlt>();
                }
                if (data.knownCompounds == null)
                {
                    data.knownCompounds = new List<Compound>();
                }
                if (data.levelRatings == null)
                {
                    data.levelRatings = new Dictionary<string, KeyValuePair<Compound, int>>();
                }
                if (data.flagsTripped == null)
                {
                    data.flagsTripped = new List<string>();
                }
                if (data.ownedItemIdCostPairs == null)
                {
                    data.ownedItemIdCostPairs = new List<KeyValuePair<string, int>>();
                }

                return data;
            }
            catch (Exception e)
            {
                PlatformSafeMessage("Failed to Load: " + e.Message);
                return null;
            }
        }
        else
        {
            Debug.Log("Save file not found in " + path);
            return null;
        }
    }

    private static void PlatformSafeMessage(string message)
    {
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            WindowAlert(message);
        }
        else
        {
            Debug.Log(message);
        }
    }
}
