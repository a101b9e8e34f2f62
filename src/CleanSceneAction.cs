/*
 * On entering the state, waits DelayCleanTime seconds on a coroutine, then asks MySceneManager to
 * clean scene items except those named in KeepSceneNames.
 */
using UnityEngine;
using System.Collections;

public class CleanSceneAction : GameStateAction
{

    public string[] KeepSceneNames;
    public float DelayCleanTime = 1;
    protected override void OnEnter()
    {
        StartCoroutine("Clean");
    }

    IEnumerator Clean()
    {
        yield return new WaitForSeconds(DelayCleanTime);
        MySceneManager.Instance.CleanSceneItem(KeepSceneNames);
    }
}
