/*
 * Calls GameManager.Play on entering its game state and GameManager.Stop on leaving, so every
 * listed callback is told about both.
 */
using UnityEngine;
using System.Collections;

public class GamePlayAction : GameStateAction
{
    [SerializeField]
    private float delayPlay = 0.1f;

    protected override void OnEnter()
    {
        GameManager.Play();
    }

    protected override void OnLeave()
    {
        GameManager.Stop();
    }

    IEnumerator DelayPlay()
    {
        yield return new WaitForSeconds(delayPlay);
        GameManager.Play();
    }
}
