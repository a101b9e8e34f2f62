/*
 * Holds one Type and Result pair. Entering its state registers it with YanWeiManager so that a
 * NotSee_CL message can apply it; a click applies it directly and then calls EnterGameState.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class YanWeiSetResultAction : EnterGameStateAction
{
    public GameObject TargetEventTrigger;
	public string Type;
	public string Result;

	private EventTrigger trigger;
    private EventTrigger.Entry entry;
		
	void Start ()
    {   
	}

	public virtual void OnClick(BaseEventData eventData)
	{
		Debug.Log(string.Format("YanWeiSetResultAction OnClick: {0}", name));
		// Result is stored only when Type is "Odd" or "Even"; EnterGameState runs either way.
		UnitySingleton<YanWeiManager>.Instance.SetYanWeiResult(Type, Result);
		EnterGameState();   
	}
		
	protected override void OnEnter()
	{
		UnitySingleton<YanWeiManager>.Instance.SetYanWeiSetResultAction(this);
	}

	protected override void OnLeave()
	{}
}
