/*
 * Shows text prompts in a panel and reads their settings from a JSON file. ReadConfig runs from
 * Start and fills PromptConfig; without the file, config stays null and every lookup finds
 * nothing. SurplusPrompt warns when a remaining count drops to a configured threshold. The XunLian
 * calls time one training session against MaxXunLianTime.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class PromptSurplus
{
    public string Name;
    public int Surplus;
    public string Prompt;
}

[Serializable]
public class PromptConfig
{
    /// <summary>
    /// Entries are matched by Name, and the first match wins.
    /// </summary>
    public PromptSurplus[] Surplus;

    public float MaxXunLianTime;
    public string MaxXunLianPrompt;
}

// 提示管理
public class PromptManager : UnitySingleton<PromptManager>
{
    public string filePath = "../Config/Prompt.txt";

    public GameObject PromptPanel;
    public Text PromptText;
    public Button PromptOkButton;

    private PromptConfig config;

    private bool isXunLian;
    private float beginXunLian;

	void Start ()
    {
        ReadConfig();

        PromptOkButton.onClick.AddListener(OnPromptOkClick);
	}

    public void ReadConfig()
    {
        // filePath is relative to Application.dataPath, so the default points to a Config folder
        // one level above it.
        string configPath = Application.dataPath + "/" + filePath;

        if (!File.Exists(configPath))
        {
            return;
        }

        StreamReader sr = new StreamReader(configPath);
        string json = sr.ReadToEnd();
        sr.Close();

        // JsonUtility fills fields by name, so the file's keys must match Surplus, MaxXunLianTime
        // and MaxXunLianPrompt.
        config = JsonUtility.FromJson<PromptConfig>(json);
    }

    void OnPromptOkClick()
    {
        PromptText.text = string.Empty;
        PromptPanel.SetActive(false);
    }

    // 提示
    public void Prompt(string prompt)
    {
        PromptText.text = prompt;
        PromptPanel.SetActive(true);
    }

    public PromptSurplus GetPromptSurplus(string surplusName)
    {
        if (config == null || config.Surplus == null || config.Surplus.Length == 0)
        {
            return null;
        }

        foreach (PromptSurplus surplus in config.Surplus)
        {
            if (surplus.Name == surplusName)
            {
                return surplus;
            }
        }

        return null;
    }

    // 剩余数量提示
    public void SurplusPrompt(string surplusName, int surplus)
    {
        PromptSurplus promptSurplus = GetPromptSurplus(surplusName);
        if (promptSurplus == null)
        {
            return;
        }

        // The prompt shows only at or below the threshold. With Surplus 3, a count of 5 shows
        // nothing and a count of 2 shows the prompt.
        if (surplus > promptSurplus.Surplus)
        {
            return;
        }

        // The format receives the configured threshold, not the passed count, so {0} reads 3 in
        // that example.
        Prompt(string.Format(promptSurplus.Prompt, promptSurplus.Surplus));
    }

    // 开始训练
    public void BeginXunLian()
    {
        // A repeated begin keeps the first start time, so the session is not extended.
        if (isXunLian)
        {
            return;
        }

        isXunLian = true;
        // Time.time is scaled game time, so changes to the time scale stretch or shrink the limit.
        beginXunLian = Time.time;
    }

    // 结束训练
    public void EndXunLian()
    {
        isXunLian = false;
    }

    /// <summary>
    /// True only while training and under MaxXunLianTime seconds; with no config file there is no
    /// time limit.
    /// </summary>
    public bool CanXunLian()
    {
        if (!isXunLian)
        {
            return false;
        }

        if (config == null || Time.time - beginXunLian < config.MaxXunLianTime)
        {
            return true;
        }

        return false;
    }

    public void MaxXunLianPrompt()
    {
        // This needs a loaded config.
        Prompt(config.MaxXunLianPrompt);
    }
}
