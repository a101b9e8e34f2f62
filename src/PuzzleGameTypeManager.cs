/*
 * Tracks one PuzzleGameTypeHelper per game id and reacts to two dispatched events. On GameSelect
 * for a game whose images are still loading, it shows the ChaoShiLi loading screen, waits for the
 * helper, then sends GameSelect again and closes the screen. On BoardStartGame it loads the
 * unfiltered source image of the chosen puzzle into SourceImageMaterial.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PuzzleGameTypeManager : UnitySingleton<PuzzleGameTypeManager>
{
    public Material SourceImageMaterial;

    public Dictionary<int, PuzzleGameTypeHelper> puzzleGameTypeHelpers = new Dictionary<int, PuzzleGameTypeHelper>();
    // Use this for initialization
    void Start()
    {
        EventDispatcher.Add(EventName.GameSelect, GameSelect);
        EventDispatcher.Add(EventName.BoardStartGame, BoardStartGame);
    }

	

    public void Register(int id, PuzzleGameTypeHelper helper)
    {
        // Registering an id again replaces the earlier helper.
        if (puzzleGameTypeHelpers.ContainsKey(id))
        {
            puzzleGameTypeHelpers.Remove(id);
        }
        puzzleGameTypeHelpers.Add(id, helper);
    }

    public void Unregister(int id)
    {
        if (puzzleGameTypeHelpers.ContainsKey(id))
        {
            puzzleGameTypeHelpers.Remove(id);
        }
    }

    public bool IsLoadComplete(int id)
    {
        if (!puzzleGameTypeHelpers.ContainsKey(id))
        {
            return false;
        }
        return puzzleGameTypeHelpers[id].LoadComplete;
    }

    private void GameSelect(object[] args)
    {
        // The first event argument must be a boxed int game id, or the cast throws.
        int gameId = (int)args[0];
        StartCoroutine(GameSelecting(gameId));
    }

    private IEnumerator GameSelecting(int gameId)
    {
        // Unknown or already loaded games are skipped, which also ends the second pass caused by
        // the GameSelect sent below.
        if (!puzzleGameTypeHelpers.ContainsKey(gameId) || puzzleGameTypeHelpers[gameId].LoadComplete)
        {
            yield break;
        }
        //等待加载完毕
        LoadLevelManager.DoLoadingLevelStart("ChaoShiLi", true);
        var helper = puzzleGameTypeHelpers[gameId];
        while (!helper.LoadComplete)
        {
            // Polls once per fixed update until the helper finishes loading.
            yield return new WaitForFixedUpdate();
        }
        // This manager is itself subscribed to GameSelect, so it re-enters GameSelect, but the
        // helper is now complete and that pass ends at once.
        EventDispatcher.SendEvent(EventName.GameSelect, gameId);
        LoadLevelManager.DoLoadingLevelClose("ChaoShiLi", true);
    }

    private void BoardStartGame(object[] args)
    {
        if (SourceImageMaterial == null)
        {
            return;
        }
        if (!puzzleGameTypeHelpers.ContainsKey(Game.gameID))
        {
            return;
        }
        var helper = puzzleGameTypeHelpers[Game.gameID];
        // Game.index selects by load order, which matches the order of the sprites in the helper's
        // gameType.images.
        var url = helper.SrcImageUrls.ElementAt(Game.index);
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        StartCoroutine(LoadSrcImage(url));
    }

    private IEnumerator LoadSrcImage(string url)
    {
        using (WWW www = new WWW(url))
        {
            yield return www;
            if (www.error == null)
            {
                // The material gets the file as loaded, without the Gabor or gray processing
                // applied to the sprites.
                SourceImageMaterial.mainTexture = www.texture;
            }
            else
            {
                Debug.LogWarning(string.Format("PuzzleGameTypeManager LoadSrcImage: {0} Error:{1}", url, www.error));
            }
        }
    }
}
