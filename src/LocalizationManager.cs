using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Holds the translations set in the inspector; the first language is the current one.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    [System.Serializable]
    public class Entry
    {
        public string key;
        public string value;
    }

    [System.Serializable]
    public class Language
    {
        public string name;
        public List<Entry> texts = new List<Entry>();
    }

    private static LocalizationManager instance;

    public List<Language> languages = new List<Language>();

    public static LocalizationManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<LocalizationManager>();
            }
            return instance;
        }
    }

    /// <summary>
    /// The current language's text for the key, else the key itself.
    /// </summary>
    public string Translate(string key)
    {
        if (languages.Count > 0)
        {
            foreach (Entry entry in languages[0].texts)
            {
                if (entry.key == key)
                    return entry.value;
            }
        }
        return key;
    }
}
