/*
 * On Start, replaces the sibling Text with the translation of key.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour
{
    public string key;

    void Start()
    {
        GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue(key);
    }
}
