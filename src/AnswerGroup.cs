/*
 * Picks one child answer at random as the right one whenever the group starts or is enabled again.
 * That answer gets RightSprite and IsRight true, and every other child AnswerController gets
 * ErrorSprite and IsRight false.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnswerGroup : MonoBehaviour
{
    public Sprite RightSprite;
    public Sprite ErrorSprite;
    AnswerController[] Controllers;

    void Start()
    {
        Controllers = GetComponentsInChildren<AnswerController>();
        RandomSprite();
    }

    /// <summary>
    /// Controllers is filled only in Start, so the first enable, which comes before Start, is
    /// skipped here and Start makes the pick.
    /// </summary>
    void OnEnable()
    {
        if (Controllers != null && Controllers.Length > 0)
        {
            RandomSprite();
        }
    }

    public void RandomSprite()
    {
        // The integer Random.Range excludes its upper bound, so with four controllers the index is
        // 0 to 3.
        int rightIndex = Random.Range(0, Controllers.Length);
        Image image = Controllers[rightIndex].gameObject.GetComponent<Image>();
        if (image != null)
        {
            image.sprite = RightSprite;
        }
        Controllers[rightIndex].IsRight = true;

        for (int index = 0; index < Controllers.Length; index++)
        {
            if (index == rightIndex)
            {
                continue;
            }

            image = Controllers[index].gameObject.GetComponent<Image>();
            if (image != null)
            {
                image.sprite = ErrorSprite;
            }
            Controllers[index].IsRight = false;
        }
    }
}
