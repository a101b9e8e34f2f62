/*
 * Keeps a UI toggle group in step with Puzzle3DManager. On Start it switches on the toggle whose
 * name matches the manager's saved CurrentToggleName. On disable it reads which toggle is on and
 * calls the matching camera mode, so the mode changes when the group closes, not when a toggle is
 * clicked. Without a manager instance the group hides itself at Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Puzzle3DToggleGroup : UnitySingleton<Puzzle3DToggleGroup>
{

    IEnumerable<Toggle> toggleGroup;
    private void Start()
    {
        Debug.Log("Puzzle3DToggleGroup OnEnable");
        // Deactivating here also fires OnDisable, which returns early because toggleGroup is still
        // null.
        if (Puzzle3DManager.Instance == null)
        {
            gameObject.SetActive(false);
            return;
        }
        DelayActiveToggle();
    }

    private void DelayActiveToggle()
    {
        if (toggleGroup == null)
        {
            // Every toggle of the group, so the saved mode can be switched on.
            toggleGroup = GetComponentsInChildren<Toggle>();
        }
        if (toggleGroup == null)
        {
            return;
        }
        // Only the first toggle with a matching name is switched on; if CurrentToggleName was
        // never set, none matches and the toggles stay as they were.
        foreach (Toggle item in toggleGroup)
        {
            if (item.name == Puzzle3DManager.Instance.CurrentToggleName)
            {
                item.isOn = true;
                break;
            }
        }
    }

    private void OnDisable()
    {
        Debug.Log("Puzzle3DToggleGroup OnDisable");
        if (Puzzle3DManager.Instance == null || toggleGroup == null)
        {
            return; ;
        }
        // Only the first toggle that is on is applied; a name other than the two known ones does
        // nothing.
        foreach (Toggle item in toggleGroup)
        {
            if (item.isOn)
            {
                switch (item.name)
                {
                    case "FenKaiToggle":
                        Puzzle3DManager.Instance.FenKai();
                        break;
                    case "FuChouToggle":
                        Puzzle3DManager.Instance.FuCou();
                        break;
                    default:
                        break;
                }
                break;
            }
        }
    }

}
