using UnityEngine;
using UnityEngine.EventSystems;

public class YanWeiSaveDataAction : GameStateAction
{
	protected override void OnEnter()
	{
		// Entering this state loads the Splash scene, leaving the exam.
		UnitySingleton<YanWeiManager>.Instance.SaveData();		
	}
}
