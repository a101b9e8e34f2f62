/*
 * Reads one Key and Text pair from a JSON object. Neither value can be changed afterwards.
 */
using LitJson;
public class LanguageKey
{
    public LanguageKey(JsonData jsonData)
    {
        Key = (string)jsonData["Key"];
        Text = (string)jsonData["Text"];
    }

    public string Key { get; private set; }
    public string Text { get; private set; }
}
