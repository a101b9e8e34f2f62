// Scene "App" of the patient database app (PC): what its scene file would hold. Roots, in order:
//   EventSystem
//   AppManagers  the singletons (database, doctor, patients, trainings, reports, top-up, prompts,
//                confirm dialog, pool, scene cleaner, language) and ApplicationLimit /
//                OpenFileController
//   App          state root (AppPanelsScenes.cs): the toolbar, the states Patient, Prompt, AddXunLian,
//                PatientOperationDetailsQuery, ReportPrint, TongJi, the prompt/confirm panels and the
//                loading overlay
//   MainMenu     state root (AppMenuScenes.cs): UI/XunLian and UI/JianCha with one state per game
//   Report       the printed report layout (AppReportScenes.cs): the print camera rendering into
//                the texture the previews show, the patient's details and the ten Report*Result
//                panels, active from the start so they register with ReportManager
// and the row prefabs UI/PatientItem, UI/PersonJiLuItem and UI/PatientOperationDetailItem.
// No program logic here: only objects, components, field values and the Button wiring a scene
// file holds (persistent calls to public methods, UIChangeState where the code moves between
// states).
using PathologicalGames;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static HostScenes.SceneKit;

namespace HostScenes
{
    public static class AppScenes
    {
        public static void Register()
        {
            Engine.RegisterPrefab("UI/PatientItem", BuildPatientItem);
            Engine.RegisterPrefab("UI/PersonJiLuItem", BuildPersonJiLuItem);
            Engine.RegisterPrefab("UI/PatientOperationDetailItem", BuildOperationDetailItem);
            Engine.RegisterScene("App", BuildApp);
        }

        static void BuildApp()
        {
            Add<EventSystem>(Go("EventSystem"));

            GameObject managers = Go("AppManagers");
            Add<DatabaseFactory>(managers);
            Add<DoctorManager>(managers, ("DoctorName", "医生"));
            Add<SpawnPool>(managers);
            Add<PoolManagerHelper>(managers);
            Add<MySceneManager>(managers);
            Add<LanguageManager>(managers, ("filePath", "../Config/Language.txt"));
            Add<PatientOperationDetailsManager>(managers);
            Add<ApplicationLimit>(managers, ("appName", "App"));
            Add<OpenFileController>(managers);

            var reportTexture = new RenderTexture(595, 842, 24);
            AppPanelsScenes.Build(managers, reportTexture);
            AppMenuScenes.Build();
            AppReportScenes.Build(managers, reportTexture);
        }

        // ---- row prefabs -----------------------------------------------------------------------

        /// <summary>A row of the patient table: the children PatientItem looks up by name.</summary>
        static GameObject BuildPatientItem()
        {
            GameObject row = Go("PatientItem");
            Text(row, "NameText");
            Text(row, "GenderText");
            Text(row, "BirthdayText");
            Text(row, "PhoneNumberText");
            Text(row, "XunLianCountText");
            Btn(row, "SelectButton", "选择");
            Btn(row, "EditButton", "编辑");
            Btn(row, "DeleteButton", "删除");
            Btn(row, "XunLianButton", "训练");
            Btn(row, "JianChaButton", "检查");
            Btn(row, "AddXunLianButton", "增加训练次数");
            Btn(row, "OperationHistoryButton", "检查训练记录");
            Btn(row, "ReportHistoryButton", "报告历史");
            Btn(row, "ReportPreviewButton", "最新报告");
            Add<PatientItem>(row);
            return row;
        }

        /// <summary>A row of the report history: the date, and a button that previews that report.</summary>
        static GameObject BuildPersonJiLuItem()
        {
            GameObject row = Go("PersonJiLuItem");
            ReportHistoryItem item = Add<ReportHistoryItem>(row, ("LastUpdateText", Text(row, "LastUpdateText")));
            Btn(row, "PrintButton", "查看", item.Print);
            return row;
        }

        /// <summary>A row of a patient's operation history: operation and date.</summary>
        static GameObject BuildOperationDetailItem()
        {
            GameObject row = Go("PatientOperationDetailItem");
            Add<PatientOperationDetailItem>(row, ("OperationText", Text(row, "OperationText")), ("DateText", Text(row, "DateText")));
            return row;
        }
    }

    /// <summary>Small builders shared by the App scene files.</summary>
    public static class AppKit
    {
        /// <summary>A child state object, inactive until entered.</summary>
        public static GameObject State<T>(GameObject parent, string name, bool canReEnter = false) where T : GameState
        {
            GameObject go = Go(name, parent);
            T s = go.AddComponent<T>();
            if (s is GameStateUnique u) u.CanReEnter = canReEnter;
            go.SetActive(false);
            return go;
        }

        /// <summary>A Text with its label Text before it ("NameLabel", "Name").</summary>
        public static Text Field(GameObject parent, string name, string label)
        {
            Text(parent, name + "Label", label);
            return Text(parent, name);
        }

        /// <summary>An InputField with its label Text before it.</summary>
        public static InputField InputRow(GameObject parent, string name, string label)
        {
            Text(parent, name + "Label", label);
            return Input(parent, name);
        }

        /// <summary>A SpringGUI date picker: the date is typed into Input and shown in Text.</summary>
        public static SpringGUI.DatePicker DatePicker(GameObject parent, string name, Text dateText = null)
        {
            GameObject go = Go(name, parent);
            InputField input = Input(go, "Input");
            return Add<SpringGUI.DatePicker>(go, ("DateInput", input), ("DateText", dateText ?? Text(go, "Text")));
        }
    }
}
