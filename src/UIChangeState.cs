/*
 * Switches the game state to GameStateName when the Button on the same object is clicked. Without
 * a Button, nothing is hooked up.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIChangeState : MonoBehaviour
{
    public string GameStateName;
    protected Button button;
    void Start()
    {
        button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(OnMouseDown);
        }
    }

    void OnMouseDown()
    {
        GameStateHelper.ChangeGameState(GameStateName);
    }
}
