/*
 * Builds a lookup of the GameType components on its children. When a GameSelect event arrives and
 * that game has finished loading, it records the type in the static currentGame and opens the game
 * menu for it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Content : MonoBehaviour
{

    public Dictionary<int, GameType> games;

    public static GameType currentGame; // 当前游戏设置

    // Use this for initialization
    void Awake()
    {
        games = new Dictionary<int, GameType>();
        foreach (Transform trans in transform)
        {
            GameType gameType = trans.GetComponent<GameType>();
            // Each child needs a GameType with its own ID; Add throws on a duplicate key.
            games.Add(gameType.ID, gameType);
        }

        EventDispatcher.Add(EventName.GameSelect, GameSelect);
    }

    void GameSelect(object[] args)
    {
        int gameId = (int)args[0];
        if (!UnitySingleton<PuzzleGameTypeManager>.Instance.IsLoadComplete(gameId))
        {
            Debug.Log("Content GameSelect pass, not load complete");
            return;
        }

        //设置目前的游戏类型
        currentGame = games[gameId];

        //游戏选图完成
        UIRoot.Load(WindowName.Win_GameMenu, new object[] { currentGame });
    }
}
