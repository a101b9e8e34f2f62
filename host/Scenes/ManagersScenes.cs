// Scene "Managers" of the online account app: what the scene file and the "Managers" prefab would
// hold. The scene places the prefab (so it is named "Managers(Clone)", which UserInfoUI looks up)
// beside an EventSystem, and places the headset's "MainManager" prefab as Splash does
// (DontDestroyMusicClass, showing the headset's address on the login screen), so the test scenes
// that the check menu loads find their remote link. The prefab: MainManager, AccountInfo and
// ManagerLog on its root, the nine panels named after PanelType (LogIn active, the others
// inactive), the Dialog, the DataManager with its month calendar, and the row prefabs of
// UserInfoUI and NumberUI. No program logic here: only objects, components, field values and the
// Button wiring a scene file holds.
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static HostScenes.SceneKit;

namespace HostScenes
{
    public static class ManagersScenes
    {
        public const string PrefabPath = "Managers";
        public const string UserRowPath = "Managers/UserItem";
        public const string NumberRowPath = "Managers/NumberItem";

        public static void Register()
        {
            Engine.RegisterPrefab(UserRowPath, BuildUserRow);
            Engine.RegisterPrefab(NumberRowPath, BuildNumberRow);
            Engine.RegisterPrefab(PrefabPath, BuildManagers);
            Engine.RegisterScene("Managers", () =>
            {
                Add<EventSystem>(Go("EventSystem"));
                GameObject managers = Object.Instantiate(Resources.Load<GameObject>(PrefabPath));
                Add<DontDestroyMusicClass>(Go("DontDestroy"), ("IPTex", managers.transform.Find("LogIn/IP").GetComponent<Text>()),
                    ("MusicBk", HeadsetKit.Prefab("MainManager")));
            });
        }

        static GameObject Panel(GameObject root, string name)
        {
            GameObject p = Go(name, root);
            p.SetActive(name == nameof(PanelType.LogIn));
            return p;
        }

        static GameObject BuildManagers()
        {
            GameObject root = Go("Managers");
            Text title = Text(root, "Title", "用户信息");
            Button back = Btn(root, "Back", "返回");

            // LogIn
            GameObject logIn = Panel(root, nameof(PanelType.LogIn));
            InputField userName = Input(logIn, "UserName");
            InputField passWord = Input(logIn, "PassWord");
            passWord.contentType = InputField.ContentType.Password;
            Toggle remember = Toggle(logIn, "Remember");
            Text(remember.gameObject, "Label", "记住密码");
            Button logInBtn = Btn(logIn, "LogInBtn", "登录");
            Button exitBtn = Btn(logIn, "ExitBtn", "退出");
            Text(logIn, "IP");

            // UserInfo: the patient list
            GameObject userInfo = Panel(root, nameof(PanelType.UserInfo));
            InputField searchInput = Input(userInfo, "SearchInput");
            Button searchBtn = Btn(userInfo, "SearchBtn", "搜索");
            Button addUserBtn = Btn(userInfo, "AddUserBtn", "新增用户");
            Button administratorBtn = Btn(userInfo, "AdministratorBtn", "账户");
            GameObject userList = Go("List", userInfo);
            Button pageLeftBtn = Btn(userInfo, "PageLeft", "<");
            Text promptText = Text(userInfo, "Page");
            Button pageRightBtn = Btn(userInfo, "PageRight", ">");

            // AddUser: add / edit form
            GameObject addUser = Panel(root, nameof(PanelType.AddUser));
            InputField nameInput = Input(addUser, "Name");
            InputField phoneInput = Input(addUser, "Phone");
            InputField sexInput = Input(addUser, "Sex");
            Text birthday = Text(addUser, "Birthday");
            Button birthdayBtn = Btn(addUser, "BirthdayBtn", "选择生日");
            Button save = Btn(addUser, "Save", "保存");

            // Administrator: account / examination count menu
            GameObject admin = Panel(root, nameof(PanelType.Administrator));
            Button accountBtn = Btn(admin, "Account", "账户信息");
            Button numberBtn = Btn(admin, "Number", "检查次数查询");

            // AccountPanel
            GameObject accountPanel = Panel(root, nameof(PanelType.AccountPanel));
            Text hospital = Text(accountPanel, "Hospital");
            Text account = Text(accountPanel, "Account");
            Text password = Text(accountPanel, "Password");
            Text balance = Text(accountPanel, "Balance");
            Button changePass = Btn(accountPanel, "ChangePass", "修改密码");

            // ChangePassword
            GameObject changePassword = Panel(root, nameof(PanelType.ChangePassword));
            InputField oldPass = Input(changePassword, "OldPass");
            InputField newPass = Input(changePassword, "NewPass");
            InputField refPass = Input(changePassword, "RefPass");
            Button change = Btn(changePassword, "Change", "确认修改");

            // CheckRecord (empty in src)
            GameObject checkRecord = Panel(root, nameof(PanelType.CheckRecord));

            // CheckNumber: examination count query
            GameObject checkNumber = Panel(root, nameof(PanelType.CheckNumber));
            Button startBtn = Btn(checkNumber, "StartBtn", "开始日期");
            Text startTxt = Text(checkNumber, "StartTxt");
            Button endBtn = Btn(checkNumber, "EndBtn", "结束日期");
            Text endTxt = Text(checkNumber, "EndTxt");
            Button search = Btn(checkNumber, "Search", "查询");
            GameObject numberList = Go("List", checkNumber);
            Button leftBtn = Btn(checkNumber, "PageLeft", "<");
            Text pageTxt = Text(checkNumber, "Page");
            Button rightBtn = Btn(checkNumber, "PageRight", ">");
            Text totalTxt = Text(checkNumber, "Total");

            // CheckManager: the examination menu, in SceneGroup's order
            GameObject checkManager = Panel(root, nameof(PanelType.CheckManager));
            Button sameBtn = Btn(checkManager, "Same", "同视");
            Button hessBtn = Btn(checkManager, "Hess", "眼位");
            Button blendBtn = Btn(checkManager, "Blend", "融合");
            Button stereoBtn = Btn(checkManager, "Stereo", "立体视");
            Button contrastBtn = Btn(checkManager, "Contrast", "对比度");
            Button outlineBtn = Btn(checkManager, "Outline", "轮廓");
            Button directionBtn = Btn(checkManager, "Direction", "空间");
            Button exquisiteBtn = Btn(checkManager, "Exquisite", "精细");
            Button colourBtn = Btn(checkManager, "Colour", "色觉");

            // Dialog: the holder stays active (its Start wires Yes/No), the window is shown on demand
            GameObject dialogGo = Go("Dialog", root);
            GameObject window = Go("Window", dialogGo);
            window.SetActive(false);
            Text titleTex = Text(window, "Title");
            Text messgeTex = Text(window, "Message");
            Button yesBtn = Btn(window, "Yes", "确定");
            Button noBtn = Btn(window, "No", "取消");
            Dialog dialog = Add<Dialog>(dialogGo, ("dialog", window), ("titleTex", titleTex), ("messgeTex", messgeTex),
                ("yesBtn", yesBtn), ("noBtn", noBtn));

            // DataManager with the date picker: a month calendar of 42 day cells, each wired to YesBtn
            GameObject dataGo = Go("DataManager", root);
            GameObject picker = Go("DatePicker", dataGo);
            picker.SetActive(false);
            DataManager dataManager = Add<DataManager>(dataGo, ("dataChoose", picker));
            GameObject calGo = Go("Calendar", picker);
            Text monthText = Text(calGo, "Month");
            Button prevMonth = Btn(calGo, "PrevMonth", "<");
            Button nextMonth = Btn(calGo, "NextMonth", ">");
            GameObject days = Go("Days", calGo);
            for (int i = 0; i < 42; i++)
            {
                Button day = Btn(days, "Cell" + i, null, dataManager.YesBtn);
                Add<DayButton>(day.gameObject, ("DayText", Text(day.gameObject, "Text")));
            }
            Add<Calendar>(calGo, ("MonthText", monthText), ("PrevMonthButton", prevMonth), ("NextMonthButton", nextMonth));
            Btn(picker, "Cancel", "取消", dataManager.NoBtn);

            // Components of the root and the panels
            Add<AccountInfo>(root);
            Add<MainManager>(root, ("back", back), ("title", title), ("dialog", dialog), ("dataManager", dataManager),
                ("panels", new object[] { logIn, userInfo, addUser, admin, accountPanel, changePassword, checkRecord, checkNumber, checkManager }));
            Add<ManagerLog>(root, ("userNameInput", userName), ("passWordInput", passWord), ("rememberPassWord", remember),
                ("logInBtn", logInBtn), ("exitBtn", exitBtn));

            Add<UserInfoManager>(userInfo, ("manager", root), ("addUserBtn", addUserBtn), ("administratorBtn", administratorBtn),
                ("searchInput", searchInput), ("searchBtn", searchBtn), ("userListParent", userList), ("pageLeftBtn", pageLeftBtn),
                ("promptText", promptText), ("pageRightBtn", pageRightBtn), ("userPrefab", Resources.Load<GameObject>(UserRowPath)));
            Add<AddUser>(addUser, ("manager", root), ("nameInput", nameInput), ("phoneInput", phoneInput), ("sexInput", sexInput),
                ("birthday", birthday), ("birthdayBtn", birthdayBtn), ("save", save));
            Add<AdminManager>(admin, ("manager", root), ("account", accountBtn), ("number", numberBtn));
            Add<AccountManager>(accountPanel, ("manager", root), ("hospital_name", hospital), ("account", account),
                ("password", password), ("balance", balance), ("changePass", changePass));
            Add<ChangePassword>(changePassword, ("manager", root), ("oldPass", oldPass), ("newPass", newPass),
                ("refPass", refPass), ("change", change));
            Add<CheckRecord>(checkRecord);
            Add<CheckNumber>(checkNumber, ("checkNumber", checkNumber), ("numberPrefab_parent", numberList),
                ("startBtn", startBtn), ("endBtn", endBtn), ("search", search), ("leftBtn", leftBtn), ("rightBtn", rightBtn),
                ("startTxt", startTxt), ("endTxt", endTxt), ("pageTxt", pageTxt), ("totalTxt", totalTxt),
                ("numberPrefab", Resources.Load<GameObject>(NumberRowPath)), ("manager", root));
            Add<CheckManager>(checkManager, ("sameBtn", sameBtn), ("hessBtn", hessBtn), ("blendBtn", blendBtn),
                ("stereoBtn", stereoBtn), ("contrastBtn", contrastBtn), ("outlineBtn", outlineBtn),
                ("directionBtn", directionBtn), ("exquisiteBtn", exquisiteBtn), ("colourBtn", colourBtn), ("manager", root));
            return root;
        }

        /// <summary>A row of the patient list (UserInfoUI): the name is a button that opens the check record.</summary>
        static GameObject BuildUserRow()
        {
            GameObject row = Go("UserItem");
            Button nameBtn = Button(row, "NameBtn");
            Text name = Text(nameBtn.gameObject, "Name");
            Text phone = Text(row, "Phone");
            Text sex = Text(row, "Sex");
            Text birthday = Text(row, "Birthday");
            Button changeBtn = Btn(row, "Change", "修改");
            Button checkBtn = Btn(row, "Check", "检查");
            Add<UserInfoUI>(row, ("nameBtn", nameBtn), ("name", name), ("phone", phone), ("sex", sex),
                ("birthday", birthday), ("changeBtn", changeBtn), ("checkBtn", checkBtn));
            return row;
        }

        /// <summary>A row of the examination count list (NumberUI): record id, patient name, time.</summary>
        static GameObject BuildNumberRow()
        {
            GameObject row = Go("NumberItem");
            Add<NumberUI>(row, ("_item", Text(row, "Item")), ("_name", Text(row, "Name")), ("_time", Text(row, "Time")));
            return row;
        }
    }
}
