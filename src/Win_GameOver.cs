/*
 * Game over window offering four choices: the main menu, replaying the same picture, playing the
 * next picture, or returning to the game's menu.
 */
using UnityEngine;

public class Win_GameOver : MonoBehaviour
{

    void Awake()
    {
    }

    void Start()
    {
        UIRoot.Show(gameObject);
    }

    public void BackMainMenu()
    {
        UIRoot.CloseAll();
        UIRoot.Load(WindowName.Win_MainMenu);
    }

    public void Replay()
    {
        UIRoot.Close(gameObject);
        EventDispatcher.SendEvent(EventName.BoardStartGame, new object[] { Game.image, Game.index });
    }

    public void NextPic()
    {
        UIRoot.Close(gameObject);
        int index;
        // Game's picture and index are updated first, so a later Replay uses the new picture;
        // after the last picture it wraps to the first.
        Game.image = Content.currentGame.GetNextPic(Game.image, out index);
        Game.index = index;
        EventDispatcher.SendEvent(EventName.BoardStartGame, new object[] { Game.image, index });
    }

    public void BackGameMenu()
    {
        EventDispatcher.SendEvent(EventName.GameSelect, new object[] { Game.gameID });
    }
}
