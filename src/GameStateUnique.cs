/*
 * Keeps at most one child state active. Entering a child leaves the previous one, and leaving this
 * state also leaves its active child.
 */
using UnityEngine;

public class GameStateUnique : GameState {
    public bool CanReEnter;

    /// <summary>
    /// Returns false, without leaving anything, when the requested child is already the last one
    /// entered and CanReEnter is off.
    /// </summary>
    protected override bool AfterEnterChildState(string stateName) {
        if (LastEnterState != null) {
            if (LastEnterState.name == stateName) {
                if(!CanReEnter) {
                    return false;
                }
            }
            LastEnterState.Leave();
        }
        return true;
    }

    protected override void OnLeave() {
        base.OnLeave();
        if (LastEnterState != null) {
            LastEnterState.Leave();
            LastEnterState = null;
        }
    }
}
