/*
 * Records drag results per level. Each result switches the game state to Guan/<level>/Drag/Right
 * or Error and plays a sound, but only the first result of each level is scored. When errors reach
 * MaxErrorCount, it ends the run with Guan/Over and marks it failed, and after that SetLevel does
 * nothing. Otherwise SetLevel enters the level's state and tweens this object to the level's
 * position with DOTween. SaveData reports the count of levels answered right.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WallDragManager : UnitySingleton<WallDragManager>, IReportSaveData
{
    public WallDragLevel[] WallLevels;
    public int MaxErrorCount = 2;
    public float MoveDuration = 1;
    public Ease MoveEase = Ease.Linear;
    public GameState Controller;
    public AudioClip RightClip;
    public AudioClip ErrorClip;
    public Text ScoreText;

    protected Tweener tweener;

    int rightCount = 0;
    int errorCount = 0;
    bool isPass = true;

    public void CheckRight(string level)
    {
        if (Controller == null)
        {
            return;
        }
        Controller.ChangeGameState(string.Format("Guan/{0}/Drag/Right", level));
        if (UnitySingleton<SoundManager>.Instance != null &&
            RightClip != null)
        {
            UnitySingleton<SoundManager>.Instance.Play(RightClip);
        }

        var wallLevel = GetLevel(level);
        // Later drops on an already decided level still change the state and play the sound, but
        // leave the score alone.
        if (wallLevel != null && !wallLevel.IsSet)
        {
            wallLevel.IsRight = true;
            rightCount++;
            if (ScoreText != null)
            {
                ScoreText.text = rightCount.ToString();
            }
        }
    }

    public void CheckError(string level)
    {
        if (Controller == null)
        {
            return;
        }
        Controller.ChangeGameState(string.Format("Guan/{0}/Drag/Error", level));
        if (UnitySingleton<SoundManager>.Instance != null &&
            ErrorClip != null)
        {
            UnitySingleton<SoundManager>.Instance.Play(ErrorClip);
        }

        var wallLevel = GetLevel(level);
        if (wallLevel != null && !wallLevel.IsSet)
        {
            wallLevel.IsRight = false;
            errorCount++;
            // With the default MaxErrorCount of 2, the second level decided wrong ends the run.
            if (errorCount >= MaxErrorCount)
            {
                Debug.Log("WallDragManager CheckError Max Error Count, Over.");
                isPass = false;
                Controller.ChangeGameState("Guan/Over");
            }
        }
    }

    public void SetLevel(string level)
    {
        if (Controller == null || !isPass)
        {
            return;
        }
        Controller.ChangeGameState(string.Format("Guan/{0}", level));

        var wallLevel = GetLevel(level);
        if (wallLevel != null)
        {
            // The tween moves this object's local position, so the level positions are in the
            // parent's space.
            tweener = transform.DOLocalMove(wallLevel.LevelPosition, MoveDuration, false);
            tweener.SetEase(MoveEase);
        }
    }

    public WallDragLevel GetLevel(string levelName)
    {
        WallDragLevel findLeve = null;
        // The loop does not stop at a match, so with duplicate names the last one wins. No match
        // returns null.
        foreach (var wallLevel in WallLevels)
        {
            if (wallLevel.LevelName == levelName)
            {
                findLeve = wallLevel;
            }
        }

        return findLeve;
    }

    public void SaveData()
    {
        Debug.Log("WallDragManager SaveData.");
        UnitySingleton<ReportShiJueResult>.Instance.SaveData(rightCount.ToString());
    }
}
