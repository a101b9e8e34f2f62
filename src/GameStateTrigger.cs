/*
 * Runs a set of GameStateAction components when one named state is entered or left. It subscribes
 * to the static GameStateHelper notifications and compares each state's full name with
 * TrackerGameStateName. On a match it calls Enter or Leave on every action.
 */
using UnityEngine;

public class GameStateTrigger : MonoBehaviour {
    public string TrackerGameStateName;
    public GameStateAction[] Actions;

    private void Start() {
        // When nothing is set in the inspector, the actions are collected from this GameObject.
        if(Actions.Length == 0) {
            Actions = GetComponents<GameStateAction>();
        }
        GameStateHelper.OnEnterStateNotify += OnEnterStateNotify;
        GameStateHelper.OnLeaveStateNotify += OnLeaveStateNotify;
    }

    /// <summary>
    /// Unsubscribes so the static events no longer call into a destroyed object.
    /// </summary>
    private void OnDestroy() {
        GameStateHelper.OnEnterStateNotify -= OnEnterStateNotify;
        GameStateHelper.OnLeaveStateNotify -= OnLeaveStateNotify;
    }

    private void OnEnterStateNotify(GameState state) {
        if (TrackerGameStateName != state.GetFullStateName()) {
            return;
        }
        foreach (var action in Actions) {
            action.Enter();
        }
    }

    private void OnLeaveStateNotify(GameState state) {
        if (TrackerGameStateName != state.GetFullStateName()) {
            return;
        }
        foreach (var action in Actions) {
            action.Leave();
        }
    }
}
