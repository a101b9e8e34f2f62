/*
 * Runs a one-second countdown shown in a UI Text and fires the static OnTimeEndCallback when it
 * reaches zero. Per-level durations come from a JSON "CountTimes" array, read into a list of
 * TimerCountTime. CountTime picks the entry for a 1-based level and restarts the countdown through
 * CheckStart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class TimerManager : UnitySingleton<TimerManager> 
{
    public static Action OnTimeEndCallback;

    public Text TimeText;
    private int currentTime;
	
    public void StartTime(int countTime)
    {
        if (countTime <= 0)
        {
            return;
        }

        currentTime = countTime;
        // The coroutine is started by name so StopTime can stop it with StopCoroutine using the
        // same string.
        StartCoroutine("Timing");
    }

    public void StopTime()
    {
        StopCoroutine("Timing");
        TimeText.gameObject.SetActive(false);
    }

    private IEnumerator Timing()
    {
        TimeText.text = currentTime.ToString();
        TimeText.gameObject.SetActive(true);
        // For a count of 3 the text shows 3, 2 and 1, each for one second, then hides, and the
        // callback runs about three seconds after the start.
        while (currentTime > 0)
        {
            TimeText.text = currentTime.ToString();
            yield return new WaitForSeconds(1.0f);
            currentTime--;
        }
        TimeText.gameObject.SetActive(false);

        if (OnTimeEndCallback != null)
        {
            OnTimeEndCallback();
        }
    }

    public static void CheckStart(int countTime)
    {
        if (Instance == null || countTime <= 0)
        {
            return;
        }

        // Stopping first keeps two Timing coroutines from counting down the shared currentTime at
        // once.
        Instance.StopTime();
        Instance.StartTime(countTime);
    }

    public static void CheckStop()
    {
        if (Instance == null)
        {
            return;
        }

        Instance.StopTime();
    }

    public static void ReadConfig(string filePath, ref List<TimerCountTime> countTimes)
    {
        string path = Application.dataPath + "/" + filePath;
        if (!File.Exists(path))
        {
            return;
        }

        // The list is cleared only after the file is known to exist, so a missing file keeps the
        // previous entries.
        countTimes.Clear();

        StreamReader sr = new StreamReader(path);
        var text = sr.ReadToEnd();
        sr.Close();

        JsonData jsonData = JsonMapper.ToObject<JsonData>(text);
        JsonData jsonCountTimes = jsonData["CountTimes"];
        int count = jsonCountTimes.Count;
        for (int i = 0; i < count; i++)
        {
            countTimes.Add(new TimerCountTime(jsonCountTimes[i]));
        }
    }

    public static void CountTime(int currentLevel, ref List<TimerCountTime> countTimes)
    {
        if (currentLevel > countTimes.Count)
        {
            return;
        }

        // Level 1 maps to index 0. A level beyond the list count starts nothing.
        CheckStart(countTimes.ElementAt(currentLevel - 1).CountTime);
    }
}
