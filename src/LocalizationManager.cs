/*
 * Awake reads the localization text resource as JSON into a key-to-value dictionary and publishes
 * the newest manager through the static instance. GetLocalizedValue returns the key itself when no
 * entry exists, and a repeated key keeps its last value. LocalizedText depends on Awake having run
 * before its Start.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LocalizationItem
{
    public string key;
    public string value;
}

[System.Serializable]
public class LocalizationData
{
    public LocalizationItem[] items;
}

public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager instance;

    private Dictionary<string, string> localizedText = new Dictionary<string, string>();

    void Awake()
    {
        instance = this;
        LocalizationData data = JsonUtility.FromJson<LocalizationData>(Resources.Load<TextAsset>("localization").text);
        foreach (LocalizationItem item in data.items)
        {
            localizedText[item.key] = item.value;
        }
    }

    public string GetLocalizedValue(string key)
    {
        string value;
        return localizedText.TryGetValue(key, out value) ? value : key;
    }
}
