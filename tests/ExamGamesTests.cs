/*
 * Plays each examination game end to end inside the App scene. Exam creates a patient, tops up and
 * adds ten trainings, and starts the examination. OpenGame then loads the chosen game beside App,
 * and the test drives it with clicks, drags and simulated seconds. OpenReport unloads the game and
 * opens the patient's report so the test can check what was saved. Exam clears Engine.Errors just
 * before opening the game, so Exceptions only sees what the game logs. The link field is used only
 * by the headset test, through Send and Next.
 */
using System;
using System.Linq;
using ControllerStandIn;
using HealthEntities;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The examination games (JOBS.md P9, H9) as the App runs them: a patient with trainings left
/// starts an examination, the JianCha menu loads the game beside the App, the game is played through
/// its own objects, and the patient's latest report shows what it saved. The last test plays
/// KongJian, JingXi, SeJue and 1-1YanWei on the headset through the controller stand-in (port 10000).
/// </summary>
public class ExamGamesTests : EngineTest
{
    const string Drive = "e:\\";
    /// <summary>
    /// Field initializers run before the constructor body, so this holds the directory from before
    /// the switch to Root, and Dispose puts it back.
    /// </summary>
    readonly string oldCurrentDirectory = System.IO.Directory.GetCurrentDirectory();
    /// <summary>
    /// Null in every test except the headset one; Dispose checks for that.
    /// </summary>
    ControllerLink link;

    /// <summary>
    /// The base constructor has already created Root and reset the engine, so Root exists by the
    /// time it becomes the working directory.
    /// </summary>
    public ExamGamesTests()
    {
        System.IO.Directory.SetCurrentDirectory(Root);   // the top-up drive "e:\" is a folder here
        ClearPoolCaches();                               // static caches of prefabs a reset destroyed
    }

    /// <summary>
    /// The controller connection is closed first, while the engine is still up. Then the base
    /// resets the engine and deletes Root, and finally the working directory is restored.
    /// </summary>
    public override void Dispose()
    {
        if (link != null) link.Dispose();
        base.Dispose();
        System.IO.Directory.SetCurrentDirectory(oldCurrentDirectory);
    }

    // ---- helpers ----------------------------------------------------------------------------------

    static void Drag(string path, float dx, float dy) { Engine.Drag(Find(path), dx, dy); Engine.RunUntilIdle(); }
    // Unlike the shared Shown, a missing object is not shown (no assertion).
    new static bool Shown(string path) { GameObject go = Engine.FindPath(path); return go != null && go.activeInHierarchy; }
    /// <summary>
    /// Find asserts that the object exists, so a missing toggle fails the test instead of reading
    /// as off.
    /// </summary>
    static bool On(string path) { return Find(path).GetComponent<Toggle>().isOn; }
    /// <summary>
    /// Only logged errors whose text contains "Exception" count. Other error lines the game logs do
    /// not fail the tests.
    /// </summary>
    static string[] Exceptions() { return Engine.Errors.Where(e => e.Contains("Exception")).ToArray(); }

    /// <summary>
    /// Scans only the active rows of the patient table for the name Exam typed and returns that
    /// row's named child button. Throws when no row matches, for example if saving the patient
    /// failed.
    /// </summary>
    static GameObject Row(string button)
    {
        foreach (Transform row in Find("App/Patient/Main/Table").transform)
            if (row.gameObject.activeSelf && row.Find("NameText").GetComponent<Text>().text == "张三") return row.Find(button).gameObject;
        throw new InvalidOperationException("no row");
    }

    /// <summary>
    /// The prompt panel may or may not appear after a step. This uses the local Shown, so a panel
    /// that does not exist is simply skipped.
    /// </summary>
    static void OkPrompt() { if (Shown("App/PromptPanel")) Click("App/PromptPanel/OkButton"); }

    /// <summary>A new patient with ten trainings starts an examination; the menu loads the game.</summary>
    void Exam(string game)
    {
        // Each click below runs until idle, so every step sees the panels the previous one opened.
        Load("App");
        Engine.RunUntilIdle();
        Click("App/Toolbar/PatientButton");
        Click("App/Patient/Main/NewButton");
        Engine.Type(Find("App/Patient/Edit/Name"), "张三");
        Engine.Type(Find("App/Patient/Edit/BirthdayPicker/Input"), "2010-06-01");
        Click("App/Patient/Edit/SaveButton");
        Click("App/Prompt/SaveSuccess/OkButton");
        // Ten trainings are written to Drive first; the top-up button and its confirm panel then
        // take them in.
        Assert.True(UnitySingleton<TopUpManager>.Instance.WriteTopUp(Drive, 10));
        Click("App/Toolbar/TopUpButton");
        Click("App/ConfirmPanel/OkButton");
        OkPrompt();
        // The patient row's add-training flow asks for a count and then a confirmation; ten are
        // added.
        Click(Row("AddXunLianButton"));
        OkPrompt();
        Engine.Type(Find("App/AddXunLian/Main/CountInput"), "10");
        Click("App/AddXunLian/Main/OkButton");
        Click("App/AddXunLian/Comfirm/OkButton");
        // Starting the examination from the row opens the JianCha menu under MainMenu, from which
        // OpenGame picks a game.
        Click(Row("JianChaButton"));
        OkPrompt();
        Engine.Errors.Clear();   // from here on, what the game logs
        OpenGame(game);
    }

    static void OpenGame(string game)
    {
        // Both scenes must be loaded afterwards: the game is added next to App, not swapped in for
        // it.
        Click("MainMenu/UI/JianCha/Menu/" + game + "Button");
        Assert.True(SceneManager.GetSceneByName(game).isLoaded);
        Assert.True(SceneManager.GetSceneByName("App").isLoaded);
    }

    /// <summary>Back to the patients (the game is unloaded) and the patient's latest report.</summary>
    static void OpenReport(string game)
    {
        // Back must unload the game scene before the report can be opened from the patient row
        // again.
        Click("MainMenu/UI/JianCha/Menu/BackButton");
        Assert.False(SceneManager.GetSceneByName(game).isLoaded);
        Click(Row("ReportPreviewButton"));
        Assert.True(Shown("App/ReportPrint/UserInfo"));
    }

    /// <summary>The answer of an answer level whose picture differs (what the patient looks for).</summary>
    static GameObject Answer(string level, bool right)
    {
        // With right true this returns the first image whose sprite name starts with "Different";
        // with false, the first one that does not. First throws if no image qualifies.
        return Find(level + "/Answers").GetComponentsInChildren<Image>()
            .First(i => i.sprite.name.StartsWith("Different") == right).gameObject;
    }

    // ---- KongJian / JingXi ------------------------------------------------------------------------

    [Fact]
    public void KongJian_RightPicksScore_AWrongPickEndsAndStopsTheCountdown_ReportShowsTheCount()
    {
        Exam("KongJian");
        // The starting time comes from the game's config file copied into Root.
        Assert.Equal("30", Txt("/KongJian/Timer/TimeText"));   // Config/KongJian.txt
        Click(Answer("/KongJian/Guan/Guan01", true));
        Click(Answer("/KongJian/Guan/Guan02", true));
        Assert.Equal("2", Txt("/KongJian/Score"));
        Assert.True(Shown("/KongJian/Guan/Guan03"));
        Engine.RunSeconds(3);
        // Three simulated seconds take the countdown from 30 to 27, so it ticks once per second.
        Assert.Equal("27", Txt("/KongJian/Timer/TimeText"));

        Click(Answer("/KongJian/Guan/Guan03", false));
        Assert.True(Shown("/KongJian/Guan/Over"));
        Assert.False(Shown("/KongJian/Timer/TimeText"));        // the countdown stops with the error
        // Running past the full countdown shows that a stopped timer does not end the run a second
        // time or leave Over.
        Engine.RunSeconds(31);
        Assert.True(Shown("/KongJian/Guan/Over"));
        Assert.Empty(Exceptions());

        OpenReport("KongJian");
        // The report keeps the two right picks made before the wrong one.
        Assert.Equal("2", Txt("Report/Canvas/KongJian/Result"));
    }

    [Fact]
    public void JingXi_TheCountdownRunningOutEndsTheRunWithItsScore()
    {
        Exam("JingXi");
        Click(Answer("/JingXi/Guan/Guan01", true));
        Assert.True(Shown("/JingXi/Guan/Guan02"));
        // At 29 seconds the level is still up; two more seconds cross the countdown and end the
        // run with the single right pick.
        Engine.RunSeconds(29);
        Assert.True(Shown("/JingXi/Guan/Guan02"));
        Engine.RunSeconds(2);
        Assert.True(Shown("/JingXi/Guan/Over"));
        Assert.Equal("1", Txt("/JingXi/Score"));
        Assert.False(Shown("/JingXi/Timer/TimeText"));

        OpenReport("JingXi");
        Assert.Equal("1", Txt("Report/Canvas/JingXi/Result"));
    }

    // ---- SeJue ------------------------------------------------------------------------------------

    [Fact]
    public void SeJue_PlatesHideAfterFiveSeconds_WrongReadingsAreDescribed_ARerunOfTheDateReplacesIt()
    {
        Exam("SeJue");
        // The plate is visible on entry and hidden once 5.5 simulated seconds have passed.
        Assert.True(Find("/SeJue/1/Plate").GetComponent<Image>().enabled);
        Engine.RunSeconds(5.5f);
        Assert.False(Find("/SeJue/1/Plate").GetComponent<Image>().enabled);

        string[] picks = { "Answer1", "Answer2", "Answer1", "Answer1", "Right", "Wrong" };   // plates 2 and 6 misread
        // For each of the six plates, the answer button opens CheckAnswer and the pick from the
        // array is clicked.
        for (int i = 0; i < picks.Length; i++)
        {
            Click("/SeJue/" + (i + 1) + "/AnswerButton");
            Click("/SeJue/" + (i + 1) + "/CheckAnswer/" + picks[i]);
        }
        Assert.Equal("红绿色弱/绿色盲", Txt("/SeJue/End/AnswerDescribe"));

        // the same examination again, all read: the date's result becomes "正常"
        Click("MainMenu/UI/JianCha/Menu/CloseGameButton");
        OpenGame("SeJue");
        for (int i = 1; i <= 6; i++)
        {
            Click("/SeJue/" + i + "/AnswerButton");
            Click("/SeJue/" + i + "/CheckAnswer/" + (i >= 5 ? "Right" : "Answer1"));
        }
        OpenReport("SeJue");
        Assert.True(Shown("Report/Canvas/SeJue/Panel"));
        Assert.Equal("正常", Txt("Report/Canvas/SeJue/Panel/Result"));
        // After two runs only one SeJueResult exists, so the second run replaced the first instead
        // of adding a record.
        Assert.Single(DatabaseFactory.GetDB().Cast<SeJueResult>());
    }

    // ---- DuiBi ------------------------------------------------------------------------------------

    static void PlayEye(string eye, int wrongFrom)
    {
        // After the eye is chosen, nine levels are answered. The pick matches the grating's sprite
        // name below wrongFrom and is any other direction from there on. With wrongFrom 8, levels
        // 1 to 7 are right and 8 and 9 wrong, giving a score of 7.
        Click("/DuiBi/" + eye + "EyeButton");
        for (int level = 1; level <= 9; level++)
        {
            string state = "/DuiBi/Guan/Guan0" + level;
            string shows = Find(state + "/Grating").GetComponent<Image>().sprite.name;
            string pick = level < wrongFrom ? shows : new[] { "Vertical", "Horizontal", "Oblique" }.First(d => d != shows);
            Click(state + "/" + pick);
        }
        Assert.True(Shown("/DuiBi/TestKind/" + eye + "Eye/End"));
    }

    [Fact]
    public void DuiBi_AnEyeTestedAloneIsSaved_AndKeptWhenTheOtherEyeIsTestedInAnotherRun()
    {
        Exam("DuiBi");
        // Only the right eye is played in this run; the test checks that saving works without
        // left-eye data.
        PlayEye("Right", 8);                     // levels 8 and 9 not seen
        Assert.Equal("7", Txt("/DuiBi/Score"));
        Assert.Empty(Exceptions());              // saved with no left-eye values

        Click("MainMenu/UI/JianCha/Menu/CloseGameButton");
        OpenGame("DuiBi");
        // wrongFrom 10 is past level 9, so every level is right.
        PlayEye("Left", 10);                     // all seen, right eye not tested in this run
        Assert.Empty(Exceptions());

        OpenReport("DuiBi");
        // The right eye seen at levels 1 to 7 reports 0.30 per level up to 2.10, and the unseen
        // levels show ×. The left eye, seen at all nine, reaches 2.70 at CS9.
        Assert.Equal(new[] { "0.30", "0.60", "0.90", "1.20", "1.50", "1.80", "2.10", "×", "×" },
            Enumerable.Range(1, 9).Select(i => Txt("Report/Canvas/DuiBi/Right/CS" + i)).ToArray());
        Assert.Equal("2.70", Txt("Report/Canvas/DuiBi/Left/CS9"));
    }

    // ---- LiTi -------------------------------------------------------------------------------------

    [Fact]
    public void LiTi_OneTickAPage_ARightPickScoresItsSeconds_AMissGoesToNear_ReportShowsFarAndNear()
    {
        Exam("LiTi");
        Click("/LiTi/Game/Page01/Ring1");
        // A page takes only one tick. Clicking Ring1 a second time removes its tick, and then
        // Ring2 can be ticked.
        Click("/LiTi/Game/Page01/Ring2");                   // a second tick is refused
        Assert.True(Shown("/LiTi/Game/Page01/Ring1/Check") && !Shown("/LiTi/Game/Page01/Ring2/Check"));
        Click("/LiTi/Game/Page01/Ring1");
        Click("/LiTi/Game/Page01/Ring2");                   // the raised ring
        Click("/LiTi/NextButton");
        Click("/LiTi/Game/Page02/Ring1");                   // a miss at 200″
        Click("/LiTi/NextButton");
        // The miss on the second page leaves the far score at 400, the first page's value.
        Assert.Equal("400", Txt("/LiTi/Score/Far/Value"));  // the far score stays at the last right page
        Assert.True(Shown("/LiTi/Score/Far"));
        // After 2.1 seconds the game has moved on to the near pages, starting with Page04.
        Engine.RunSeconds(2.1f);
        Assert.True(Shown("/LiTi/Game/Page04"));
        Click("/LiTi/NextButton");                          // nothing ticked: ignored
        Assert.True(Shown("/LiTi/Game/Page04"));
        foreach (var pick in new[] { "Page04/Ring3", "Page05/Ring2", "Page06/Ring4" })
        {
            Click("/LiTi/Game/" + pick);
            Click("/LiTi/NextButton");
        }
        // Three right near pages give a near score of 40.
        Assert.Equal("40", Txt("/LiTi/Score/Near/Value"));
        Engine.RunSeconds(2.1f);
        Assert.True(Shown("/LiTi/Game/Over"));

        OpenReport("LiTi");
        Assert.Equal(("40", "400"), (Txt("Report/Canvas/LiTi/Near"), Txt("Report/Canvas/LiTi/Far")));
    }

    // ---- ShouYan ----------------------------------------------------------------------------------

    [Fact]
    public void ShouYan_PiecesDraggedEdgeToEdgePassALevel_AGapDoesNot_TimeOutEnds()
    {
        Exam("ShouYan");
        // The score starts at 0 and the countdown at 60 seconds.
        Assert.Equal("0", Txt("/ShouYan/Score"));
        Assert.Equal("60", Txt("/ShouYan/Timer/TimeText"));   // Config/ShouYan.txt
        Drag("/ShouYan/Guan/01/Pieces/B", -200, 0);            // 740 → 500, next to A at 400
        Assert.True(Shown("/ShouYan/Guan/02"));
        Drag("/ShouYan/Guan/02/Pieces/B", 0, -100);            // 640 → 520: a gap of 20
        Assert.True(Shown("/ShouYan/Guan/02"));
        Drag("/ShouYan/Guan/02/Pieces/B", 0, -100);            // 520 → 400, on top of A at 300
        Assert.True(Shown("/ShouYan/Guan/03"));
        Drag("/ShouYan/Guan/03/Pieces/B", -200, 0);            // two of three in line: not yet
        Assert.True(Shown("/ShouYan/Guan/03"));
        // Two passed levels give a score of 2; the third level is not passed.
        Assert.Equal("2", Txt("/ShouYan/Score"));
        // 61 seconds run past the 60-second countdown, so the level ends in Over.
        Engine.RunSeconds(61);
        Assert.True(Shown("/ShouYan/Guan/Over"));

        OpenReport("ShouYan");
        Assert.Equal("2", Txt("Report/Canvas/ShouYan/Result"));
    }

    // ---- WallDrag ---------------------------------------------------------------------------------

    [Fact]
    public void WallDrag_OnlyAFirstTryCounts_TwoFailedLevelsEnd_SavedAsShiJue()
    {
        Exam("WallDrag");
        Click("/WallDrag/StartButton");
        // 1.1 seconds let the start transition finish before the first drag.
        Engine.RunSeconds(1.1f);
        Drag("/WallDrag/Guan/Guan01/Items/Circle", 0, 550);                     // the round piece on the wall
        Assert.True(Shown("/WallDrag/Guan/Guan01/Drag/Right"));
        Assert.Equal("1", Txt("/WallDrag/Score"));
        Click("/WallDrag/Guan/Guan01/Drag/Right/NextButton");
        Engine.RunSeconds(1.1f);
        // Next slides the walls 2000 units to the left, to the second level's wall.
        Assert.Equal(new Vector3(-2000, 0, 0), Find("/WallDrag/Walls").transform.localPosition);

        Drag("/WallDrag/Guan/Guan02/Items/Square", 0, 550);                     // a square for a triangle hole
        Assert.True(Shown("/WallDrag/Guan/Guan02/Drag/Error"));
        Drag("/WallDrag/Guan/Guan02/Items/Triangle", 0, 550);                   // right on the second try
        Assert.True(Shown("/WallDrag/Guan/Guan02/Drag/Right"));
        // A right answer after a wrong first try leaves the score at 1.
        Assert.Equal("1", Txt("/WallDrag/Score"));
        Click("/WallDrag/Guan/Guan02/Drag/Right/NextButton");
        Engine.RunSeconds(1.1f);
        // A piece dropped beside the wall fails level 3. With level 2 already failed, that is the
        // second failure and it ends the game.
        Drag("/WallDrag/Guan/Guan03/Items/Square", 0, -200);                    // dropped beside the wall
        Assert.True(Shown("/WallDrag/Guan/Over"));

        OpenReport("WallDrag");
        // WallDrag's result is saved and shown under ShiJue.
        Assert.Equal("1", Txt("Report/Canvas/ShiJue/Result"));
    }

    // ---- YanWei -----------------------------------------------------------------------------------

    static readonly string[] Outline = { "R1C1", "R1C3", "R1C5", "R3C5", "R5C5", "R5C3", "R5C1", "R3C1" };

    static int Spawned(string name)
    {
        // GetComponentsInChildren without an argument returns only active objects, so cleared or
        // hidden points are not counted.
        return Find("/YanWei/PointAndLine").GetComponentsInChildren<Transform>().Count(t => t.name == name);
    }

    [Fact]
    public void YanWei_EightTapsCloseTheOutlineOnce_ACannotSeeEyeIsSaved_ReportShowsIt()
    {
        Exam("1-1YanWei");
        Click("/YanWei/StartButton");
        foreach (string dot in Outline.Concat(new[] { "R3C3", "R2C2" }))      // two taps after the eighth
            Click("/YanWei/Game/Odd/Target/" + dot);
        // TargetPos01 to TargetPos08 add up to eight, so the two taps after the eighth spawn no
        // points.
        Assert.Equal(8, Enumerable.Range(1, 8).Sum(i => Spawned("TargetPos0" + i)));
        Assert.Equal(1, Spawned("TargetLine08"));                             // one closing line
        Assert.Equal(new Vector3(720, 780, 0), Find("/YanWei/PointAndLine/TargetPos01").transform.localPosition);

        Click("/YanWei/ScreenshotButton");                                    // the capture ends the eye
        // Two frames let the capture finish before the end panel is checked.
        Engine.Step(2);
        Assert.True(Shown("/YanWei/Game/Odd/End"));
        Click("/YanWei/Game/Odd/End/NextButton");
        // The next button clears every spawned point before the second eye starts.
        Assert.Equal(0, Spawned("TargetPos01"));                              // the right eye's drawing cleared
        // For the second eye the CannotSee button is used instead of drawing.
        Click("/YanWei/Game/Even/CannotSee");
        Assert.True(Shown("/YanWei/Game/Even/End"));
        Click("/YanWei/Game/Even/End/NextButton");
        Assert.True(Shown("/YanWei/Game/Over"));

        OpenReport("1-1YanWei");
        // The report ticks only the left-eye toggle; the right eye shows its screenshot instead of
        // a tick.
        Assert.True(On("Report/Canvas/YanWei/LeftEyeYiZhi"));
        Assert.NotNull(Find("Report/Canvas/YanWei/RightImage").GetComponent<RawImage>().texture); // the right eye's screenshot
        Assert.False(On("Report/Canvas/YanWei/RightEyeYiZhi") || On("Report/Canvas/YanWei/NoYiZhi"));
    }

    // ---- on the headset ---------------------------------------------------------------------------

    [Fact]
    public void Headset_TheControllerOpensTheGames_TheyEndWithoutSaving_YanWeiGoesBackToSplash()
    {
        Load("Splash");
        link = new ControllerLink();
        // The headset listens on the address the Splash scene shows; the connection waits at most
        // five seconds.
        link.Connect(Find("Splash/Canvas/IP").GetComponent<Text>().text, ControllerLink.DefaultPort, TimeSpan.FromSeconds(5));
        BLManager bl = GameObject.Find("MainManager(Clone)").GetComponent<BLManager>();
        // deviceConnected is a field on BLManager, read through SceneKit.Get on every frame until
        // the controller link is up.
        Until(() => (bool)HostScenes.SceneKit.Get(bl, "deviceConnected"));
        Engine.Errors.Clear();

        // the headset keeps no patient records: each game's last state saves nothing
        Send("OpenScene 7");
        Until(() => Shown("/KongJian/Guan/Guan01"));
        Click(Answer("/KongJian/Guan/Guan01", true));
        Click(Answer("/KongJian/Guan/Guan02", false));
        Assert.True(Shown("/KongJian/Guan/Over"));
        Send("OpenScene 8");
        Until(() => Shown("/JingXi/Guan/Guan01"));
        Click(Answer("/JingXi/Guan/Guan01", false));
        Assert.True(Shown("/JingXi/Guan/Over"));
        Send("OpenScene 9");
        Until(() => Shown("/SeJue/1"));
        for (int i = 1; i <= 6; i++)
        {
            Click("/SeJue/" + i + "/AnswerButton");
            Click("/SeJue/" + i + "/CheckAnswer/" + (i >= 5 ? "Right" : "Answer1"));
        }
        Assert.True(Shown("/SeJue/End"));

        Send("OpenScene 2");
        // Opening YanWei replaces the previous game: after two frames SeJue is gone.
        Until(() => Engine.FindPath("/YanWei") != null);
        Engine.Step(2);
        Assert.Null(Engine.FindPath("/SeJue"));
        Click("/YanWei/StartButton");
        foreach (string dot in Outline) Click("/YanWei/Game/Odd/Target/" + dot);
        // The headset sends one SyncPoint frame per tapped dot. The first carries the same point
        // the App test checks, and the other seven are taken and discarded.
        var first = (BluethParamsSyncPoint)Next(p => p.Type == Command.SyncPoint);
        Assert.Equal(new Vector3(720, 780, 0), first.Point);
        for (int i = 1; i < 8; i++) Next(p => p.Type == Command.SyncPoint);

        // The image command moves TargetDepth, and the wait ends once its z reaches 72.
        Send("ChangeImage 3");
        Until(() => Find("/YanWei/TargetDepth").transform.localPosition.z == 72);
        Click("/YanWei/ScreenshotButton");
        Engine.Step(2);
        Click("/YanWei/Game/Odd/End/NextButton");
        // The controller's NotSee_CL command stands in for the CannotSee button and ends the
        // second eye.
        Send("NotSee_CL");
        Until(() => Shown("/YanWei/Game/Even/End"));
        Assert.Equal("左眼抑制", UnitySingleton<YanWeiManager>.Instance.EvenResult);
        Click("/YanWei/Game/Even/End/NextButton");                            // 完成
        // Finishing both eyes on the headset returns to the Splash scene.
        Until(() => Engine.FindPath("/Splash") != null);
        Assert.Empty(Exceptions());
    }

    void Send(string line)
    {
        string error;
        // ParseLine turns a text command into a frame and reports a bad command through error,
        // which must stay null.
        byte[] frame = ControllerLink.ParseLine(line, out error);
        Assert.Null(error);
        link.SendRaw(frame);
    }

    /// <summary>The next frame from the headset that matches (others are skipped).</summary>
    BluethParams Next(Func<BluethParams, bool> match)
    {
        BluethParams found = null;
        // Each Until pass drains the link's queue and drops frames that do not match, then steps
        // the engine. Waiting more than ten seconds fails the test as timed out.
        Until(() => { BluethParams p; while (link.TryTake(out p)) if (match(p)) { found = p; return true; } return false; });
        return found;
    }
}
