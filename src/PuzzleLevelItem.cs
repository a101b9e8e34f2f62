/*
 * Binds one UI toggle to a puzzle level: on Start it is switched on if its level matches the
 * current Game.piecesX, and switching it on later asks PuzzleLevelManager to set that level.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleLevelItem : MonoBehaviour
{
    public PuzzleLevelManager manager;
    public Toggle toggle;
    public PuzzleLevelManager.Level level = PuzzleLevelManager.Level.Level1;

    void Start()
    {
        if (toggle == null)
        {
            toggle = GetComponent<Toggle>();
        }
        if (toggle != null)
        {
            // Level values are piece counts, so with Game.piecesX = 3 the Level2 toggle starts on.
            if ((int)level == Game.piecesX)
            {
                toggle.isOn = true;
            }
            else
            {
                toggle.isOn = false;
            }
            // The listener is added after isOn is set, so the starting state does not trigger a
            // selection.
            toggle.onValueChanged.AddListener(OnValueChanged);
        }

        if (manager == null)
        {
            manager = GetComponentInParent<PuzzleLevelManager>();
        }
    }

    void OnValueChanged(bool isOn)
    {
        if (manager == null)
        {
            return;
        }
        // In a toggle group the toggle turning off also reports here; only the one turning on
        // selects.
        if (!isOn)
        {
            return;
        }
        manager.SelectLevel(level);
    }
}
