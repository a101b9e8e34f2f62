/*
 * Loads a JSON key table into a dictionary once in Awake, and TryGetLanguageText answers lookups
 * from it. A missing file leaves the table empty, so every lookup fails.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// 多语言文本：从 filePath 读取 {"Keys":[{"Key":"...","Text":"..."}]}，按 Key 查文本。
/// </summary>
public class LanguageManager : UnitySingleton<LanguageManager>
{
    public string filePath = "../Config/Language.txt";

    Dictionary<string, LanguageKey> languageKeys = new Dictionary<string, LanguageKey>();

    protected override void Awake()
    {
        base.Awake();
        ReadConfig();
    }

    void ReadConfig()
    {
        languageKeys.Clear();
        // filePath is relative to the data folder, so the default path climbs one level to a
        // Config folder beside it.
        string path = Application.dataPath + "/" + filePath;
        if (!File.Exists(path))
        {
            Debug.LogWarning("LanguageManager: no file " + path);
            return;
        }

        JsonData jsonData = JsonMapper.ToObject(File.ReadAllText(path));
        JsonData jsonKeys = jsonData["Keys"];
        for (int i = 0; i < jsonKeys.Count; i++)
        {
            var languageKey = new LanguageKey(jsonKeys[i]);
            // The first entry for a key wins; later duplicates are logged and skipped.
            if (languageKeys.ContainsKey(languageKey.Key))
            {
                Debug.LogWarning("LanguageManager Repeated Key: " + languageKey.Key);
                continue;
            }
            languageKeys.Add(languageKey.Key, languageKey);
        }
    }

    public bool TryGetLanguageText(string key, out string text)
    {
        LanguageKey languageKey;
        // A null key is rejected here because Dictionary.TryGetValue throws on a null key.
        if (key != null && languageKeys.TryGetValue(key, out languageKey))
        {
            text = languageKey.Text;
            return true;
        }

        text = null;
        return false;
    }
}
