/*
 * Walks the child states in sortedStates one at a time by position, entering each through
 * EnterChildState. currentStateIndex is -1 before anything is entered. Next and PrevGameState move
 * it, wrapping at the ends when Loop is set, and EnterGameState ignores any index outside the
 * list.
 */
using System.Linq;
using UnityEngine;

public class GameStateSerialUnique : GameStateUnique {

    public bool Loop;
    /// <summary>
    /// -1 means no state has been entered yet.
    /// </summary>
    private int currentStateIndex = -1;

    /// <summary>
    /// Leaves the active child and returns to the not-started position.
    /// </summary>
    public void ResetGameState() {
        currentStateIndex = -1;
        if (LastEnterState != null) {
            LastEnterState.Leave();
        }
        LastEnterState = null;
    }

    /// <summary>
    /// Example with three states at index 2: Next makes it 3. With Loop it wraps to 0 and state 0
    /// is entered; without Loop it stays 3 and nothing is entered.
    /// </summary>
    public void NextGameState() {
        Next();
        EnterGameState(currentStateIndex);
    }

    /// <summary>
    /// Without Loop, going back from 0 gives -1, which EnterGameState ignores.
    /// </summary>
    public void PrevGameState() {
        currentStateIndex--;
        if (Loop) {
            if (currentStateIndex < 0) {
                currentStateIndex = sortedStates.Count - 1;
            }
        }
        EnterGameState(currentStateIndex);
    }

    /// <summary>
    /// Falls back to the first state when nothing has been entered or the index has run past the
    /// end.
    /// </summary>
    public void CurrentGameState() {
        if (currentStateIndex == -1 || currentStateIndex >= sortedStates.Count) {
            currentStateIndex = 0;
        }
        EnterGameState(currentStateIndex);
    }

    public void InitGameState() {
        currentStateIndex = 0;
        EnterGameState(currentStateIndex);
    }

    protected void EnterGameState(int index) {
        if (index < 0 || index >= sortedStates.Count)
            return;

        string stateName = sortedStates.ElementAt(index).Key;
        EnterChildState(stateName);
    }

    /// <summary>
    /// Calls Enter on the current state directly instead of through EnterChildState, then records
    /// it as LastEnterState.
    /// </summary>
    public void RePlay() {
        if (currentStateIndex < 0 || currentStateIndex >= sortedStates.Count) {
            return;
        }
        var state = sortedStates.ElementAt(currentStateIndex).Value;
        state.Enter();
        LastEnterState = state;
    }

    /// <summary>
    /// True up to and including the last index. With three states, index 2 still returns true.
    /// </summary>
    public bool CanNext() {
        return currentStateIndex < sortedStates.Count ? true : false;
    }

    public bool CanPrevious() {
        return currentStateIndex > 0 ? true : false;
    }

    public bool CanRePlay() {
        return  currentStateIndex >= 0 && currentStateIndex < sortedStates.Count ? true : false;
    }

    public void Next() {
        currentStateIndex++;
        if (Loop) {
            if (!CanNext()) {
                currentStateIndex = 0;
            }
        } else {
            if (!CanNext()) {
                return;
            }
        }
    }

    public int CurrentStateIndex() {
        return currentStateIndex;
    }

    /// <summary>
    /// Needs a valid index; ElementAt throws for -1 or for an index past the end.
    /// </summary>
    public GameState CurrentState() {
        return sortedStates.ElementAt(currentStateIndex).Value;
    }
}
