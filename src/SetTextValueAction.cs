/*
 * When OnEnter runs, writes value into text. Nothing happens if no Text is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
public class SetTextValueAction : GameStateAction
{
    public Text text;
    public string value;
    protected override void OnEnter()
    {
        if (text == null)
        {
            return;
        }

        text.text = value;
    }
}
