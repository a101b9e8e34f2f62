/*
 * Spawns letter items and prefers the letter WordManager picks. Start indexes ModelInfos by
 * ModelName and keeps the first of any duplicate names, and FindItemModelInfo uses that table. The
 * equal-chance path spawns the picked letter's model, and falls back to a uniform random entry
 * when no letter is given or the letter has no model.
 */
using UnityEngine;
using System.Collections.Generic;

public class LetterSpawner : ItemSpawner
{
    protected Dictionary<string, ItemModelInfo> ModelInfoDic = new Dictionary<string, ItemModelInfo>();

    protected override void Start()
    {
        // The base Start runs first, so the spawner is registered by name and its pool is set
        // before the table is built.
        base.Start();
        for (int i = 0; i < ModelInfos.Length; i++)
        {
            ItemModelInfo modeInfo = ModelInfos[i];
            if(ModelInfoDic.ContainsKey(modeInfo.ModelName))
            {
                Debug.LogWarning("LetterSpawner Has Repeat Letter.");
            }
            else
            {
                ModelInfoDic.Add(modeInfo.ModelName, modeInfo);
            }
        }
    }

    /// <summary>
    /// Used only when MaxRandomValue is 0 or less, because RandomCreate takes the weighted path
    /// otherwise.
    /// </summary>
    protected override Transform RandomByAverage(Transform parent)
    {
        string letter = WordManager.Instance.RandomLetter();
        if (!string.IsNullOrEmpty(letter))
        {
            ItemModelInfo itemModelInfo = FindItemModelInfo(letter);
            if(itemModelInfo != null)
            {
                return PoolManagerHelper.SelfSpawn(Pool, itemModelInfo.ModelPath, parent, itemModelInfo.ModelName, true);
            }
        }

        return base.RandomByAverage(parent);
    }

    /// <summary>
    /// Names missing from the table give null, and only entries present when Start ran can be
    /// found.
    /// </summary>
    public override ItemModelInfo FindItemModelInfo(string modelName)
    {
        if (ModelInfoDic.ContainsKey(modelName))
        {
            return ModelInfoDic[modelName];
        }

        return null;
    }
}
