/*
 * Holds one score label keyed by ScoreType, and keeps a number that is already shown from being
 * replaced by text that is not a number.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class LiTiScore
{
    public string ScoreType;
    public Text ScoreText;

    // 已有数字分数时，不用非数字的说明覆盖
    public void SetScoreText(string text)
    {
        int value;
        // Example: "400" is kept when the new text is a plain explanation, but is replaced by
        // "300". Text that is not a number is always replaced.
        if (int.TryParse(ScoreText.text, out value) && !int.TryParse(text, out value))
        {
            return;
        }

        ScoreText.text = text;
    }
}
