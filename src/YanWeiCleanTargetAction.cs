/*
 * Entering this game state asks YanWeiManager to clear points and lines.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class YanWeiCleanTargetAction : GameStateAction
{
	protected override void OnEnter()
	{
		UnitySingleton<YanWeiManager>.Instance.CleanPointAndLine();		
	}
}
