// Examination game "DuiBi" (对比度, contrast sensitivity), one eye at a time: nine gratings of
// falling contrast; the patient names each grating's direction (竖 / 横 / 斜). Each answer's value
// is kept per eye: the level's log contrast sensitivity when right, "×" when wrong; the nine
// values of each eye go to the report.
// Root "DuiBi": DuiBiManager and its Controller state (plain, so a test kind and a level are shown
// together):
//   TestKind (Unique): RightEye / LeftEye (DuiBiBeginTestAction starts that eye's test), each with
//                      End (ReportSaveDataAction: both eyes' values so far go to the report)
//   Guan (Unique): Guan01..Guan09 (the grating, its sprite named after its direction, and three
//                  answer Buttons with DuiBiAnswerController) and None
// The buttons 右眼 / 左眼 start an eye's test.
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using static HostScenes.ExamKit;
using static HostScenes.SceneKit;

namespace HostScenes
{
    public static class ExamDuiBiScenes
    {
        static readonly (string name, string label)[] Directions = { ("Vertical", "竖"), ("Horizontal", "横"), ("Oblique", "斜") };

        public static void Register()
        {
            Engine.RegisterScene("DuiBi", Build);
        }

        static void Build()
        {
            GameObject root = Root<GameState>("DuiBi");
            Label(root, "Title", "对比度", 960, 1040);
            Label(root, "ScoreLabel", "答对", 1700, 1040);
            Text score = Label(root, "Score", "0", 1800, 1040);
            Sound(root);
            DuiBiManager manager = Add<DuiBiManager>(root, ("RightClip", Clip("DuiBi/Right")), ("ErrorClip", Clip("DuiBi/Error")),
                ("ScoreText", score), ("MaxLevel", 9));

            StateBtn(root, "RightEyeButton", "右眼", "/DuiBi/TestKind/RightEye").transform.localPosition = new Vector3(200, 900, 0);
            StateBtn(root, "LeftEyeButton", "左眼", "/DuiBi/TestKind/LeftEye").transform.localPosition = new Vector3(200, 750, 0);

            GameObject testKind = State<GameStateUnique>(root, "TestKind");
            Eye(testKind, manager, "RightEye", "右眼检查（请遮住左眼）");
            Eye(testKind, manager, "LeftEye", "左眼检查（请遮住右眼）");

            GameObject guan = State<GameStateUnique>(root, "Guan");
            for (int level = 1; level <= 9; level++)
            {
                string n = level.ToString("D2");
                GameObject state = State<GameState>(guan, "Guan" + n);
                string cs = (0.3f * level).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                int right = (level * 2) % Directions.Length;
                Label(state, "Level", "第" + level + "关  logCS " + cs, 960, 900);
                Picture(state, "Grating", "DuiBi/" + Directions[right].name, 960, 600, 300, 300);
                for (int d = 0; d < Directions.Length; d++)
                {
                    Button b = Btn(state, Directions[d].name, Directions[d].label);
                    b.transform.localPosition = new Vector3(760 + d * 200, 300, 0);
                    DuiBiAnswerController answer = Add<DuiBiAnswerController>(b.gameObject, ("IsRight", d == right), ("CSValue", d == right ? cs : "×"));
                    Engine.AddPersistentListener(b.onClick, (UnityEngine.Events.UnityAction)answer.CheckRight);
                }
            }
            State<GameState>(guan, "None");
        }

        static void Eye(GameObject testKind, DuiBiManager manager, string kind, string label)
        {
            GameObject eye = State<GameState>(testKind, kind);
            Add<DuiBiBeginTestAction>(eye, ("TestKind", kind));
            Label(eye, "Eye", label, 960, 980);
            GameObject end = State<GameState>(eye, "End");
            Label(end, "Text", label.Substring(0, 2) + "检查结束", 960, 540);
            SaveOnEnter(end, manager);
        }
    }
}
