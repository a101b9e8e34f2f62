/*
 * Registers named pools of item prefabs and spawns from them by chance. Each ItemSpawner adds
 * itself in Start to a static name table. The static RandomCreate, SelfSpawn and SelfDespawe look
 * a spawner up by name and work through PoolManagerHelper on its SpawnPool. RandomCreate picks by
 * weight when MaxRandomValue is positive and with equal chance otherwise. Each ItemModelInfo pairs
 * a prefab path with a weight and a name taken from the path.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

[System.Serializable]
public class ItemModelInfo
{
    public string ModelPath;
    /// <summary>
    /// N/MaxRandomValue
    /// </summary>
    public int RandomValue;

    string modelName;
    public string ModelName
    {
        get
        {
            if (string.IsNullOrEmpty(modelName))
            {
                // The name is the text after the last slash and is cached, so Items/Apple gives
                // Apple, and a path with no slash is used whole because LastIndexOf returns -1.
                modelName = ModelPath.Substring(ModelPath.LastIndexOf('/') + 1);
            }

            return modelName;
        }
        private set
        {
            modelName = value;
        }
    }
}

public class ItemSpawner : MonoBehaviour
{
    public SpawnPool Pool;

    public string SpwanerName;
    /// <summary>
    /// Shared by every spawner, so names must be unique, and a name cannot be found until its
    /// spawner's Start has run.
    /// </summary>
    protected static Dictionary<string, ItemSpawner> spawners = new Dictionary<string, ItemSpawner>();

    public int MaxRandomValue;

    public ItemModelInfo[] ModelInfos;

    protected virtual void Start()
    {
        if (Pool == null)
        {
            Pool = GetComponent<SpawnPool>();
        }

        // An empty or already taken name is not registered, and the static calls will not reach
        // this spawner by that name.
        if (SpwanerName == string.Empty || spawners.ContainsKey(SpwanerName))
        {
            Debug.LogWarning("ItemSpawner SpwanerName is null or repeat!");
        }
        else
        {
            spawners.Add(SpwanerName, this);
        }
    }

    void OnDestroy()
    {
        // Only the registered instance removes its name; a rejected duplicate leaves it.
        if (spawners.ContainsKey(SpwanerName) && spawners[SpwanerName] == this)
        {
            spawners.Remove(SpwanerName);
        }
    }

    public static Transform RandomCreate(string spawnerName, Transform parent)
    {
        if (!spawners.ContainsKey(spawnerName))
        {
            Debug.LogWarning(string.Format("ItemSpawner RandomCreate Not Found: {0}/{1}", spawnerName, parent.name));
            return null;
        }

        ItemSpawner itemSpawner = spawners[spawnerName];
        Transform spawnInstance = null;

        // MaxRandomValue above 0 chooses by weight, and 0 or less gives each entry an equal
        // chance.
        if (itemSpawner.MaxRandomValue > 0)
        {
            spawnInstance = itemSpawner.RandomByValue(parent);
        }
        else
        {
            spawnInstance = itemSpawner.RandomByAverage(parent);
        }

        return spawnInstance;
    }

    public static Transform SelfSpawn(string spawnerName, string prefabPath, Transform parent)
    {
        if (!spawners.ContainsKey(spawnerName))
        {
            Debug.LogWarning(string.Format("ItemSpawner SelfDespawe Not Found: {0} / {1}", spawnerName, parent.name));
            return null;
        }

        ItemSpawner itemSpawner = spawners[spawnerName];
        // The pool is the named spawner's, and parent is passed on as the new instance's parent.
        return PoolManagerHelper.SelfSpawn(itemSpawner.Pool, prefabPath, parent, string.Empty, true);
    }

    public static void SelfDespawe(string spawnerName, Transform instance)
    {
        // An unknown spawner name only logs a warning, and the instance is left as it is.
        if (!spawners.ContainsKey(spawnerName))
        {
            Debug.LogWarning(string.Format("ItemSpawner SelfDespawe Not Found: {0} / {1}", spawnerName, instance.name));
            return;
        }

        ItemSpawner itemSpawner = spawners[spawnerName];
        PoolManagerHelper.SelfDespawn(itemSpawner.Pool, instance);
    }

    protected virtual Transform RandomByValue(Transform parent)
    {
        // One draw of 0 to MaxRandomValue-1, and each entry takes the next RandomValue numbers. With
        // MaxRandomValue 100 and RandomValue 30, the entry wins with a 30/100 chance.
        int randomValue = Random.Range(0, MaxRandomValue);
        // Entries are tried in array order. With MaxRandomValue 100 and weights 30 and 50, a draw
        // of 40 skips the first entry because 40 is at least 30, drops to 10 and picks the second
        // entry, while draws of 80 to 99 pick neither.
        for (int i = 0; i < ModelInfos.Length; i++)
        {
            ItemModelInfo modelInfo = ModelInfos[i];
            if (randomValue < modelInfo.RandomValue)
            {
                return PoolManagerHelper.SelfSpawn(Pool, modelInfo.ModelPath, parent, modelInfo.ModelName, true);
            }
            randomValue -= modelInfo.RandomValue;
        }

        // When the draw falls past every entry's share, nothing is spawned.
        return null;
    }

    /// <summary>
    /// An empty ModelInfos gives null. Otherwise each entry has the same chance, one in four with
    /// four entries.
    /// </summary>
    protected virtual Transform RandomByAverage(Transform parent)
    {
        if(ModelInfos.Length == 0)
        {
            return null;
        }

        int index = Random.Range(0, ModelInfos.Length);
        ItemModelInfo modelInfo = ModelInfos[index];
        return PoolManagerHelper.SelfSpawn(Pool, modelInfo.ModelPath, parent, modelInfo.ModelName, true);
    }

    /// <summary>
    /// Searches in array order and returns the first entry whose name matches, or null.
    /// </summary>
    public virtual ItemModelInfo FindItemModelInfo(string modelName)
    {
        for (int i = 0; i < ModelInfos.Length; i++)
        {
            ItemModelInfo modelInfo = ModelInfos[i];
            if (modelInfo.ModelName == modelName)
            {
                return modelInfo;
            }
        }

        return null;
    }
}
