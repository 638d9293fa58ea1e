/*
 * Global-namespace class with the same members as Unity's PlayerPrefs that stores nothing: each
 * call logs the warning, getters return the default passed in, HasKey returns false, and setters,
 * deletes and Save have no other effect.
 */
using UnityEngine;

public class PlayerPrefs {

    private const string PLAYER_PREFS_USED = "PlayerPrefs are being used in a project. They won't work on Nintendo Switch console and should not be used in project!";

    public static int GetInt(string key, int def = 0)
    {
        Debug.LogWarning(PLAYER_PREFS_USED);

        // GetInt("score", 5) always returns 5, whatever was set before.
        return def;
    }

    public static string GetString(string key, string def = "")
	{
        Debug.LogWarning(PLAYER_PREFS_USED);

        return def;
	}

    public static float GetFloat(string key, float def = 0f)
    {
        Debug.LogWarning(PLAYER_PREFS_USED);

        return def;
    }

    public static void SetString(string key, string val)
    {
        Debug.LogWarning(PLAYER_PREFS_USED);
    }

    public static void SetInt(string key, int val)
    {
        Debug.LogWarning(PLAYER_PREFS_USED);
    }

    public static void SetFloat(string key, float val)
    {
        Debug.LogWarning(PLAYER_PREFS_USED);
    }

    public static bool HasKey(string key)
    {
        Debug.LogWarning(PLAYER_PREFS_USED);

        // Always false, since nothing is ever stored.
        return false;
    }

    public static void DeleteKey(string key)
    {
        Debug.LogWarning(PLAYER_PREFS_USED);
    }

    public static void DeleteAll()
    {
        Debug.LogWarning(PLAYER_PREFS_USED);
    }

    public static void Save()
    {
        Debug.LogWarning(PLAYER_PREFS_USED);
    }
}
