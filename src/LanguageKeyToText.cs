/*
 * At start, replaces the content of a Text with the language manager's text for Key. It falls back
 * to the Text on the same object, and an unknown key leaves the Text unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageKeyToText : MonoBehaviour
{
    public string Key;
    public Text TargetText;
    void Start()
    {
        if (TargetText == null)
        {
            TargetText = GetComponent<Text>();
        }
        if (TargetText != null && UnitySingleton<LanguageManager>.Instance.TryGetLanguageText(Key, out var text))
        {
            TargetText.text = text;
        }
    }
}
