/*
 * Loads a JSON "Words" list into WordItem objects and splits them by their IsRandom flag.
 * RandomWord draws from the random words, and the other words serve as an English-to-Chinese
 * lookup for EnToCn. Loading happens in Awake.
 */
using System.Linq;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class WordItem
{
	public WordItem(JsonData jsonData)
	{
		EN = (string)jsonData["EN"];
		CN = (string)jsonData["CN"];
        EnAudio = (string)jsonData["EnAudio"];
        CnAudio = (string)jsonData["CnAudio"];
        // IsRandom is read as a string and parsed with bool.Parse, so it must be "true" or "false"
        // in any letter case.
        IsRandom = bool.Parse((string)jsonData["IsRandom"]);
	}

	public string EN { get; protected set;}
	public string CN { get; protected set;}
	public string EnAudio { get; protected set;}
	public string CnAudio { get; protected set;}
	public bool IsRandom { get; protected set;}
}

public class WordConfig : UnitySingleton<WordConfig>
{
    public string filePath = "../Config/Word.txt";

	Dictionary<string, WordItem> randomWordItems = new Dictionary<string, WordItem>();
	Dictionary<string, WordItem> otherWordItems = new Dictionary<string, WordItem>();

	void Awake()
	{
		base.Awake();
		ReadConfig();
	}
	
    void ReadConfig()
    {
        StreamReader sr = new StreamReader(Application.dataPath + "/" + filePath);
        var text = sr.ReadToEnd();
		sr.Close();

		JsonData jsonData = JsonMapper.ToObject<JsonData>(text);
		JsonData jsonWords = jsonData["Words"];
		int count = jsonWords.Count;
		for (int i = 0; i < count; i++)
		{
			JsonData jsonItem = jsonWords[i];
			var wordItem = new WordItem(jsonItem);
            if(wordItem.IsRandom)
            {
                // For random words, a duplicate EN keeps the first entry and logs a warning. For
                // other words, a duplicate silently replaces the earlier entry.
                if (randomWordItems.ContainsKey(wordItem.EN))
			    {
				    Debug.LogWarning("WordConfig Add WorkItem Error, Repeated:" + wordItem.EN);
			    }
			    else
			    {
				    randomWordItems.Add(wordItem.EN, wordItem);
			    }
            }
            else
            {
                otherWordItems[wordItem.EN] = wordItem;
            }
		}
    }

	public WordItem RandomWord()
	{
		if(randomWordItems.Count == 0)
		{
			return null;
		}

		var min = 0;
		var max = randomWordItems.Count;
		// The int overload of Random.Range excludes max, so i runs from 0 to Count-1.
		var i = Random.Range(min, max);

        return randomWordItems.ElementAt(i).Value;
    }

    public string EnToCn(string en)
    {
        if(!otherWordItems.ContainsKey(en))
        {
            return string.Empty;
        }

        return otherWordItems[en].CN;
    }
}
