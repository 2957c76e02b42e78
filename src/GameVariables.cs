using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Named float values, e.g. "%MONEY%", shown by LocalizedText. SetVariable keeps a value in
/// memory; SaveVariable keeps it in PlayerPrefs as a whole number under the name without its %
/// signs, lower-cased ("%MONEY%" is the "money" GameController and shopManager keep). A name not
/// held in memory reads PlayerPrefs, so a saved value changed elsewhere is always seen.
/// </summary>
public class GameVariables
{
    private static GameVariables instance = null;

    private readonly Dictionary<string, float> values = new Dictionary<string, float>();

    public static GameVariables Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameVariables();
            }

            return instance;
        }
    }

    private static string PrefsKey(string name)
    {
        return name.Replace("%", "").ToLowerInvariant();
    }

    public void SetVariable(string name, float value)
    {
        values[name] = value;
    }

    public void SaveVariable(string name, float value)
    {
        values.Remove(name);
        PlayerPrefs.SetInt(PrefsKey(name), Mathf.RoundToInt(value));
    }

    /// <summary>
    /// Drops the value kept in memory when one is saved, so the saved one is read.
    /// </summary>
    public void LoadVariable(string name)
    {
        if (PlayerPrefs.HasKey(PrefsKey(name)))
        {
            values.Remove(name);
        }
    }

    public bool HasVariable(string name)
    {
        return values.ContainsKey(name) || PlayerPrefs.HasKey(PrefsKey(name));
    }

    public float GetValue(string name)
    {
        float value;
        if (values.TryGetValue(name, out value))
        {
            return value;
        }

        return PlayerPrefs.GetInt(PrefsKey(name), 0);
    }

    public int GetInt(string name)
    {
        return Mathf.RoundToInt(GetValue(name));
    }
}
