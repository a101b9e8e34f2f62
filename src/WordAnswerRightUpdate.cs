/*
 * Each time the object is enabled, shows the current score from MyGameScoreController in the Text
 * on the same object. The Text is fetched once and then reused.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class WordAnswerRightUpdate : MonoBehaviour 
{
    Text text;

    void OnEnable() 
    {
        if(text == null)
        {
            text = GetComponent<Text>();
        }

        if(text != null)
        {
            text.text = UnitySingleton<MyGameScoreController>.Instance.CurrentScore.ToString();
        }        
    }
}
