/*
 * Main menu window; choosing a game sends its number as a GameSelect event, then closes this
 * window.
 */
using UnityEngine;

public class Win_MainMenu : MonoBehaviour {

	// Use this for initialization
	void Start () {
        UIRoot.Show(gameObject);
    }

    public void SelectGame(int value)
    {
        EventDispatcher.SendEvent(EventName.GameSelect, new object[1] { value });

        UIRoot.Close(gameObject);
    }
}
