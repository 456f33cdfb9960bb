using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Texts in Russian and English from the table Resources/localization.txt: one line a key, then
/// the RU and the EN text, separated by tabs; "\n" in a text is a line break.
/// </summary>
public static class Localization
{
    public static string language = "RU";
    public static UnityEvent onLanguageChange = new UnityEvent();

    static Dictionary<string, string[]> table;

    static void Load()
    {
        table = new Dictionary<string, string[]>();
        TextAsset asset = Resources.Load<TextAsset>("localization");
        if (asset == null)
        {
            Debug.LogError("No localization table");
            return;
        }
        foreach (string line in asset.text.Split('\n'))
        {
            string[] columns = line.TrimEnd('\r').Replace("\\n", "\n").Split('\t');
            if (columns.Length == 3)
                table[columns[0]] = new[] { columns[1], columns[2] };
        }
    }

    /// <summary>
    /// The text of _key in the current language; _default (or the key itself) when the table has
    /// no such key.
    /// </summary>
    public static string value(string _key, string _default = null)
    {
        if (table == null)
            Load();
        string[] texts;
        if (_key != null && table.TryGetValue(_key, out texts))
            return language == "EN" ? texts[1] : texts[0];
        return _default ?? _key;
    }
}
