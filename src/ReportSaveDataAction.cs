/*
 * When its game state is entered, asks the assigned object's IReportSaveData component to save,
 * skipping if either is missing.
 */
using UnityEngine;
public class ReportSaveDataAction : GameStateAction {
    public GameObject SaveDataObject;
    protected override void OnEnter()
    {
        if (SaveDataObject == null)
            return;
        var saveData = SaveDataObject.GetComponent<IReportSaveData>();
        if (saveData == null)
            return;
        saveData.SaveData();
    }
}
