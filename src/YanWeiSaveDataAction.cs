using UnityEngine;
using UnityEngine.EventSystems;

public class YanWeiSaveDataAction : GameStateAction
{
	protected override void OnEnter()
	{
		// Entering this state saves both eyes' results for the current patient's report.
		UnitySingleton<YanWeiManager>.Instance.SaveData();		
	}
}
