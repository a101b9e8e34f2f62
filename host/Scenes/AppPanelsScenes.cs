// The App scene's state root "App" (a plain GameState: several children may be entered at once,
// e.g. Patient stays shown under a Prompt) and the managers bound to its panels:
//   Toolbar (always shown): title, date, logo, top-up balance, buttons 患者管理 / 充值 / 统计 / 退出
//   Patient (Unique): Main (patient table, search, paging, 新建患者), Edit (the form), None
//   Prompt (Unique): SaveSuccess, XunLianCant, None
//   AddXunLian (Unique): Main (count), Comfirm (name and count), Commit (PatientXunLianAddAction), None
//   PatientOperationDetailsQuery (Unique): Show (the patient's operations), None
//   ReportPrint (Unique): ReportHistory (Unique: PrintView, None), UserInfo, None
//   TongJi (Unique): Show (statistics over a date range), None
//   PromptPanel, ConfirmPanel (shown by PromptManager / ConfirmDlgManager), Loading (overlay)
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using static HostScenes.AppKit;
using static HostScenes.SceneKit;

namespace HostScenes
{
    /// <summary>
    /// Builds the "App" state root with its panels and adds the managers those panels call to the
    /// shared managers object.
    /// </summary>
    public static class AppPanelsScenes
    {
        /// <summary>
        /// managers receives every manager created here. reportTexture is the texture that both
        /// report preview images show, and the print camera in AppReportScenes renders into it.
        /// </summary>
        public static void Build(GameObject managers, RenderTexture reportTexture)
        {
            GameObject app = Go("App");
            Add<Canvas>(app);
            Add<GameState>(app);
            // This manager is created before anything else, for three reasons. The two print
            // buttons later bind to its ReportPrint, and its preview image is set at the end of
            // the method. AppReportScenes.Build also fetches it from managers with GetComponent.
            ReportPrintManager printManager = Add<ReportPrintManager>(managers, ("Copies", 1), ("PrinterName", ""));

            // ---- toolbar ----
            GameObject bar = Go("Toolbar", app);
            // The title starts as "患者管理", and a LanguageKeyToText with key "AppTitle" sits on the
            // same object.
            Add<LanguageKeyToText>(Text(bar, "Title", "患者管理").gameObject, ("Key", "AppTitle"));
            Add<UIDateTimeToText>(Text(bar, "Date").gameObject);
            RawImage logo = Add<RawImage>(Go("Logo", bar));
            // The RawImage is handed to UILoadImage as its target, together with the relative path
            // of the logo file.
            Add<UILoadImage>(logo.gameObject, ("targetRawImage", logo), ("filePath", "Config/Logo.png"));
            Text chargeTimes = Field(bar, "ChargeTimes", "累计充值次数");
            Text leaveTimes = Field(bar, "LeaveTimes", "剩余次数");
            // TopUpManager gets the two balance Texts built just above. The toolbar's top-up
            // button then calls its TopUp.
            TopUpManager topUp = Add<TopUpManager>(managers, ("ChargeTimes", chargeTimes), ("LeaveTimes", leaveTimes));
            StateBtn(bar, "PatientButton", "患者管理", "/App/Patient/Main");
            Btn(bar, "TopUpButton", "充值", topUp.TopUp);
            StateBtn(bar, "TongJiButton", "统计", "/App/TongJi/Show");
            GameObject exit = Go("ExitButton", bar);
            Add<Image>(exit);
            Text(exit, "Text", "退出");
            // Exit is wired through ApplicationExit with Escape as its key rather than through a
            // Button listener.
            Add<ApplicationExit>(exit, ("ExitKeyCode", KeyCode.Escape), ("IsInputExit", true));

            // ---- Patient: Main / Edit / None ----
            GameObject patient = Go("Patient", app);
            Add<GameStateUnique>(patient);
            // The Patient root starts inactive, and the State helper also leaves each of its three
            // children inactive.
            patient.SetActive(false);
            GameObject main = State<GameState>(patient, "Main");
            GameObject edit = State<GameState>(patient, "Edit");
            // None has no content. Cancel and close buttons elsewhere do not target it; here only
            // the Edit form's cancel goes back to Main.
            State<GameState>(patient, "None");

            // the form
            InputField name = InputRow(edit, "Name", "姓名");
            Text(edit, "GenderLabel", "性别");
            GameObject gender = Go("Gender", edit);
            Add<Image>(gender);
            Text caption = Text(gender, "Label", "男");
            // The Dropdown's captionText is the "Label" Text, so the caption it shows is the same
            // object the two buttons below overwrite.
            Dropdown dropdown = Add<Dropdown>(gender, ("captionText", caption));
            // The Male and Female buttons only write "男" or "女" into the shared caption. The last
            // one clicked decides what the caption reads.
            Btn(gender, "Male", "男", () => caption.text = "男");
            Btn(gender, "Female", "女", () => caption.text = "女");
            Text(edit, "BirthdayLabel", "出生日期");
            Text birthday = Text(edit, "Birthday");
            // The Birthday Text is passed to the picker, so the picked date shows in the same Text
            // that PatientManager receives as Birthday.
            DatePicker(edit, "BirthdayPicker", birthday);
            InputField phone = InputRow(edit, "PhoneNumber", "电话");
            InputField doctor = InputRow(edit, "DoctorName", "医生");
            InputField rLuoYan = InputRow(edit, "RightEyeLuoYan", "右眼裸眼视力");
            InputField rJiuZheng = InputRow(edit, "RightEyeJiuZheng", "右眼矫正视力");
            InputField rQiuJing = InputRow(edit, "RightEyeQiuJing", "右眼球镜");
            InputField rZhuJing = InputRow(edit, "RightEyeZhuJing", "右眼柱镜");
            InputField rZhouXiang = InputRow(edit, "RightEyeZhouXiang", "右眼轴向");
            InputField lLuoYan = InputRow(edit, "LeftEyeLuoYan", "左眼裸眼视力");
            InputField lJiuZheng = InputRow(edit, "LeftEyeJiuZheng", "左眼矫正视力");
            InputField lQiuJing = InputRow(edit, "LeftEyeQiuJing", "左眼球镜");
            InputField lZhuJing = InputRow(edit, "LeftEyeZhuJing", "左眼柱镜");
            InputField lZhouXiang = InputRow(edit, "LeftEyeZhouXiang", "左眼轴向");
            Toggle ruoShi = LabelledToggle(edit, "RuoShi", "弱视");
            Toggle xieShi = LabelledToggle(edit, "XieShi", "斜视");
            Toggle zhunFenZi = LabelledToggle(edit, "ZhunFenZi", "准分子");
            Toggle jingTi = LabelledToggle(edit, "JingTi", "晶体");
            Toggle jinShi = LabelledToggle(edit, "JinShi", "近视");

            // Main: current patient, search, table, paging
            Text currentName = Field(main, "CurrentPatientName", "当前患者");
            // Each pair names a PatientManager field and the form object it holds: the input rows,
            // the gender Dropdown, the birthday Text, the five toggles and the current-patient
            // Text on Main.
            PatientManager patients = Add<PatientManager>(managers,
                ("Name", name), ("GenderDropdown", dropdown), ("Birthday", birthday), ("PhoneNumber", phone), ("DoctorName", doctor),
                ("RightEyeLuoYan", rLuoYan), ("RightEyeJiuZheng", rJiuZheng), ("RightEyeQiuJing", rQiuJing), ("RightEyeZhuJing", rZhuJing),
                ("RightEyeZhouXiang", rZhouXiang), ("LeftEyeLuoYan", lLuoYan), ("LeftEyeJiuZheng", lJiuZheng), ("LeftEyeQiuJing", lQiuJing),
                ("LeftEyeZhuJing", lZhuJing), ("LeftEyeZhouXiang", lZhouXiang),
                ("ToggleRuoShi", ruoShi), ("ToggleXieShi", xieShi), ("ToggleZhunFenZi", zhunFenZi), ("ToggleJingTi", jingTi), ("ToggleJinShi", jinShi),
                ("CurrentPatientNameText", currentName));
            // Save calls PatientManager.SavePatient directly, and no state change is attached to
            // this button.
            Btn(edit, "SaveButton", "保存", patients.SavePatient);
            StateBtn(edit, "CancelButton", "取消", "/App/Patient/Main");

            GameObject search = Go("Search", main);
            InputField searchInput = Input(search, "NameInput");
            Button searchButton = Btn(search, "SearchButton", "搜索");
            Button clearButton = Btn(search, "ClearButton", "清空");
            GameObject header = Go("Header", main);
            // Each header Text is named after its own label, for example the child "姓名" shows
            // "姓名".
            foreach (var h in new[] { "姓名", "性别", "出生日期", "电话", "剩余训练次数" }) Text(header, h, h);
            GameObject table = Go("Table", main);
            Text page = Text(main, "Page");
            // The table's own transform is its Content, so rows go under Table. The Page Text and
            // a PrePageCount of 10 are passed as well.
            PatientTableCreator creator = Add<PatientTableCreator>(table, ("Content", table.transform), ("PagePromptText", page), ("PrePageCount", 10));
            // The search and clear buttons get no listener here; they are only handed to
            // PatientTableSearch together with the table creator and the name input.
            Add<PatientTableSearch>(search, ("patientTableCreator", creator), ("patientNameInput", searchInput),
                ("searchButton", searchButton), ("clearButton", clearButton));
            Btn(main, "PrevPage", "上一页", creator.PrevPage);
            Btn(main, "NextPage", "下一页", creator.NextPage);
            // One click does two things: PatientManager.CleanAllUI runs as the button's listener,
            // and the attached UIChangeState targets the Edit state.
            Button newButton = Btn(main, "NewButton", "新建患者", patients.CleanAllUI);
            Add<UIChangeState>(newButton.gameObject, ("GameStateName", "/App/Patient/Edit"));

            // ---- Prompt: SaveSuccess / XunLianCant / None ----
            GameObject prompt = Go("Prompt", app);
            Add<GameStateUnique>(prompt);
            prompt.SetActive(false);
            GameObject saveSuccess = State<GameState>(prompt, "SaveSuccess");
            Text(saveSuccess, "Text", "保存成功！");
            // Both prompt messages close by entering /App/Prompt/None.
            StateBtn(saveSuccess, "OkButton", "确定", "/App/Prompt/None");
            GameObject xunLianCant = State<GameState>(prompt, "XunLianCant");
            Text(xunLianCant, "Text", "该患者没有剩余的训练次数，请先增加训练次数。");
            StateBtn(xunLianCant, "OkButton", "确定", "/App/Prompt/None");
            State<GameState>(prompt, "None");

            // ---- AddXunLian: Main / Comfirm / Commit / None ----
            GameObject addXunLian = Go("AddXunLian", app);
            Add<GameStateUnique>(addXunLian);
            addXunLian.SetActive(false);
            GameObject addMain = State<GameState>(addXunLian, "Main");
            // TopUpSurplusPromptAction sits on the Main state of the add-count dialog, next to its
            // count input.
            Add<TopUpSurplusPromptAction>(addMain);
            Text(addMain, "Title", "增加训练次数");
            InputField countInput = InputRow(addMain, "CountInput", "增加次数");
            GameObject comfirm = State<GameState>(addXunLian, "Comfirm");
            Text(comfirm, "Title", "确认为该患者增加训练次数？");
            Text promptName = Field(comfirm, "PromptName", "患者");
            Text promptCount = Field(comfirm, "PromptCount", "增加次数");
            GameObject commit = State<GameState>(addXunLian, "Commit");
            // Commit holds only PatientXunLianAddAction and has no UI. It is reached from the
            // confirm button below.
            Add<PatientXunLianAddAction>(commit);
            State<GameState>(addXunLian, "None");
            // The manager gets the count input from Main and the two Texts on Comfirm.
            PatientXunLianManager xunLian = Add<PatientXunLianManager>(managers, ("CountInputFiled", countInput),
                ("PromptNameText", promptName), ("PromptCountText", promptCount));
            // OK on Main calls PostXunLianCiShu and has no state change attached here.
            Btn(addMain, "OkButton", "确定", xunLian.PostXunLianCiShu);
            StateBtn(addMain, "CancelButton", "取消", "/App/AddXunLian/None");
            Button comfirmOk = Btn(comfirm, "OkButton", "确认");
            // The confirm button gets an EnterGameStateAction aimed at Commit, and its
            // EnterGameState is added as a persistent click listener.
            EnterGameStateAction toCommit = Add<EnterGameStateAction>(comfirmOk.gameObject, ("GameStateName", "/App/AddXunLian/Commit"));
            Engine.AddPersistentListener(comfirmOk.onClick, (UnityEngine.Events.UnityAction)toCommit.EnterGameState);
            // This second listener is added after the state change, so each confirm click also
            // calls the patient table's CreateTable.
            Engine.AddPersistentListener(comfirmOk.onClick, (UnityEngine.Events.UnityAction)creator.CreateTable);
            StateBtn(comfirm, "CancelButton", "取消", "/App/AddXunLian/None");

            // ---- PatientOperationDetailsQuery: Show / None ----
            GameObject operations = Go("PatientOperationDetailsQuery", app);
            // Unlike Patient, Prompt, AddXunLian and TongJi, this root gets CanReEnter true.
            Add<GameStateUnique>(operations, ("CanReEnter", true));
            operations.SetActive(false);
            GameObject show = State<GameState>(operations, "Show");
            Text(show, "Title", "检查训练记录");
            GameObject opList = Go("List", show);
            Text opPage = Text(show, "Page");
            // The list object is its own Content, and the Page Text goes with it, as in the
            // patient table.
            PatientOperationDetailsQuery opQuery = Add<PatientOperationDetailsQuery>(opList, ("Content", opList.transform), ("PagePromptText", opPage));
            Btn(show, "PrevPage", "上一页", opQuery.PrevPage);
            Btn(show, "NextPage", "下一页", opQuery.NextPage);
            StateBtn(show, "CloseButton", "关闭", "/App/PatientOperationDetailsQuery/None");
            State<GameState>(operations, "None");

            // ---- ReportPrint: ReportHistory (PrintView) / UserInfo / None ----
            GameObject reportPrint = Go("ReportPrint", app);
            Add<GameStateUnique>(reportPrint, ("CanReEnter", true));
            reportPrint.SetActive(false);
            // ReportHistory is itself a unique state with the children PrintView and None. That is
            // why the back button below targets /App/ReportPrint/ReportHistory/None.
            GameObject history = State<GameStateUnique>(reportPrint, "ReportHistory");
            Text(history, "Title", "报告历史");
            GameObject historyList = Go("List", history);
            Text historyPage = Text(history, "Page");
            ReportHistoryQuery historyQuery = Add<ReportHistoryQuery>(historyList, ("Content", historyList.transform), ("PagePromptText", historyPage));
            Btn(history, "PrevPage", "上一页", historyQuery.PrevPage);
            Btn(history, "NextPage", "下一页", historyQuery.NextPage);
            StateBtn(history, "CloseButton", "关闭", "/App/ReportPrint/None");
            GameObject printView = State<GameState>(history, "PrintView");
            RawImage viewImage = Add<RawImage>(Go("Preview", printView));
            // Both preview images, here and under UserInfo, show the one reportTexture.
            viewImage.texture = reportTexture;
            // The print buttons in PrintView and UserInfo both call the same ReportPrint.
            Btn(printView, "PrintButton", "打印", printManager.ReportPrint);
            StateBtn(printView, "BackButton", "返回", "/App/ReportPrint/ReportHistory/None");
            State<GameState>(history, "None");
            GameObject userInfo = State<GameState>(reportPrint, "UserInfo");
            Text(userInfo, "Title", "最新报告");
            RawImage userImage = Add<RawImage>(Go("Preview", userInfo));
            userImage.texture = reportTexture;
            Btn(userInfo, "PrintButton", "打印", printManager.ReportPrint);
            StateBtn(userInfo, "CloseButton", "关闭", "/App/ReportPrint/None");
            State<GameState>(reportPrint, "None");
            // Only the PrintView preview image becomes ScreenshotPreviewRawImage. This is set here
            // because the image did not exist when the manager was added.
            Set(printManager, "ScreenshotPreviewRawImage", viewImage);

            // ---- TongJi: Show / None ----
            GameObject tongJi = Go("TongJi", app);
            Add<GameStateUnique>(tongJi);
            tongJi.SetActive(false);
            GameObject tongJiShow = State<GameState>(tongJi, "Show");
            Text(tongJiShow, "Title", "统计");
            // No date Text is passed, so each picker makes its own "Text" child.
            SpringGUI.DatePicker startDay = DatePicker(tongJiShow, "StartDay");
            SpringGUI.DatePicker endDay = DatePicker(tongJiShow, "EndDay");
            // The query gets both pickers and five Texts that are built inline, each with its
            // label.
            PatientTongJiQuery tongJiQuery = Add<PatientTongJiQuery>(tongJiShow, ("StartDay", startDay), ("EndDay", endDay),
                ("TextStartDay", Field(tongJiShow, "TextStartDay", "开始日期")), ("TextEndDay", Field(tongJiShow, "TextEndDay", "结束日期")),
                ("TextXunLian", Field(tongJiShow, "TextXunLian", "训练")), ("TextJianCha", Field(tongJiShow, "TextJianCha", "检查")),
                ("TextAddXunLian", Field(tongJiShow, "TextAddXunLian", "增加训练次数")));
            Btn(tongJiShow, "TongJiButton", "统计", tongJiQuery.TongJi);
            StateBtn(tongJiShow, "CloseButton", "关闭", "/App/TongJi/None");
            State<GameState>(tongJi, "None");

            // ---- prompt and confirm panels, loading overlay ----
            GameObject promptPanel = Go("PromptPanel", app);
            Text promptText = Text(promptPanel, "Text");
            Button promptOk = Btn(promptPanel, "OkButton", "确定");
            // UIButtonHelper with KeyCode.Return sits on the prompt's OK button.
            Add<UIButtonHelper>(promptOk.gameObject, ("Key", KeyCode.Return));
            promptPanel.SetActive(false);
            // PromptManager gets a relative file path, the panel, its Text and its OK button.
            Add<PromptManager>(managers, ("filePath", "../Config/Prompt.txt"), ("PromptPanel", promptPanel), ("PromptText", promptText),
                ("PromptOkButton", promptOk));

            GameObject confirmPanel = Go("ConfirmPanel", app);
            Text confirmText = Text(confirmPanel, "Text");
            Button confirmOk = Btn(confirmPanel, "OkButton", "确定");
            Button confirmCancel = Btn(confirmPanel, "CancelButton", "取消");
            confirmPanel.SetActive(false);
            Add<ConfirmDlgManager>(managers, ("ConfirmPanel", confirmPanel), ("ConfirmText", confirmText),
                ("ConfirmOkButton", confirmOk), ("ConfirmCancelButton", confirmCancel));

            GameObject loading = Go("Loading", app);
            Text(loading, "Text", "正在加载…");
            GameObject spinner = Go("Spinner", loading);
            Add<Image>(spinner);
            // SpriteHelper gets four sprites loaded from Resources in order, the group name
            // "Loading" and a PlayFrameInterval of 0.3.
            Add<SpriteHelper>(spinner, ("SpriteGroupName", "Loading"), ("PlayFrameInterval", 0.3f), ("Sprites", new object[] {
                Resources.Load<Sprite>("UI/Loading/1"), Resources.Load<Sprite>("UI/Loading/2"),
                Resources.Load<Sprite>("UI/Loading/3"), Resources.Load<Sprite>("UI/Loading/4") }));
            // LoadLevelActiveSelf is added to the loading overlay object itself.
            Add<LoadLevelActiveSelf>(loading);
        }

        /// <summary>
        /// Makes a Toggle with a child Text "Label" that shows the given caption.
        /// </summary>
        static Toggle LabelledToggle(GameObject parent, string name, string label)
        {
            Toggle t = Toggle(parent, name);
            Text(t.gameObject, "Label", label);
            return t;
        }
    }
}
