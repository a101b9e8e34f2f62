/*
 * Board window that shows itself and can return to the current game's menu.
 */
using UnityEngine;

public class Win_Board : MonoBehaviour
{
    void Start()
    {
        UIRoot.Show(gameObject);
    }

    public void BackGameMenu()
    {
        EventDispatcher.SendEvent(EventName.GameSelect, new object[] { Game.gameID });
    }
}
