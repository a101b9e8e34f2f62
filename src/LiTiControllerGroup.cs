/*
 * Groups the LiTiController children of one level page, counts which of them are switched on and
 * which are right, and turns that into a score and a jump to another level. Start gives each child
 * a back reference to this group. The checks all read the same controllers array, so they need
 * Start to have run first. NextLevel is reached from LiTiManager when CanNextLevel is set; it
 * starts a coroutine that reports the score through LiTiManager.SetScore and then asks LiTiManager
 * to load RightToNextLevel or ErrorToNextLevel.
 */
using UnityEngine;
using System.Collections;

public class LiTiControllerGroup : MonoBehaviour
{
    public string GroupName;
    public int MaxActiveController = 4;
    public bool CanNextLevel;

    public int ScoreRequired = 1000;
    public int RightToNextLevel;
    public int ErrorToNextLevel;

    public string ScoreType;
    public bool ScoreFinish;
    public float DelayNextLevel = 3f;

    protected LiTiController[] controllers;

    void Start()
    {
        controllers = GetComponentsInChildren<LiTiController>();

        foreach (LiTiController controller in controllers)
        {
            controller.Group = this;
        }
    }

    /// <summary>
    /// True while fewer than MaxActiveController checks are shown: 3 of 4 active gives true, 4
    /// gives false.
    /// </summary>
    public bool CanActiveController()
    {
        return ActiveControllerCount() < MaxActiveController ? true : false;
    }

    /// <summary>
    /// A controller counts as active when its Check object is active itself, whatever the state of
    /// its parents.
    /// </summary>
    public int ActiveControllerCount()
    {
        int activeCount = 0;
        foreach (LiTiController controller in controllers)
        {
            if (controller.Check.gameObject.activeSelf)
            {
                ++activeCount;
            }
        }

        return activeCount;
    }

    /// <summary>
    /// Passes only with exactly MaxActiveController active controllers that are all right; inactive
    /// controllers are ignored even when wrong.
    /// </summary>
    public bool ControllerAllRight()
    {
        if (ActiveControllerCount() != MaxActiveController)
        {
            return false;
        }

        foreach (LiTiController controller in controllers)
        {
            if (controller.Check.gameObject.activeSelf && !controller.IsRight)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns the lowest Score among active, right controllers. With ScoreRequired 1000, scores
    /// 400 and 1000 give 400, but 400 and 800 give int.MaxValue because none hits the target
    /// exactly. With ScoreRequired -1 the minimum is returned as is, and it stays int.MaxValue when
    /// no controller qualifies.
    /// </summary>
    public int ControllerScore()
    {
        int score = int.MaxValue;
        bool required = ScoreRequired == -1 ? true : false; // 无需达标

        foreach (LiTiController controller in controllers)
        {
            if (controller.Check.gameObject.activeSelf && controller.IsRight)
            {
                if (ScoreRequired != -1 && controller.Score == ScoreRequired) // 需要达标
                {
                    required = true;
                }

                if (controller.Score < score)
                {
                    score = controller.Score;
                }
            }
        }

        return required ? score : int.MaxValue;
    }

    /// <summary>
    /// Maps the int.MaxValue sentinel to the fixed explanation text, and any other score to its
    /// number as a string.
    /// </summary>
    public string ControllerScoreToExplain()
    {
        int score = ControllerScore();

        string scoreToExplain = "没有立体视";
        if (score != int.MaxValue)
        {
            scoreToExplain = score.ToString();
        }

        return scoreToExplain;
    }

    public void NextLevel()
    {
        // With nothing selected the call is ignored and the level stays.
        if (ActiveControllerCount() == 0)
        {
            return;
        }

        StartCoroutine("NextLeveling");
    }

    IEnumerator NextLeveling()
    {
        // On success the score page is shown, and the delay runs, only when ScoreFinish is set. On
        // failure the page is always shown and the delay always runs before ErrorToNextLevel is
        // loaded.
        if (ControllerAllRight())
        {
            UnitySingleton<LiTiManager>.Instance.SetScore(ScoreType, ControllerScoreToExplain(), ScoreFinish);

            if (ScoreFinish)
            {
                yield return new WaitForSeconds(DelayNextLevel);
            }

            UnitySingleton<LiTiManager>.Instance.NextLevel(RightToNextLevel);
        }
        else
        {
            UnitySingleton<LiTiManager>.Instance.SetScore(ScoreType, ControllerScoreToExplain(), true);

            yield return new WaitForSeconds(DelayNextLevel);

            UnitySingleton<LiTiManager>.Instance.NextLevel(ErrorToNextLevel);
        }
    }
}
