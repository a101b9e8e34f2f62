/*
 * On entering its state, restarts the MyGameTimeController countdown at TotalTime seconds.
 */
using UnityEngine;

// 进入状态时设置剩余时间
public class MyGameTimeAction : GameStateAction
{
    public int TotalTime = 300;

    protected override void OnEnter()
    {
        UnitySingleton<MyGameTimeController>.Instance.SetRemainTime(TotalTime);
    }
}
