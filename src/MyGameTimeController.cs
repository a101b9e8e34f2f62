/*
 * Counts down a remaining time in whole seconds and, when it reaches 0, switches to
 * RemainTimeEndToGameStateName. SetRemainTime sets the value and restarts a single Timeing
 * coroutine. That coroutine lowers the value once a second, but only while GameManager.IsPlaying
 * is true. Notify pushes each value to the text and to the listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 时间控件
public class MyGameTimeController : UnitySingleton<MyGameTimeController>, IGameCallback
{
    private int remainTime;

    public int MaxTimeCount = 500;
    public Text ShowTimeText;

    public String RemainTimeEndToGameStateName = "/Main/Gameing/Sleep";

    public Action<int> UpdateTimeCount;

    // Use this for initialization
    void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {

    }

    public MonoBehaviour GetBehaviour()
    {
        return this;
    }

    public void OnGamePlay()
    {
        // A MaxTimeCount of 0 or less leaves the timer untouched when play starts.
        if (MaxTimeCount > 0)
        {
            SetRemainTime(MaxTimeCount);
        }
    }

    public void OnGameStop()
    {
        // Stops the counting but keeps the current remainTime.
        StopCoroutine("Timeing");
    }

    void Notify()
    {
        if (UpdateTimeCount != null)
        {
            UpdateTimeCount(remainTime);
        }

        if (ShowTimeText != null)
        {
            ShowTimeText.text = remainTime.ToString();
        }

        // 时间到
        if (remainTime == 0)
        {
            // Runs on every Notify that sees 0, so SetRemainTime(0) switches state at once. A
            // negative value never triggers it and never starts the countdown loop.
            GameStateHelper.ChangeGameState(RemainTimeEndToGameStateName);
        }
    }

    public void SetRemainTime(int time)
    {
        remainTime = time;
        Notify();

        // Stopping first keeps only one countdown running when the time is reset.
        StopCoroutine("Timeing");
        StartCoroutine("Timeing");
    }

    IEnumerator Timeing()
    {
        // The loop ends when the count reaches zero.
        while (remainTime > 0)
        {
            yield return new WaitForSeconds(1);

            // While the game is paused the loop keeps waiting without counting, so paused time is
            // not charged.
            if (GameManager.IsPlaying)
            {
                --remainTime;

                Notify();
            }
        }
    }
}
