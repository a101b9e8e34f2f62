/*
 * Enforces a usage limit on a published build. Start counts launches and stores today's date in
 * PlayerPrefs, quitting if the clock reads earlier than the last stored date. It then loads the
 * cached limit, and Query asks the limit URL for a fresh one, caching any good reply. When the
 * request fails, the cached limit is used instead. Limit then applies the result: a date limit is
 * rechecked every limitInterval seconds, while an open-count limit is checked once.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 一键发布程序限制功能
/// </summary>
public class ApplicationLimit : MonoBehaviour {

    public const string LimitUrl = "http://appmanager.example/limit?name=";
    public const string OpenCountKey = "OpenCount";
    public const string LastRunDateKey = "LastRunDate";
    public const string LastLimitTypeKey = "LastLimitType";
    public const string LastLimitValueKey = "LastLimitValue";

    /// <summary>
    /// 发布应用程序名称
    /// </summary>
    public string appName;

    /// <summary>
    /// 限制类型
    /// </summary>
    public LimitType limitType = LimitType.NoLimit;

    public string limitValue;

    /// <summary>
    /// 查询限制类型间隔(秒)
    /// </summary>
    public float limitInterval = 10;

    private int openCount;

	void Start ()
    {
        //次数统计
        openCount = PlayerPrefs.HasKey(OpenCountKey) ? PlayerPrefs.GetInt(OpenCountKey) : 0;
        openCount += 1;
        PlayerPrefs.SetInt(OpenCountKey, openCount);

        //运行日期比较
        DateTime now = DateTime.Today;
        if(PlayerPrefs.HasKey(LastRunDateKey))
        {
            var lastRunDate = DateTime.Parse(PlayerPrefs.GetString(LastRunDateKey));
            // A stored date later than today means the system clock was set back since the last
            // run.
            if(now < lastRunDate)
            {
                Debug.LogError("Modify date,quit");
                Application.Quit();
                return;
            }
        }
        PlayerPrefs.SetString(LastRunDateKey, now.ToString());

        if(PlayerPrefs.HasKey(LastLimitTypeKey))
        {
            limitType = (LimitType)PlayerPrefs.GetInt(LastLimitTypeKey);
        }

        if(PlayerPrefs.HasKey(LastLimitValueKey))
        {
            limitValue = PlayerPrefs.GetString(LastLimitValueKey);
        }

        // Query starts only after the cached values load, so a reply overwrites them; it starts
        // Limit itself.
        StartCoroutine("Query");
    }

    IEnumerator Query()
    {
        var url = LimitUrl + appName;
        WWW www = new WWW(url);
        yield return www;

        // A reply whose text is exactly error counts as a failure and leaves the cached limit in
        // place.
        if(string.IsNullOrEmpty(www.error) && www.text != "error")
        {
            var json = JsonMapper.ToObject<JsonData>(ModifyJsonText(www.text));
            // Both type and value must arrive as strings; a type of "2" becomes OpenCountLimit.
            var type = int.Parse((string)json["type"]);
            limitType = (LimitType)type;
            limitValue = (string)json["value"];
            PlayerPrefs.SetInt(LastLimitTypeKey, type);
            PlayerPrefs.SetString(LastLimitValueKey, limitValue);
        }
        else
        {
            Debug.LogWarning(string.Format("{0} get error.", url));
        }

        StartCoroutine("Limit");
    }

    IEnumerator Limit()
    {
        if(limitType == LimitType.DateLimit)
        {
            DateTime date;
            if (!DateTime.TryParse(limitValue, out date))
                yield break;

            while (true)
            {
                DateTime now = DateTime.Today;
                var span = date - now;
                // Days is 0 on the limit date itself, so the program keeps running until the
                // following day.
                if(span.Days < 0)
                {
                    ApplicationExit.Quit();
                }
                yield return new WaitForSeconds(limitInterval);
            }
        }
        else if(limitType == LimitType.OpenCountLimit)
        {
            int count;
            // openCount already includes this launch, so with a limit of 3 the third launch quits.
            if(int.TryParse(limitValue,out count) && openCount >= count)
            {
                 ApplicationExit.Quit();
            }
        }
    }

    string ModifyJsonText(string text)
    {
        string newText = text.Replace("&quot;", "\"");
        return newText;
    }

    public enum LimitType
    {
        NoLimit = 0,
        DateLimit = 1,
        OpenCountLimit = 2
    }
}
