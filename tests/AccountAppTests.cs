/*
 * Drives the online account screens of the Managers scene with clicks and typing, while an
 * in-process Server acts as the backend and its store is inspected directly. Each test instance
 * builds its own Server with one admin account, starts it and points HttpManager.ApiUrl at it
 * before any scene loads. Dispose closes the controller link if one was opened, then stops the
 * server. Tests reach objects by paths relative to the Managers prefab, read dialogs through
 * DialogMessage, and compare titles and list pages with what the server was seeded with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ApiServer;
using ControllerStandIn;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The online account app (JOBS.md A1–A10) through the Managers scene, against the replacement
/// backend started in-process on a free loopback port.
/// </summary>
public class AccountAppTests : EngineTest
{
    /// <summary>
    /// This is the prefix of the Managers prefab's clone, so the slash lets relative paths follow
    /// it. Info and A9 give Engine.FindPath the bare name without it.
    /// </summary>
    const string M = "Managers(Clone)/";
    /// <summary>
    /// A new Server per test instance, so each test starts from a store holding only the admin
    /// account plus whatever the test seeds.
    /// </summary>
    readonly Server server = new Server();
    /// <summary>
    /// Seeded with password "123456" and a balance of 7, which A1 reads back as Info().balance 7
    /// and A6 as the text "7次".
    /// </summary>
    readonly Account admin;
    /// <summary>
    /// Set only by A9, which drives the Contrast scene over it; Dispose closes it when present.
    /// </summary>
    ControllerLink link;

    public AccountAppTests()
    {
        PathPrefix = M;   // every object of these tests sits under the Managers prefab
        // The account is added before Start. ApiUrl is taken from server.Url only after Start,
        // because port 0 leaves the real port to be chosen when the server starts.
        admin = server.AddAccount("admin", "123456", "市人民医院", 7);
        server.Start(0);
        HttpManager.ApiUrl = server.Url;
    }

    public override void Dispose()
    {
        if (link != null) link.Dispose();
        server.Stop();
        base.Dispose();
    }

    // ---- helpers ----------------------------------------------------------------------------------

    static string Field(string path) { return Find(path).GetComponent<InputField>().text; }
    /// <summary>
    /// Gives null while the dialog window is hidden, so a test can assert Null after pressing a
    /// dialog button to show the dialog closed.
    /// </summary>
    static string DialogMessage() { return Shown("Dialog/Window") ? Txt("Dialog/Window/Message") : null; }
    /// <summary>
    /// The AccountInfo on the Managers root holds what login filled in: id, hospital_name, balance
    /// and password. Its id stays null after a failed login.
    /// </summary>
    static AccountInfo Info() { return Engine.FindPath("Managers(Clone)").GetComponent<AccountInfo>(); }

    /// <summary>
    /// Loads Managers afresh on every call, so a test can log in again after a scene change.
    /// Remember is clicked only when its state differs from the wanted one, because a click flips
    /// it.
    /// </summary>
    void LogIn(string user = "admin", string password = "123456", bool remember = false)
    {
        Load("Managers");
        Type("LogIn/UserName", user);
        Type("LogIn/PassWord", password);
        if (remember != Find("LogIn/Remember").GetComponent<Toggle>().isOn) Click("LogIn/Remember");
        Click("LogIn/LogInBtn");
    }

    /// <summary>Opens the date picker with a button and clicks the cell of that day of the shown month.</summary>
    static void PickDay(string button, int day)
    {
        // The picker must be open before the click and closed after it. The cell is the first in
        // the Days grid whose label equals the day number, e.g. day 1 matches the label "1".
        Click(button);
        Assert.True(Shown("DataManager/DatePicker"));
        GameObject cell = Rows("DataManager/DatePicker/Calendar/Days").First(c => c.GetComponentInChildren<Text>().text == day.ToString());
        Click(cell);
        Assert.False(Shown("DataManager/DatePicker"));
    }

    /// <summary>
    /// The date of that day in the current month as yyyy-MM-dd, the form the picker writes into the
    /// date labels, as A4 and A8 compare.
    /// </summary>
    static string ThisMonth(int day) { return new DateTime(DateTime.Today.Year, DateTime.Today.Month, day).ToString("yyyy-MM-dd"); }

    void AddPeople(int n)
    {
        // Person i gets name 病人i, phone 1380000 followed by i in four digits, and sex "1" when i
        // is even, "2" when odd. For i = 3 that gives 13800000003, sex "2" and birthday 1990-01-04
        // (3 % 28 + 1 = 4).
        for (int i = 1; i <= n; i++)
            server.AddPerson(admin, "病人" + i, "1380000" + i.ToString("0000"), i % 2 == 0 ? "1" : "2", "1990-01-" + (i % 28 + 1).ToString("00"));
    }

    // ---- A1 log in -------------------------------------------------------------------------------

    [Fact]
    public void A1_LogInFillsAccountShowsListAndRemembersTheLogin()
    {
        // Two people fit on one page, hence "1/1" below.
        AddPeople(2);
        LogIn(remember: true);

        Assert.True(Shown("UserInfo"));
        Assert.False(Shown("LogIn"));
        Assert.Equal("用户信息", Txt("Title"));
        Assert.Equal(admin.id, Info().id);
        Assert.Equal("市人民医院", Info().hospital_name);
        Assert.Equal(7, Info().balance);
        Assert.Equal(2, Rows("UserInfo/List").Count);
        Assert.Equal("1/1", Txt("UserInfo/Page"));

        // A restart of the engine and a new load show the user name and password already typed,
        // because this login asked to remember them.
        Engine.Reset();
        Load("Managers");
        Assert.Equal("admin", Field("LogIn/UserName"));
        Assert.Equal("123456", Field("LogIn/PassWord"));
    }

    [Fact]
    public void A1_WrongPasswordShowsLoginFailedAndForgetsNothing()
    {
        // A wrong password leaves the account id unset and the login panel open; pressing Yes
        // closes the dialog.
        LogIn(password: "654321");
        Assert.Equal(Tools.Log.logFailed, DialogMessage());
        Assert.True(Shown("LogIn"));
        Assert.Null(Info().id);
        Click("Dialog/Window/Yes");
        Assert.Null(DialogMessage());
    }

    [Fact]
    public void A1_ServerDownShowsNetworkDialog()
    {
        // With the backend stopped the request cannot connect, which shows the network dialog
        // rather than the login-failed one.
        server.Stop();
        LogIn();
        Assert.Equal(Tools.Log.NetFailed, DialogMessage());
        Assert.True(Shown("LogIn"));
    }

    // ---- A2 quit ---------------------------------------------------------------------------------

    [Fact]
    public void A2_ExitButtonEndsTheProgram()
    {
        Load("Managers");
        Assert.False(Engine.QuitRequested);
        Click("LogIn/ExitBtn");
        Assert.True(Engine.QuitRequested);
    }

    // ---- A3 patient list -------------------------------------------------------------------------

    [Fact]
    public void A3_ListShowsSixAPageWithSexAndSearches()
    {
        // Thirteen seeded people plus 王芳 make 14. At six a page that is 3 pages (6 + 6 + 2), so
        // page 3 holds 病人13 and 王芳.
        AddPeople(13);
        server.AddPerson(admin, "王芳", "13912345678", "2", "1985-06-01");
        LogIn();

        Assert.Equal("1/3", Txt("UserInfo/Page"));
        List<GameObject> rows = Rows("UserInfo/List");
        Assert.Equal(6, rows.Count);
        Assert.Equal("病人1", RowText(rows[0], "NameBtn/Name"));
        // Seeded sex "2" shows as 女 and "1" as 男: 病人1 is odd and 病人2 is even.
        Assert.Equal("女", RowText(rows[0], "Sex"));
        Assert.Equal("男", RowText(rows[1], "Sex"));

        Click("UserInfo/PageRight");
        Click("UserInfo/PageRight");
        Assert.Equal("3/3", Txt("UserInfo/Page"));
        Assert.Equal(new[] { "病人13", "王芳" }, Rows("UserInfo/List").Select(r => RowText(r, "NameBtn/Name")));
        // A right arrow on the last page keeps it at 3/3.
        Click("UserInfo/PageRight");
        Assert.Equal("3/3", Txt("UserInfo/Page"));
        Click("UserInfo/PageLeft");
        Assert.Equal("2/3", Txt("UserInfo/Page"));

        // The search narrows the list to 王芳 alone and restarts paging at 1/1. A search with no
        // match shows "0/0" and an empty list.
        Type("UserInfo/SearchInput", "王");
        Click("UserInfo/SearchBtn");
        Assert.Equal("1/1", Txt("UserInfo/Page"));
        Assert.Equal("王芳", RowText(Rows("UserInfo/List").Single(), "NameBtn/Name"));

        Type("UserInfo/SearchInput", "无此人");
        Click("UserInfo/SearchBtn");
        Assert.Equal("0/0", Txt("UserInfo/Page"));
        Assert.Empty(Rows("UserInfo/List"));
    }

    // ---- A4 add patient --------------------------------------------------------------------------

    [Fact]
    public void A4_AddPatientPostsOnceRefreshesTheListAndArrowsStepOnePage()
    {
        // Twelve seeded people fill two pages. The two added below make 14, so a third page holds
        // just the new ones.
        AddPeople(12);
        LogIn();
        // Adding twice checks that each save posts exactly one person (the store grows by n) and
        // that the form opens empty the second time.
        for (int n = 1; n <= 2; n++)
        {
            Click("UserInfo/AddUserBtn");
            Assert.Equal("新增用户", Txt("Title"));
            Assert.Equal("", Field("AddUser/Name"));
            Type("AddUser/Name", "新病人" + n);
            Type("AddUser/Phone", "1370000000" + n);
            // The sex is typed as text; 女 ends up stored as "2", as the check on the last added
            // person shows.
            Type("AddUser/Sex", "女");
            PickDay("AddUser/BirthdayBtn", 1);
            Assert.Equal(ThisMonth(1), Txt("AddUser/Birthday"));
            Click("AddUser/Save");

            Assert.True(Shown("UserInfo"));
            Assert.Equal(12 + n, server.Store.people.Count);
        }
        Person added = server.Store.people.Last();
        // The phone "1370000000" + 2 gives 13700000002, and the birthday is the picked first of
        // the month.
        Assert.Equal(("新病人2", "13700000002", "2", ThisMonth(1)), (added.name, added.phone, added.sex, added.birthday));

        Assert.Equal("1/3", Txt("UserInfo/Page"));
        Click("UserInfo/PageRight");
        Assert.Equal("2/3", Txt("UserInfo/Page"));
        Click("UserInfo/PageRight");
        Assert.Equal(new[] { "新病人1", "新病人2" }, Rows("UserInfo/List").Select(r => RowText(r, "NameBtn/Name")));
    }

    [Fact]
    public void A4_EmptyFieldOrAnotherSexShowsItsDialogAndSendsNothing()
    {
        LogIn();
        Click("UserInfo/AddUserBtn");
        Type("AddUser/Name", "张三");
        Type("AddUser/Phone", "13800000000");
        // The birthday is still empty, so this save is refused as incomplete.
        Type("AddUser/Sex", "男");
        Click("AddUser/Save");
        Assert.Equal(Tools.Log.notFillUserInfo, DialogMessage());
        Click("Dialog/Window/Yes");

        PickDay("AddUser/BirthdayBtn", 1);
        // Every field is now filled but the sex is 未知, which gets its own dialog. The store stays
        // empty after both attempts and the form stays open.
        Type("AddUser/Sex", "未知");
        Click("AddUser/Save");
        Assert.Equal(Tools.Log.sexError, DialogMessage());
        Assert.Empty(server.Store.people);
        Assert.True(Shown("AddUser"));
    }

    [Fact]
    public void A4_RefusalFromTheServerShowsItsMessage()
    {
        // The store already holds 张三 with the same phone. The dialog shows the server's reply text
        // "用户已存在", and the store keeps its single person.
        server.AddPerson(admin, "张三", "13800000000", "1", "1980-01-01");
        LogIn();
        Click("UserInfo/AddUserBtn");
        Type("AddUser/Name", "张三");
        Type("AddUser/Phone", "13800000000");
        Type("AddUser/Sex", "男");
        PickDay("AddUser/BirthdayBtn", 1);
        Click("AddUser/Save");
        Assert.Equal("用户已存在", DialogMessage());
        Assert.Single(server.Store.people);
    }

    // ---- A5 edit patient -------------------------------------------------------------------------

    [Fact]
    public void A5_EditPatientFromItsRowPrefillsAndSaves()
    {
        Person p = server.AddPerson(admin, "李四", "13600000000", "2", "1975-03-09");
        LogIn();
        Click(Rows("UserInfo/List").Single().transform.Find("Change").gameObject);

        Assert.Equal("修改信息", Txt("Title"));
        Assert.Equal("李四", Field("AddUser/Name"));
        Assert.Equal("13600000000", Field("AddUser/Phone"));
        // Stored sex "2" comes back as the word 女 in the form.
        Assert.Equal("女", Field("AddUser/Sex"));
        Assert.Equal("1975-03-09", Txt("AddUser/Birthday"));

        Type("AddUser/Phone", "13611112222");
        Type("AddUser/Sex", "男");
        Click("AddUser/Save");

        Assert.True(Shown("UserInfo"));
        // p is the server's own Person object, so the save shows on it directly. The store still
        // has one person, so an edit changes the existing person instead of adding one.
        Assert.Equal(("13611112222", "1"), (p.phone, p.sex));
        Assert.Single(server.Store.people);
        GameObject row = Rows("UserInfo/List").Single();
        Assert.Equal(("13611112222", "男"), (RowText(row, "Phone"), RowText(row, "Sex")));
    }

    // ---- A6 account info -------------------------------------------------------------------------

    [Fact]
    public void A6_AccountPanelShowsHospitalAccountMaskedPasswordAndBalance()
    {
        LogIn();
        // Administrator is an intermediate menu titled 账户/检查次数 that leads to the account panel and
        // to the check-count query.
        Click("UserInfo/AdministratorBtn");
        Assert.Equal("账户/检查次数", Txt("Title"));
        Click("Administrator/Account");
        Assert.Equal("账户信息", Txt("Title"));
        Assert.Equal("市人民医院", Txt("AccountPanel/Hospital"));
        Assert.Equal("admin", Txt("AccountPanel/Account"));
        // The password appears masked, not as the stored 123456.
        Assert.Equal("******", Txt("AccountPanel/Password"));
        Assert.Equal("7次", Txt("AccountPanel/Balance"));
    }

    // ---- A7 change password ----------------------------------------------------------------------

    void OpenChangePassword()
    {
        // Logging in with Remember on stores the password in PlayerPrefs, and A7 checks that this
        // value is replaced by the new password.
        LogIn(remember: true);
        Click("UserInfo/AdministratorBtn");
        Click("Administrator/Account");
        Click("AccountPanel/ChangePass");
        Assert.Equal("修改密码", Txt("Title"));
    }

    [Fact]
    public void A7_ChangePasswordAsksFirstThenPostsMd5sAndShowsTheReply()
    {
        OpenChangePassword();
        Type("ChangePassword/OldPass", "123456");
        Type("ChangePassword/NewPass", "abc999");
        Type("ChangePassword/RefPass", "abc999");

        // The first press only asks for confirmation. No closes the dialog and leaves the server's
        // hash of the password untouched.
        Click("ChangePassword/Change");
        Assert.Equal(Tools.Log.IsChnagePass, DialogMessage());
        Assert.True(Shown("Dialog/Window/No"));
        Click("Dialog/Window/No");
        Assert.Null(DialogMessage());
        Assert.Equal(Store.Md5("123456"), admin.passwordMd5);

        Click("ChangePassword/Change");
        // Yes sends the change and the reply text is shown. The server hash, AccountInfo and the
        // remembered PlayerPrefs value then all hold the new password.
        Click("Dialog/Window/Yes");
        Assert.Equal("修改成功", DialogMessage());
        Assert.Equal(Store.Md5("abc999"), admin.passwordMd5);
        Assert.Equal("abc999", Info().password);
        Assert.Equal("abc999", PlayerPrefs.GetString("passWord"));

        // A fresh load logs in with the prefilled, now updated password alone, without typing.
        Load("Managers");
        Click("LogIn/LogInBtn");
        Assert.True(Shown("UserInfo"));
    }

    [Fact]
    public void A7_WrongOldPasswordOrDifferentRepeatShowsItsDialog()
    {
        // Each error dialog comes only after the confirmation is accepted, so Yes is pressed
        // before every check.
        OpenChangePassword();
        Type("ChangePassword/OldPass", "000000");
        Type("ChangePassword/NewPass", "abc");
        Type("ChangePassword/RefPass", "abc");
        Click("ChangePassword/Change");
        Click("Dialog/Window/Yes");
        Assert.Equal(Tools.Log.OldPassFailed, DialogMessage());

        // The new password stays "abc" from above while the repeat is "abd". With the right old
        // password this is refused as a mismatch, and the hash is unchanged.
        Type("ChangePassword/OldPass", "123456");
        Type("ChangePassword/RefPass", "abd");
        Click("ChangePassword/Change");
        Click("Dialog/Window/Yes");
        Assert.Equal(Tools.Log.PassDifferent, DialogMessage());
        Assert.Equal(Store.Md5("123456"), admin.passwordMd5);
    }

    // ---- A8 examination count query --------------------------------------------------------------

    [Fact]
    public void A8_CheckCountListsTheRangeSixAPageWithTheWholeEndDay()
    {
        // Seeded checks: six for 赵一 on day 1 from 09:00 to 14:00, and two for 钱二, one on day 2 and
        // one on the last day at 23:59. There is also one on the previous month's last day and one
        // belonging to another account.
        Person a = server.AddPerson(admin, "赵一", "1", "1", "1990-01-01");
        Person b = server.AddPerson(admin, "钱二", "2", "2", "1991-01-01");
        DateTime first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        int last = DateTime.DaysInMonth(first.Year, first.Month);
        for (int i = 0; i < 6; i++) server.AddCheck(admin, a, first.AddHours(9 + i).ToString(Store.TimeFormat), "检查");
        server.AddCheck(admin, b, first.AddDays(1).ToString(Store.TimeFormat), "检查");
        // This check counts only if the end date takes in the whole last day, up to 23:59.
        server.AddCheck(admin, b, first.AddDays(last - 1).AddHours(23).AddMinutes(59).ToString(Store.TimeFormat), "检查");
        server.AddCheck(admin, b, first.AddDays(-1).ToString(Store.TimeFormat), "上月");
        Account other = server.AddAccount("other", "x", "别的医院");
        server.AddCheck(other, server.AddPerson(other, "孙三", "3", "1", "1992-01-01"), first.AddHours(10).ToString(Store.TimeFormat));

        LogIn();
        Click("UserInfo/AdministratorBtn");
        Click("Administrator/Number");
        Assert.Equal("检查次数查询", Txt("Title"));
        PickDay("CheckNumber/StartBtn", 1);
        PickDay("CheckNumber/EndBtn", last);
        Assert.Equal((ThisMonth(1), ThisMonth(last)), (Txt("CheckNumber/StartTxt"), Txt("CheckNumber/EndTxt")));
        Click("CheckNumber/Search");

        // 6 + 1 + 1 = 8 checks of this account fall in the month; the previous month's and the
        // other account's are left out. Eight at six a page make 2 pages, the second holding both
        // of 钱二's checks.
        Assert.Equal("总检查次数为：8次", Txt("CheckNumber/Total"));
        Assert.Equal("1/2", Txt("CheckNumber/Page"));
        List<GameObject> rows = Rows("CheckNumber/List");
        Assert.Equal(6, rows.Count);
        // Rows are numbered from 1, and the first is 赵一's 09:00 check.
        Assert.Equal(("1", "赵一", first.AddHours(9).ToString(Store.TimeFormat)), (RowText(rows[0], "Item"), RowText(rows[0], "Name"), RowText(rows[0], "Time")));
        Click("CheckNumber/PageRight");
        Assert.Equal("2/2", Txt("CheckNumber/Page"));
        Assert.Equal(new[] { "钱二", "钱二" }, Rows("CheckNumber/List").Select(r => RowText(r, "Name")));

        // With start and end both on the last day, only the 23:59 check remains.
        PickDay("CheckNumber/StartBtn", last);
        Click("CheckNumber/Search");
        Assert.Equal("总检查次数为：1次", Txt("CheckNumber/Total"));
        Assert.Equal("1/1", Txt("CheckNumber/Page"));
    }

    [Fact]
    public void A8_MissingDateOrEndBeforeStartShowsItsDialog()
    {
        LogIn();
        Click("UserInfo/AdministratorBtn");
        Click("Administrator/Number");
        // An end picked alone leaves the start blank. A start of day 2 after an end of day 1 is
        // then refused, and no total is written.
        PickDay("CheckNumber/EndBtn", 1);
        Click("CheckNumber/Search");
        Assert.Equal(Tools.Log.DateIsBlank, DialogMessage());
        Click("Dialog/Window/Yes");

        PickDay("CheckNumber/StartBtn", 2);
        Click("CheckNumber/Search");
        Assert.Equal(Tools.Log.EndDateFailed, DialogMessage());
        Assert.Equal("", Txt("CheckNumber/Total"));
    }

    // ---- A9 examination menu ---------------------------------------------------------------------

    [Fact]
    public void A9_EachOfTheNineButtonsLoadsItsTestScene_TheControllerDrivesContrast()
    {
        var buttons = new[] { ("Same", "Same"), ("Hess", "1-1YanWei"), ("Blend", "Blend"), ("Stereo", "litishi"),
            ("Contrast", "Contrast"), ("Outline", "Outline"), ("Direction", "KongJian"), ("Exquisite", "JingXi"), ("Colour", "SeJue") };
        server.AddPerson(admin, "周五", "5", "1", "1990-05-05");
        // Each pair names the scene its button must load. The loop logs in again each time,
        // because loading that scene removes the Managers object.
        foreach (var (button, scene) in buttons)
        {
            LogIn();
            Click(Rows("UserInfo/List").Single().transform.Find("Check").gameObject);
            Assert.Equal("检查", Txt("Title"));
            Assert.Equal("周五", Find("CheckManager").GetComponent<CheckManager>().userInfo.name);
            // Errors are cleared before the click so that only exceptions raised by this scene
            // change are checked.
            Engine.Errors.Clear();
            Click("CheckManager/" + button);
            Engine.Step(3);
            Assert.True(SceneManager.GetSceneByName(scene).isLoaded);
            Assert.Null(Engine.FindPath("Managers(Clone)"));
            Assert.DoesNotContain(Engine.Errors, e => e.Contains("Exception"));
        }

        // the controller connects to the address the login screen shows and drives Contrast
        LogIn();
        link = new ControllerLink();
        // The address is the text of the login panel's IP label, with a five-second connect
        // timeout.
        link.Connect(Txt("LogIn/IP"), ControllerLink.DefaultPort, TimeSpan.FromSeconds(5));
        Click(Rows("UserInfo/List").Single().transform.Find("Check").gameObject);
        Click("CheckManager/Contrast");
        var cm = UnityEngine.Object.FindObjectOfType<ContrastManager>();
        link.SendRaw(ControllerLink.ParseLine("SyncPoint 0 3 1", out _));   // left eye, level 3, opening down
        // Waits until the Contrast scene shows the eye named by the sent point before answering.
        Until(() => cm.warring.text == "左眼");
        // Clicking Down, the opening sent above, must bring an OK command back over the link.
        Engine.Click(Engine.FindPath("Contrast/Answers/Down"));
        BluethParams answer = null;
        Until(() => link.TryTake(out answer));
        Assert.Equal(Command.OK, answer.Type);
    }

    // ---- A10 back button and check-record panel --------------------------------------------------

    [Fact]
    public void A10_BackGoesToThePreviousPanelWithItsTitle()
    {
        server.AddPerson(admin, "吴六", "6", "2", "1990-06-06");
        LogIn();
        // A row's NameBtn opens that patient's check-record panel.
        Click(Rows("UserInfo/List").Single().transform.Find("NameBtn").gameObject);
        Assert.True(Shown("CheckRecord"));
        Assert.Equal("检查记录", Txt("Title"));
        // Each Back returns to the panel shown before and restores its title.
        Click("Back");
        Assert.True(Shown("UserInfo"));
        Assert.Equal("用户信息", Txt("Title"));

        Click("UserInfo/AdministratorBtn");
        Click("Administrator/Number");
        Click("Back");
        Assert.True(Shown("Administrator"));
        Assert.Equal("账户/检查次数", Txt("Title"));
        Click("Administrator/Account");
        Click("AccountPanel/ChangePass");
        Click("Back");
        Assert.True(Shown("AccountPanel"));
        Assert.Equal("账户信息", Txt("Title"));
        // Two more presses pass Administrator to reach UserInfo, and one from UserInfo returns to
        // the login panel.
        Click("Back");
        Click("Back");
        Assert.True(Shown("UserInfo"));
        Click("Back");
        Assert.True(Shown("LogIn"));
        Assert.False(Shown("UserInfo"));
    }
}
