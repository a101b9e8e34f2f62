/*
 * Switches between two stereoscopic camera objects, keeping one active and the other inactive, and
 * records the name of the matching toggle so the toggle group can restore the selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class Puzzle3DManager : UnitySingleton<Puzzle3DManager>
{
    public GameObject StereoscopicMainCamera1;//分开
    public GameObject StereoscopicMainCamera2;//聚焦

    public string CurrentToggleName { get; set; }

    public void FenKai()
    {
        Debug.Log("Puzzle3DManager FenKai.");
        StereoscopicMainCamera1.SetActive(true);
        StereoscopicMainCamera2.SetActive(false);
        // Must equal the toggle object name that Puzzle3DToggleGroup matches.
        CurrentToggleName = "FenKaiToggle";
    }

    public void FuCou()
    {
        Debug.Log("Puzzle3DManager FuCou.");
        StereoscopicMainCamera1.SetActive(false);
        StereoscopicMainCamera2.SetActive(true);
        // Must equal the toggle object name matched in Puzzle3DToggleGroup, spelled FuChouToggle
        // here.
        CurrentToggleName = "FuChouToggle";
    }

}
