/*
 * Drives the offline patient app of the App scene with clicks, typing and key presses, and checks
 * both the screen and the Siaqodb database behind it. Each test runs with the process's current
 * folder set to its own Root. Dispose resets the engine, closes the database and restores the
 * earlier folder. Helpers chain the usual steps: NewPatient saves a patient, TopUpFromDrive fills
 * the balance from a drive file, AddTrainings moves trainings from the balance to a patient, and
 * BackToPatients leaves a menu. The database and PlayerPrefs outlive Engine.Reset, so a reset
 * followed by a new load acts as a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HealthEntities;
using Sqo;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The patient database app (JOBS.md P1–P8, P11) through the App scene, and the SpringGUI example
/// scene. A top-up drive is a folder "e:\KinectChuangGuan" in the test's own folder (the process's
/// current folder during a test), written only through TopUpManager.WriteTopUp.
/// </summary>
public class AppTests : EngineTest
{
    /// <summary>
    /// Serves as the drive root for WriteTopUp and GetSurplus, and appears verbatim at the start of
    /// the top-up question, e.g. e:\盘中含有20次.
    /// </summary>
    const string Drive = "e:\\";
    /// <summary>
    /// Captured before the constructor switches folders, and put back last in Dispose.
    /// </summary>
    readonly string oldCurrentDirectory = Directory.GetCurrentDirectory();

    public AppTests()
    {
        Directory.SetCurrentDirectory(Root);
        // Pool caches are cleared here and again after each Engine.Reset that comes before a new
        // load.
        ClearPoolCaches();
    }

    public override void Dispose()
    {
        // Close the database before the test's folder goes: after Application.Quit the engine's
        // reset raises no second Application.quitting, and a later open would flush into a gone folder.
        Engine.Reset();
        DatabaseFactory.Close();
        base.Dispose();
        Directory.SetCurrentDirectory(oldCurrentDirectory);
    }

    // ---- helpers ----------------------------------------------------------------------------------

    static string PromptText() { return Shown("App/PromptPanel") ? Txt("App/PromptPanel/Text") : null; }
    /// <summary>
    /// The database from DatabaseFactory. Stored gives null when no patient has that exact name, as
    /// after a delete.
    /// </summary>
    static Siaqodb Db() { return DatabaseFactory.GetDB(); }
    static Patient Stored(string name) { return Db().Cast<Patient>().Where(p => p.Name == name).FirstOrDefault(); }

    /// <summary>
    /// Only the rows of the page on screen, in table order.
    /// </summary>
    static List<string> Names() { return Rows("App/Patient/Main/Table").Select(r => RowText(r, "NameText")).ToList(); }
    /// <summary>
    /// Single requires the name to appear exactly once on the current page.
    /// </summary>
    static GameObject Row(string name) { return Rows("App/Patient/Main/Table").Single(r => RowText(r, "NameText") == name); }
    static void RowClick(string name, string button) { Click(Row(name).transform.Find(button).gameObject); }

    void Open()
    {
        Load("App");
        Engine.RunUntilIdle();
        Click("App/Toolbar/PatientButton");
    }

    /// <summary>
    /// The birthday is always 2010-06-01, and Female and RuoShi are clicked only when asked. The
    /// success prompt is closed only if it appeared, so a refused save leaves the form open.
    /// </summary>
    static void NewPatient(string name, string phone = "", bool female = false, bool ruoShi = false)
    {
        Click("App/Patient/Main/NewButton");
        Type("App/Patient/Edit/Name", name);
        if (female) Click("App/Patient/Edit/Gender/Female");
        Type("App/Patient/Edit/BirthdayPicker/Input", "2010-06-01");
        Type("App/Patient/Edit/PhoneNumber", phone);
        if (ruoShi) Click("App/Patient/Edit/RuoShi");
        Click("App/Patient/Edit/SaveButton");
        if (Shown("App/Prompt/SaveSuccess")) Click("App/Prompt/SaveSuccess/OkButton");
    }

    static TopUpManager TopUp() { return UnitySingleton<TopUpManager>.Instance; }

    /// <summary>Writes a top-up drive file (the test's own setup) and tops up from it through the toolbar.</summary>
    static void TopUpFromDrive(int count)
    {
        // The drive file is written first. Then the toolbar button asks, OK accepts, and the
        // result prompt is dismissed.
        Assert.True(TopUp().WriteTopUp(Drive, count));
        Click("App/Toolbar/TopUpButton");
        Click("App/ConfirmPanel/OkButton");
        Click("App/PromptPanel/OkButton");
    }

    /// <summary>
    /// A prompt shown as the add screen opens is dismissed first. Then the count is entered, OK
    /// pressed and the confirmation accepted.
    /// </summary>
    static void AddTrainings(string name, string count)
    {
        RowClick(name, "AddXunLianButton");
        if (PromptText() != null) Click("App/PromptPanel/OkButton");
        Type("App/AddXunLian/Main/CountInput", count);
        Click("App/AddXunLian/Main/OkButton");
        Click("App/AddXunLian/Comfirm/OkButton");
    }

    static void BackToPatients(string menu)
    {
        // A reminder prompt may be on screen after a training or examination, e.g. when three or
        // fewer trainings remain.
        if (PromptText() != null) Click("App/PromptPanel/OkButton");
        Click("MainMenu/UI/" + menu + "/Menu/BackButton");
    }

    static int Count(Patient p) { return UnitySingleton<PatientXunLianManager>.Instance.XunLianCount(p); }

    // ---- P1 ---------------------------------------------------------------------------------------

    [Fact]
    public void P1_TableTenAPage_SearchByPartOfName_EmptySearchIgnored_Clear()
    {
        Open();
        // Twelve patients in this order: 张三, 李四, 张小明, then 病人1 to 病人9.
        NewPatient("张三");
        NewPatient("李四");
        NewPatient("张小明");
        for (int i = 1; i <= 9; i++) NewPatient("病人" + i);

        // Ten a page: page 1 holds the first ten, page 2 the last two, 病人8 and 病人9.
        Assert.Equal(10, Names().Count);
        Assert.Equal("1/2", Txt("App/Patient/Main/Page"));
        Click("App/Patient/Main/NextPage");
        Assert.Equal(new[] { "病人8", "病人9" }, Names());
        Assert.Equal("2/2", Txt("App/Patient/Main/Page"));

        // 张 matches part of a name, giving 张三 and 张小明 on a single page.
        Type("App/Patient/Main/Search/NameInput", "张");
        Click("App/Patient/Main/Search/SearchButton");
        Assert.Equal(new[] { "张三", "张小明" }, Names());
        Assert.Equal("1/1", Txt("App/Patient/Main/Page"));

        // An empty search is ignored, so the filtered list stays as it was.
        Type("App/Patient/Main/Search/NameInput", "");
        Click("App/Patient/Main/Search/SearchButton");
        Assert.Equal(new[] { "张三", "张小明" }, Names());

        // Clear drops the filter and goes back to page 1 of all twelve.
        Click("App/Patient/Main/Search/ClearButton");
        Assert.Equal(10, Names().Count);
        Assert.Equal("张三", Names()[0]);
        Assert.Equal("1/2", Txt("App/Patient/Main/Page"));
    }

    // ---- P2 ---------------------------------------------------------------------------------------

    [Fact]
    public void P2_NewEditSelectDelete_DuplicateNameRefusedWithoutSavedPrompt()
    {
        Open();
        Click("App/Patient/Main/NewButton");
        // Spaces around the name are trimmed; the stored and shown name is 张三.
        Type("App/Patient/Edit/Name", " 张三 ");
        Click("App/Patient/Edit/Gender/Female");
        Type("App/Patient/Edit/BirthdayPicker/Input", "1990-05-01");
        Type("App/Patient/Edit/PhoneNumber", "13800000001");
        Type("App/Patient/Edit/RightEyeLuoYan", "4.8");
        Click("App/Patient/Edit/RuoShi");
        Click("App/Patient/Edit/SaveButton");
        Assert.True(Shown("App/Prompt/SaveSuccess"));
        Assert.True(Shown("App/Patient/Main") && !Shown("App/Patient/Edit"));
        Assert.Equal("张三", Txt("App/Patient/Main/CurrentPatientName"));
        Patient p = Stored("张三");
        // Gender is stored as the word 女, and the birthday and right-eye value as the typed
        // strings. RuoShi is ticked and XieShi is not.
        Assert.Equal(("女", "1990-05-01", "13800000001", "4.8", true, false), (p.Gender, p.Birthday, p.PhoneNumber, p.RightEyeLuoYan, p.RuoShi, p.XieShi));
        // The patient belongs to a doctor named 医生 that the test never created.
        Assert.Equal("医生", p.OwnerDoctor.Name);
        Click("App/Prompt/SaveSuccess/OkButton");

        // a duplicate name: nothing stored, no "saved" prompt, the form stays
        Click("App/Patient/Main/NewButton");
        Type("App/Patient/Edit/Name", "张三");
        Click("App/Patient/Edit/SaveButton");
        Assert.False(Shown("App/Prompt/SaveSuccess"));
        Assert.True(Shown("App/Patient/Edit"));
        // The count stays 1, so the duplicate was not stored.
        Assert.Equal(1, Db().Count<Patient>());
        Click("App/Patient/Edit/CancelButton");

        NewPatient("李四");
        // Select makes the row's patient the current one shown above the table.
        RowClick("张三", "SelectButton");
        Assert.Equal("张三", Txt("App/Patient/Main/CurrentPatientName"));

        // Edit opens the form filled from the stored patient. Saving updates that patient in the
        // database and its row, and the count stays 2.
        RowClick("李四", "EditButton");
        Assert.Equal("李四", Find("App/Patient/Edit/Name").GetComponent<InputField>().text);
        Type("App/Patient/Edit/PhoneNumber", "13911112222");
        Click("App/Patient/Edit/SaveButton");
        Assert.True(Shown("App/Prompt/SaveSuccess"));
        Assert.Equal("13911112222", Stored("李四").PhoneNumber);
        Assert.Equal("13911112222", RowText(Row("李四"), "PhoneNumberText"));
        Assert.Equal(2, Db().Count<Patient>());

        RowClick("李四", "DeleteButton");
        // Delete asks first, with the patient's name in the question.
        Assert.Equal("确定要删除患者“李四”吗？", Txt("App/ConfirmPanel/Text"));
        Click("App/ConfirmPanel/OkButton");
        Assert.Null(Stored("李四"));
        Assert.Equal(new[] { "张三" }, Names());

        // the last patient removed from the database: the table is emptied when built again
        UnitySingleton<PatientManager>.Instance.DeletePatient(Stored("张三"));
        Click("App/Patient/Main/Search/ClearButton");
        Assert.Empty(Names());
    }

    [Fact]
    public void DatabaseKeepsPatientsAcrossARestart()
    {
        Open();
        NewPatient("张三", "13800000001");
        NewPatient("李四");
        Engine.Reset();
        ClearPoolCaches();
        Open();
        // The patients come back from the database in the order they were added.
        Assert.Equal(new[] { "张三", "李四" }, Names());
        Assert.Equal("13800000001", RowText(Row("张三"), "PhoneNumberText"));

        // the form's first opening after the restart keeps the stored birthday; a typed one is stored
        RowClick("张三", "EditButton");
        Click("App/Patient/Edit/SaveButton");
        Assert.Equal("2010-06-01", Stored("张三").Birthday);
        Click("App/Prompt/SaveSuccess/OkButton");
        RowClick("李四", "EditButton");
        Type("App/Patient/Edit/BirthdayPicker/Input", "2011-07-02");
        Click("App/Patient/Edit/SaveButton");
        Assert.Equal("2011-07-02", Stored("李四").Birthday);
    }

    // ---- P3 ---------------------------------------------------------------------------------------

    [Fact]
    public void P3_TrainingAndExaminationTakeOneEach_RefusedWhenNoneLeft()
    {
        Open();
        NewPatient("张三");
        // With no trainings, the training button is refused with XunLianCant and the main menu
        // does not open.
        RowClick("张三", "XunLianButton");
        Assert.True(Shown("App/Prompt/XunLianCant"));
        Assert.False(Shown("MainMenu/UI"));
        Click("App/Prompt/XunLianCant/OkButton");

        // A balance of 30 from the drive, then 5 trainings moved to 张三.
        TopUpFromDrive(30);
        AddTrainings("张三", "5");
        Patient p = Stored("张三");
        Assert.Equal(5, Count(p));

        // A training takes one (5 becomes 4). The training menu replaces the patient table and no
        // prompt shows.
        RowClick("张三", "XunLianButton");
        Assert.Equal(4, Count(p));
        Assert.True(Shown("MainMenu/UI/XunLian/Menu"));
        Assert.False(Shown("App/Patient/Main"));
        Assert.Null(PromptText());
        BackToPatients("XunLian");
        Assert.Equal("4", RowText(Row("张三"), "XunLianCountText"));

        // An examination also takes one (4 becomes 3). At three left the reminder appears, one
        // ReportHistory is stored, and the operations so far are 训练 then 检查.
        RowClick("张三", "JianChaButton");
        Assert.Equal(3, Count(p));
        Assert.True(Shown("MainMenu/UI/JianCha/Menu"));
        Assert.Equal("该患者的剩余训练次数已不超过3次，请及时增加训练次数。", PromptText());
        Assert.Equal(1, Db().Cast<ReportHistory>().Where(r => r.OwnerPatient == p).Count());
        var ops = Db().Cast<PatientOperationDetails>().Where(o => o.OwnerPatient == p).Select(o => o.Operation).ToArray();
        Assert.Equal(new[] { "训练", "检查" }, ops);
        BackToPatients("JianCha");

        // Three more trainings use up the rest (3 becomes 0). The examination is then refused and
        // logs no operation, leaving 2 + 3 = 5 operations.
        for (int i = 0; i < 3; i++) { RowClick("张三", "XunLianButton"); BackToPatients("XunLian"); }
        Assert.Equal(0, Count(p));
        RowClick("张三", "JianChaButton");
        Assert.True(Shown("App/Prompt/XunLianCant"));
        Assert.Equal(5, Db().Cast<PatientOperationDetails>().Where(o => o.OwnerPatient == p).Count());
        Click("App/Prompt/XunLianCant/OkButton");

        // a training is logged for the patient trained, not for the one last opened for adding
        NewPatient("李四");
        // 李四 gets +2 first, then 张三 gets +1. The training of 李四 then logs -1 for 李四, so 李四's
        // details read 2, -1 with nothing from 张三's add.
        AddTrainings("李四", "2");
        AddTrainings("张三", "1");
        RowClick("李四", "XunLianButton");
        Patient li = Stored("李四");
        Assert.Equal(new[] { 2, -1 }, Db().Cast<PatientXunLianDetails>().Where(d => d.OwnerPatient == li).Select(d => d.Count).ToArray());
    }

    // ---- P4 ---------------------------------------------------------------------------------------

    [Fact]
    public void P4_AddTrainingsFromBalance_ShortBalanceAndNonNumberRefused()
    {
        Open();
        NewPatient("张三");
        TopUpFromDrive(30);

        // With a balance of 30, no reminder shows when the add screen opens.
        RowClick("张三", "AddXunLianButton");
        Assert.Null(PromptText());
        Type("App/AddXunLian/Main/CountInput", "8");
        Click("App/AddXunLian/Main/OkButton");
        Assert.Equal("张三", Txt("App/AddXunLian/Comfirm/PromptName"));
        Assert.Equal("8", Txt("App/AddXunLian/Comfirm/PromptCount"));
        Click("App/AddXunLian/Comfirm/OkButton");
        Patient p = Stored("张三");
        Assert.Equal(8, Count(p));
        Assert.Equal("8", RowText(Row("张三"), "XunLianCountText"));
        // The toolbar shows 30 charged in total and 30 − 8 = 22 left, and the confirmation closes
        // after OK.
        Assert.Equal(("30", "22"), (Txt("App/Toolbar/ChargeTimes"), Txt("App/Toolbar/LeaveTimes")));
        Assert.False(Shown("App/AddXunLian/Comfirm"));

        // a balance too small: refused, nothing added and no detail row
        AddTrainings("张三", "40");
        // 40 exceeds the 22 left, so it is refused with a prompt; the count stays 8 and the
        // balance 22.
        Assert.Equal("充值失败：账户余额次数不足！", PromptText());
        Assert.Equal(8, Count(p));
        Assert.Equal("22", Txt("App/Toolbar/LeaveTimes"));
        Click("App/PromptPanel/OkButton");

        // a count that is not a number: nothing happens
        AddTrainings("张三", "abc");
        // abc is not a number: no prompt, no change, and the only detail row is still the 8.
        Assert.Null(PromptText());
        Assert.Equal(8, Count(p));
        Assert.Equal(new[] { 8 }, Db().Cast<PatientXunLianDetails>().Where(d => d.OwnerPatient == p).Select(d => d.Count).ToArray());

        // the balance reminder when the add screen opens at or below the TopUp threshold
        AddTrainings("张三", "13");
        // 22 − 13 = 9 left, within the reminder's 10, so the prompt shows after this add and again
        // when the add screen opens.
        Assert.Equal("账户的剩余次数已不超过10次，请及时充值。", PromptText());
        Click("App/PromptPanel/OkButton");
        RowClick("张三", "AddXunLianButton");
        Assert.Equal("账户的剩余次数已不超过10次，请及时充值。", PromptText());
    }

    // ---- P5 ---------------------------------------------------------------------------------------

    [Fact]
    public void P5_TopUpFromDrive_EmptiesDriveFile_CancelKeepsIt()
    {
        Open();
        // With no drive file yet, the top-up button offers nothing.
        Click("App/Toolbar/TopUpButton");
        Assert.False(Shown("App/ConfirmPanel"));
        string driveFile = Path.Combine(Root, Drive + "KinectChuangGuan", "TopUp.data");
        Directory.CreateDirectory(Path.GetDirectoryName(driveFile));
        File.WriteAllText(driveFile, "not a top-up file");
        Click("App/Toolbar/TopUpButton");
        Assert.False(Shown("App/ConfirmPanel"));   // a file it cannot read offers nothing

        // With a real 20-count file, the question shows the drive and the count. Cancel leaves the
        // 20 on the drive and the balance at 0.
        Assert.True(TopUp().WriteTopUp(Drive, 20));
        Click("App/Toolbar/TopUpButton");
        Assert.Equal("e:\\盘中含有20次，是否充值？", Txt("App/ConfirmPanel/Text"));
        Click("App/ConfirmPanel/CancelButton");
        Assert.Equal(20, TopUp().GetSurplus(Drive));
        Assert.Equal("0", Txt("App/Toolbar/LeaveTimes"));

        Click("App/Toolbar/TopUpButton");
        // OK moves all 20: charged and left both read 20, the drive's surplus is 0, and the file
        // itself is kept.
        Click("App/ConfirmPanel/OkButton");
        Assert.Equal("充值成功", PromptText());
        Assert.Equal(("20", "20"), (Txt("App/Toolbar/ChargeTimes"), Txt("App/Toolbar/LeaveTimes")));
        Assert.Equal(0, TopUp().GetSurplus(Drive));
        Assert.True(File.Exists(driveFile));

        // the balance is kept in the database across a restart
        Engine.Reset();
        ClearPoolCaches();
        Open();
        Assert.Equal(("20", "20"), (Txt("App/Toolbar/ChargeTimes"), Txt("App/Toolbar/LeaveTimes")));
    }

    // ---- P6 ---------------------------------------------------------------------------------------

    [Fact]
    public void P6_OperationHistoryAndStatisticsOverWholeDays()
    {
        Open();
        // 张三 gets 6 of the 30, leaving 24, so 李四's 40 is refused and its prompt dismissed. Then 张三
        // has one training and one examination.
        NewPatient("张三");
        NewPatient("李四");
        TopUpFromDrive(30);
        AddTrainings("张三", "6");
        AddTrainings("李四", "40");
        Click("App/PromptPanel/OkButton");
        RowClick("张三", "XunLianButton");
        BackToPatients("XunLian");
        RowClick("张三", "JianChaButton");
        BackToPatients("JianCha");

        // 张三's history lists the two operations dated today; 李四's refused add left no operation.
        RowClick("张三", "OperationHistoryButton");
        var rows = Rows("App/PatientOperationDetailsQuery/Show/List");
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        Assert.Equal(new[] { "训练", "检查" }, rows.Select(r => RowText(r, "OperationText")).ToArray());
        Assert.All(rows, r => Assert.Equal(today, RowText(r, "DateText")));
        RowClick("李四", "OperationHistoryButton");
        Assert.Empty(Rows("App/PatientOperationDetailsQuery/Show/List"));
        Click("App/PatientOperationDetailsQuery/Show/CloseButton");

        Click("App/Toolbar/TongJiButton");
        // The statistics start at today, and a range of today counts one training, one examination
        // and six trainings added.
        Assert.Equal(today, Txt("App/TongJi/Show/StartDay/Text"));
        Click("App/TongJi/Show/TongJiButton");
        Assert.Equal(("1", "1", "6"), (Txt("App/TongJi/Show/TextXunLian"), Txt("App/TongJi/Show/TextJianCha"), Txt("App/TongJi/Show/TextAddXunLian")));

        // An end of yesterday, before a start of today, counts nothing.
        Type("App/TongJi/Show/EndDay/Input", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
        Click("App/TongJi/Show/TongJiButton");
        Assert.Equal(("0", "0", "0"), (Txt("App/TongJi/Show/TextXunLian"), Txt("App/TongJi/Show/TextJianCha"), Txt("App/TongJi/Show/TextAddXunLian")));
    }

    // ---- P7 ---------------------------------------------------------------------------------------

    [Fact]
    public void P7_TrainingTimeLimitPromptsAndLeavesTheGame()
    {
        // MaxXunLianTime 900 in the test folder's Prompt.txt becomes 2. If the text differs,
        // Replace changes nothing and the limit stays 900.
        string config = Path.Combine(Root, "Config", "Prompt.txt");
        File.WriteAllText(config, File.ReadAllText(config).Replace("\"MaxXunLianTime\": 900", "\"MaxXunLianTime\": 2"));
        Open();
        NewPatient("张三");
        TopUpFromDrive(30);
        AddTrainings("张三", "9");

        for (int session = 1; session <= 2; session++)   // each training session of the run has the limit
        {
            RowClick("张三", "XunLianButton");
            Click("MainMenu/UI/XunLian/Menu/WordRunnerButton");
            Assert.True(SceneManager.GetSceneByName("WordRunner").isLoaded);
            // No prompt after 0.5 s, but by 2.5 s the 2-second limit has passed. The prompt then
            // shows, the game scene is unloaded and the training menu is back.
            Engine.RunSeconds(0.5f);
            Assert.Null(PromptText());
            Engine.RunSeconds(2f);
            Assert.Equal("本次训练已达到最长训练时间，请休息一下。", PromptText());
            Assert.True(Find("MainMenu/UI/XunLian/None").GetComponent<GameState>().IsEnter);
            Assert.False(SceneManager.GetSceneByName("WordRunner").isLoaded);
            Assert.True(Shown("MainMenu/UI/XunLian/Menu"));
            BackToPatients("XunLian");
        }

        // with no Prompt.txt a training session has no time limit
        File.Delete(config);
        Engine.Reset();
        ClearPoolCaches();
        Open();
        RowClick("张三", "XunLianButton");
        Click("MainMenu/UI/XunLian/Menu/WordRunnerButton");
        Engine.RunSeconds(3f);
        Assert.True(SceneManager.GetSceneByName("WordRunner").isLoaded);
        Assert.DoesNotContain(Engine.Errors, e => e.Contains("Exception"));
    }

    // ---- P10 from the training menu ---------------------------------------------------------------

    [Fact]
    public void P10_ChaoShiLiOpensAgainAfterItWasClosed()
    {
        Open();
        NewPatient("张三");
        TopUpFromDrive(30);
        AddTrainings("张三", "9");
        for (int session = 1; session <= 2; session++)   // the closed game's loading overlay is gone, not called
        {
            RowClick("张三", "XunLianButton");
            Click("MainMenu/UI/XunLian/Menu/ChaoShiLiButton");
            Engine.RunUntilIdle();
            // The game's content has its images once loading has run until idle, and each session
            // must get them anew.
            Assert.NotEmpty(Find("Content/Game1").GetComponent<GameType>().images);
            Click("MainMenu/UI/XunLian/Menu/CloseGameButton");
            Assert.False(SceneManager.GetSceneByName("ChaoShiLi").isLoaded);
            BackToPatients("XunLian");
        }
        Assert.DoesNotContain(Engine.Errors, e => e.Contains("Exception"));
    }

    // ---- P8 ---------------------------------------------------------------------------------------

    [Fact]
    public void P8_ReportHistoryPreviewOfADateOrTheLatest_PrintToPng()
    {
        Open();
        // 张三 is female with RuoShi ticked, which the printed report shows on its RuoShi toggle.
        NewPatient("张三", female: true, ruoShi: true);
        NewPatient("李四");
        TopUpFromDrive(30);
        AddTrainings("张三", "5");

        // an examination of yesterday, with its JingXi result, already in the database
        Patient p = Stored("张三");
        DateTime first = DateTime.Now.AddDays(-1);
        // Stored directly, without the UI, with yesterday's time so the history has an older
        // entry.
        Db().StoreObject(new ReportHistory { OwnerPatient = p, LastUpdate = first });
        Db().StoreObject(new JingXiResult { OwnerPatient = p, LastUpdate = first, Result = "85" });

        RowClick("张三", "JianChaButton");
        UnitySingleton<ReportJingXiResult>.Instance.SaveData("90");   // as the JingXi game saves its score
        // The examination just opened gives the second report date, read from ReportManager.
        DateTime second = UnitySingleton<ReportManager>.Instance.GetCurrentDate();
        BackToPatients("JianCha");

        RowClick("张三", "ReportHistoryButton");
        var rows = Rows("App/ReportPrint/ReportHistory/List");
        // The history lists both reports, oldest first, as yyyy-MM-dd HH:mm.
        Assert.Equal(new[] { first.ToString("yyyy-MM-dd HH:mm"), second.ToString("yyyy-MM-dd HH:mm") },
            rows.Select(r => RowText(r, "LastUpdateText")).ToArray());
        Assert.Equal("1/1", Txt("App/ReportPrint/ReportHistory/Page"));

        // Printing the older entry previews that report, with its date and its JingXi result 85.
        Click(rows[0].transform.Find("PrintButton").gameObject);
        Assert.True(Shown("App/ReportPrint/ReportHistory/PrintView"));
        Assert.Equal("张三", Txt("Report/Canvas/PatientInfo/Name"));
        Assert.Equal("85", Txt("Report/Canvas/JingXi/Result"));
        Assert.Equal(first.ToString("yyyy-MM-dd"), Txt("Report/Canvas/Date"));
        Assert.True(Find("Report/Canvas/BingZhong/RuoShi").GetComponent<Toggle>().isOn);
        Click("App/ReportPrint/ReportHistory/PrintView/PrintButton");
        // A print writes one PNG into Printed under the persistent data path, and its first four
        // bytes are the PNG signature.
        string printed = Path.Combine(Engine.PersistentDataPath, "Printed");
        Assert.Single(Directory.GetFiles(printed, "*.png"));
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(Directory.GetFiles(printed)[0]).Take(4).ToArray());

        // a patient with no history: an empty list, not the previous patient's rows
        RowClick("李四", "ReportHistoryButton");
        // An empty history still shows page 1/1.
        Assert.Empty(Rows("App/ReportPrint/ReportHistory/List"));
        Assert.Equal("1/1", Txt("App/ReportPrint/ReportHistory/Page"));

        // the latest report: the last history date and its results, not the date previewed before
        RowClick("张三", "ReportPreviewButton");
        Assert.True(Shown("App/ReportPrint/UserInfo"));
        // The latest report is the second one: its date, the 90 saved above, and 4 trainings left
        // (5 minus the examination).
        Assert.Equal(second.ToString("yyyy-MM-dd"), Txt("Report/Canvas/Date"));
        Assert.Equal("90", Txt("Report/Canvas/JingXi/Result"));
        Assert.Equal("4", Txt("Report/Canvas/PatientInfo/XunLianCount"));
        Click("App/ReportPrint/UserInfo/PrintButton");
        Assert.Equal(2, Directory.GetFiles(printed, "*.png").Length);
    }

    // ---- P11 --------------------------------------------------------------------------------------

    [Fact]
    public void P11_StartCountsOpens_DisplayHelpers_OpenFiles_EscapeQuits()
    {
        Load("App");
        Engine.RunUntilIdle();
        // One load counts one opening and records today's date as the last run date.
        Assert.Equal(1, PlayerPrefs.GetInt(ApplicationLimit.OpenCountKey));
        Assert.Equal(DateTime.Today.ToString(), PlayerPrefs.GetString(ApplicationLimit.LastRunDateKey));
        Assert.False(Engine.QuitRequested);
        Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), Txt("App/Toolbar/Date"));
        Texture logo = Find("App/Toolbar/Logo").GetComponent<RawImage>().texture;
        Assert.Equal((32, 32), (logo.width, logo.height));
        Assert.False(Shown("App/Loading"));

        // B opens b.pdf under the Resources folder of the data path as a file URL.
        Engine.PressKey(KeyCode.B);
        Assert.Equal("file:///" + Engine.DataPath + "/Resources/b.pdf", Engine.OpenedUrls.Single());

        // Return releases the prompt's OK button (UIButtonHelper)
        UnitySingleton<PromptManager>.Instance.Prompt("x");
        // Return releases the prompt's OK button, and the panel is gone one step later.
        Engine.PressKey(KeyCode.Return);
        Engine.Step();
        Assert.False(Shown("App/PromptPanel"));

        Engine.PressKey(KeyCode.Escape);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void P11_ExitButtonQuits()
    {
        Load("App");
        Click("App/Toolbar/ExitButton");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void P11_OpenCountLimitKeptInPlayerPrefsQuitsAtTheLimit()
    {
        // The limit is 3 openings with one already counted. The first load makes 2 and runs; after
        // a restart the next load makes 3, the limit, and quits.
        PlayerPrefs.SetInt(ApplicationLimit.LastLimitTypeKey, (int)ApplicationLimit.LimitType.OpenCountLimit);
        PlayerPrefs.SetString(ApplicationLimit.LastLimitValueKey, "3");
        PlayerPrefs.SetInt(ApplicationLimit.OpenCountKey, 1);
        Load("App");
        Engine.RunUntilIdle();
        Assert.False(Engine.QuitRequested);
        Engine.Reset();
        ClearPoolCaches();
        Load("App");
        Engine.RunUntilIdle();
        Assert.Equal(3, PlayerPrefs.GetInt(ApplicationLimit.OpenCountKey));
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void P11_ClockSetBackQuits()
    {
        // A last run date three days after today means the clock went back, so the load quits and
        // logs its message.
        PlayerPrefs.SetString(ApplicationLimit.LastRunDateKey, DateTime.Today.AddDays(3).ToString());
        Load("App");
        Assert.True(Engine.QuitRequested);
        Assert.Contains(Engine.Errors, e => e.Contains("Modify date,quit"));
    }

    [Fact]
    public void SpringGUIExamples_RunAndShowToday()
    {
        // The example scene loads without errors, and its date picker starts on today, both in its
        // text and in its value.
        Load("SpringGUI");
        Assert.Empty(Engine.Errors);   // the graph examples' injections ran
        Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), Txt("Canvas/DatePicker/Picker/Text"));
        Assert.Equal(DateTime.Today, Find("Canvas/DatePicker").GetComponent<DatePickerExample>().DatePicker.DateTime);
    }
}
