/*
 * Builds small trees of GameObjects that carry GameState components, then drives them through
 * GameStateHelper and per-state ChangeGameState calls. It checks which states are entered, which
 * objects are active, and the order of notifications. State creates each node, and Action attaches
 * a RecordAction that writes into the shared log. Record subscribes the test's handlers to the
 * static enter, leave and loading events, and Dispose removes them again before the base teardown.
 * Tests that never call Record only see action entries in the log.
 */
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// The state machine every screen and game rests on: path resolution, entering ancestors without
/// re-entering states on the way, Unique re-entry, enter/leave order, and actions run only while entered.
/// </summary>
public class GameStateTests : EngineTest
{
    // Records what happens to it in a shared log; counts frames updated while entered.
    class RecordAction : GameStateAction
    {
        /// <summary>
        /// Action points this at the test's own list, so action entries and state notifications
        /// interleave in one ordered log.
        /// </summary>
        public List<string> Log;
        /// <summary>
        /// Counts OnUpdate calls. The enter/leave test expects 3 after two rounds of three frames,
        /// so updates must stop once the state is left.
        /// </summary>
        public int Updates;
        protected override void OnEnter() { Log.Add("action+" + name); }
        protected override void OnLeave() { Log.Add("action-" + name); }
        protected override void OnUpdate() { Updates++; }
    }

    /// <summary>
    /// xUnit builds a fresh instance per fact, so each test starts with an empty log.
    /// </summary>
    readonly List<string> log = new List<string>();

    T State<T>(string name, GameObject parent) where T : GameState
    {
        var go = new GameObject(name);
        // Non-root nodes start inactive, so an active child in the asserts can only come from
        // entering it; a null parent makes an active root.
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
            go.SetActive(false);
        }
        go.AddComponent<T>();
        return go.GetComponent<T>();
    }

    /// <summary>
    /// The recorder sits on the state's own object, so it follows exactly that state's enter and
    /// leave.
    /// </summary>
    RecordAction Action(GameState state)
    {
        var action = state.gameObject.AddComponent<RecordAction>();
        action.Log = log;
        return action;
    }

    /// <summary>
    /// Full paths are logged, so an entry such as "enter /Root/Game" shows where in the tree the
    /// change happened.
    /// </summary>
    void OnEnterState(GameState s) { log.Add("enter " + s.GetFullStateName()); }
    void OnLeaveState(GameState s) { log.Add("leave " + s.GetFullStateName()); }
    void OnLoadingStart(string scene) { log.Add("loading " + scene); }
    void OnLoadingClose(string scene) { log.Add("loaded " + scene); }

    /// <summary>
    /// These events are static and outlive the instance; without the matching removals in Dispose,
    /// later state changes would keep writing into this test's list.
    /// </summary>
    void Record()
    {
        GameStateHelper.OnEnterStateNotify += OnEnterState;
        GameStateHelper.OnLeaveStateNotify += OnLeaveState;
        LoadLevelManager.OnLoadingLevelStart += OnLoadingStart;
        LoadLevelManager.OnLoadingLevelClose += OnLoadingClose;
    }

    public override void Dispose()
    {
        GameStateHelper.OnEnterStateNotify -= OnEnterState;
        GameStateHelper.OnLeaveStateNotify -= OnLeaveState;
        LoadLevelManager.OnLoadingLevelStart -= OnLoadingStart;
        LoadLevelManager.OnLoadingLevelClose -= OnLoadingClose;
        base.Dispose();
    }

    [Fact]
    public void AbsolutePathEntersAncestorsAndUniqueShowsOneChild()
    {
        var app = State<GameState>("App", null);
        var patient = State<GameStateUnique>("Patient", app.gameObject);
        var main = State<GameState>("Main", patient.gameObject);
        var edit = State<GameState>("Edit", patient.gameObject);
        var prompt = State<GameState>("Prompt", app.gameObject);
        var saved = State<GameState>("SaveSuccess", prompt.gameObject);

        // The absolute path enters App and Patient on the way; Main, a sibling of Edit under the
        // Unique Patient, stays inactive.
        GameStateHelper.ChangeGameState("/App/Patient/Edit");
        Assert.True(app.IsEnter && patient.IsEnter && edit.IsEnter);
        Assert.True(edit.gameObject.activeInHierarchy);
        Assert.False(main.gameObject.activeSelf);
        Assert.Equal("/App/Patient/Edit", edit.GetFullStateName());

        // Switching between children of Patient leaves Edit and deactivates its object while Main
        // is shown.
        GameStateHelper.ChangeGameState("/App/Patient/Main");
        Assert.False(edit.IsEnter);
        Assert.False(edit.gameObject.activeSelf);
        Assert.True(main.IsEnter && main.gameObject.activeInHierarchy);

        // A plain parent keeps its other children: the patient panel stays under the prompt.
        GameStateHelper.ChangeGameState("/App/Prompt/SaveSuccess");
        Assert.True(saved.IsEnter && patient.IsEnter && main.IsEnter);

        // Missing states and roots change nothing.
        GameStateHelper.ChangeGameState("/App/Patient/Nope");
        // An unknown root is ignored like an unknown leaf, and previously entered states stay
        // entered.
        GameStateHelper.ChangeGameState("/Nope/Main");
        Assert.True(main.IsEnter && saved.IsEnter);
    }

    [Fact]
    public void RelativePathWithSeveralSegmentsDoesNotReenterStatesOnTheWay()
    {
        var controller = State<GameState>("Controller", null);
        var testKind = State<GameStateUnique>("TestKind", controller.gameObject);
        var left = State<GameState>("Left", testKind.gameObject);
        var end = State<GameState>("End", left.gameObject);
        var right = State<GameState>("Right", testKind.gameObject);
        Action(left);

        // The second call extends the first path, and the log holds Left's action entry only once,
        // so Left is neither left nor re-entered on the way to End.
        controller.ChangeGameState("TestKind/Left");
        controller.ChangeGameState("TestKind/Left/End");
        Assert.True(end.IsEnter);
        Assert.Equal(new[] { "action+Left" }, log);

        // Leaving through a sibling leaves the whole branch.
        controller.ChangeGameState("TestKind/Right");
        Assert.False(left.IsEnter || end.IsEnter);
        Assert.Equal(new[] { "action+Left", "action-Left" }, log);
    }

    [Fact]
    public void UniqueReentersTheSameChildOnlyWhenAllowed()
    {
        var root = State<GameState>("Root", null);
        var unique = State<GameStateUnique>("Guan", root.gameObject);
        var level = State<GameState>("Guan01", unique.gameObject);
        Action(level);

        // Repeating the path while Guan01 is already entered adds nothing to the log while
        // CanReEnter is false.
        root.ChangeGameState("Guan/Guan01");
        root.ChangeGameState("Guan/Guan01");
        Assert.Equal(new[] { "action+Guan01" }, log);

        // Once re-entry is allowed, the same path produces a leave followed by a fresh enter.
        unique.CanReEnter = true;
        root.ChangeGameState("Guan/Guan01");
        Assert.Equal(new[] { "action+Guan01", "action-Guan01", "action+Guan01" }, log);
        Assert.True(level.IsEnter);
    }

    [Fact]
    public void EnterGoesTopDownLeaveBottomUpAndActionsRunOnlyWhileEntered()
    {
        var root = State<GameState>("Root", null);
        var game = State<GameStateUnique>("Game", root.gameObject);
        var page = State<GameState>("Page01", game.gameObject);
        var check = State<GameState>("Check", page.gameObject);
        var over = State<GameState>("Over", game.gameObject);
        var action = Action(page);
        Record();

        GameStateHelper.ChangeGameState("/Root/Game/Page01/Check");
        // Ancestors are notified before descendants, and Page01's action starts before Page01's
        // own enter notification.
        Assert.Equal(new[] { "enter /Root", "enter /Root/Game", "action+Page01", "enter /Root/Game/Page01", "enter /Root/Game/Page01/Check" }, log);

        Engine.Step(3);
        Assert.Equal(3, action.Updates);

        log.Clear();
        // Leaving runs deepest first with the action ending before its state, and Game, the shared
        // parent, is neither left nor re-entered.
        root.ChangeGameState("Game/Over");
        Assert.Equal(new[] { "leave /Root/Game/Page01/Check", "action-Page01", "leave /Root/Game/Page01", "enter /Root/Game/Over" }, log);

        Engine.Step(3);
        Assert.Equal(3, action.Updates);
    }

    [Fact]
    public void EnterGameStateActionFindsASiblingLevelFromItsOwnState()
    {
        var root = State<GameState>("Root", null);
        var guan = State<GameStateUnique>("Guan", root.gameObject);
        var first = State<GameState>("Guan01", guan.gameObject);
        var second = State<GameState>("Guan02", guan.gameObject);
        // The action lives on Guan01 and names only Guan02, so the name has to resolve from its
        // own state to the sibling under Guan.
        var pass = first.gameObject.AddComponent<EnterGameStateAction>();
        pass.GameStateName = "Guan02";

        root.ChangeGameState("Guan/Guan01");
        pass.EnterGameState();
        Assert.True(second.IsEnter);
        Assert.False(first.IsEnter);
    }

    [Fact]
    public void LoadLevelActionLoadsItsSceneUnderTheAppBehindTheOverlayAndCleanUnloadsIt()
    {
        // FwApp gives App a scene manager and an inactive Game child whose LoadLevelAction names
        // FwGame.
        Engine.RegisterScene("FwApp", () =>
        {
            var app = new GameObject("App");
            app.AddComponent<GameState>();
            app.AddComponent<MySceneManager>();
            var game = new GameObject("Game");
            game.transform.SetParent(app.transform, false);
            game.SetActive(false);
            game.AddComponent<GameState>();
            game.AddComponent<LoadLevelAction>().LevelName = "FwGame";
        });
        Engine.RegisterScene("FwGame", () => new GameObject("GameRoot"));
        Load("FwApp");
        Record();

        GameStateHelper.ChangeGameState("/App/Game");
        Engine.Step(2);
        // Loading begins before Game's enter notification and is reported finished within the two
        // stepped frames.
        Assert.Equal(new[] { "enter /App", "loading FwGame", "enter /App/Game", "loaded FwGame" }, log.ToArray());
        Assert.NotNull(GameObject.Find("GameRoot"));
        Assert.NotNull(GameObject.Find("App"));

        // The name passed matches nothing in either scene, yet after two frames the loaded level's
        // root is gone while App remains.
        MySceneManager.Instance.CleanSceneItem(new[] { "Nothing" });
        Engine.Step(2);
        Assert.Null(GameObject.Find("GameRoot"));
        Assert.NotNull(GameObject.Find("App"));
    }
}
