/*
 * A state that records its own completion and reports it upward. Finish marks it done and tells a
 * parent task; when the parent is a GameStateSerialUnique it advances that parent to its next
 * state instead. A parent task finishes itself once all its child tasks, or all its action tasks,
 * are done, so completion can climb several levels.
 */
using UnityEngine;

public class GameStateTask : GameState{

    public bool IsFinish { get; protected set; }

    public virtual void Finish() {
        IsFinish = true;
        if(Parent != null && Parent is GameStateTask) {
            var parentTask = Parent as GameStateTask;
            parentTask.ChildStateFinish(this);
        }
        OnFinish();
    }

    public virtual void OnFinish() {
        var parentState = Parent as GameStateSerialUnique;
        if(parentState != null) {
            parentState.NextGameState();
        }
    }

    /// <summary>
    /// Children that are not tasks are ignored, and the first unfinished task ends the check early.
    /// </summary>
    public virtual void ChildStateFinish(GameStateTask state) {
        foreach (var v in sortedStates) {
            var childState = v.Value as GameStateTask;
            if(childState == null) {
                continue;
            }
            if(!childState.IsFinish) {
                return;
            }
        }
        Finish();
    }

    public virtual void ChildActionFinish() {
        foreach (var a in actions) {
            var action = a as GameStateActionTask;
            if(action != null) {
                if(!action.IsFinish) {
                    return;
                }
            }
        }
        Finish();
    }

    public virtual void Reset() {
        IsFinish = false;
    }

    /// <summary>
    /// Clears the finished flag before entering, so a re-entered task starts out unfinished.
    /// </summary>
    public override void Enter() {
        Reset();
        base.Enter();
    }
}
