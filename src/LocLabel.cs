using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the localized text of key in the Text on this object, and follows language changes.
/// </summary>
[RequireComponent(typeof(Text))]
public class LocLabel : MonoBehaviour
{
    public string key;

    void OnEnable()
    {
        Localization.onLanguageChange.AddListener(languageChanged);
        languageChanged();
    }

    void OnDisable()
    {
        Localization.onLanguageChange.RemoveListener(languageChanged);
    }

    public void languageChanged()
    {
        GetComponent<Text>().text = Localization.value(key);
    }
}
