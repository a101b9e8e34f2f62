// Examination game "SeJue" (色觉, colour vision): six colour plates. Each plate shows for
// PreLevelTime (5 s, the countdown in Timer/TimeText) and is then hidden; the doctor opens the
// answers (回答) and picks what the patient read. A wrong reading adds that plate's description
// to the result; no wrong reading gives "正常". Plates 5 and 6 have no candidate answers: the doctor
// marks the reading right or wrong.
// Root "SeJue": SeJueManager and its Controller state (Unique): "1".."6" (the plate, 回答 →
// "n/CheckAnswer" with the answer buttons) and End (the description, ReportSaveDataAction).
// Timer (TimerManager + TimeText), EventSystem (it also opens alone on the headset, OpenScene 9).
// The plate sprites are named after what they show, so `show` prints e.g. "[Image 12]".
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using static HostScenes.ExamKit;
using static HostScenes.SceneKit;

namespace HostScenes
{
    public static class ExamSeJueScenes
    {
        // what the plate shows, the candidate answers (the first is right; none: right/wrong only),
        // and the description a wrong reading adds
        static readonly (string shows, string[] answers, string describe)[] Plates =
        {
            ("12", new[] { "12", "17", "看不清" }, "示范图不能辨认"),
            ("8", new[] { "8", "3", "看不清" }, "红绿色弱"),
            ("29", new[] { "29", "70", "看不清" }, "红绿色弱"),
            ("74", new[] { "74", "21", "看不清" }, "红绿色盲"),
            ("5", new string[0], "红色盲"),
            ("45", new string[0], "绿色盲"),
        };

        public static void Register()
        {
            Engine.RegisterScene("SeJue", Build);
        }

        static void Build()
        {
            GameObject root = Root<GameStateUnique>("SeJue");
            Label(root, "Title", "色觉", 960, 1040);
            Timer(root);
            EventSystemIn(root);
            GameState controller = root.GetComponent<GameState>();
            SeJueManager manager = Add<SeJueManager>(root, ("Controller", controller), ("PreLevelTime", 5), ("MaxLevelCount", Plates.Length));

            var describes = new SeJueResultDescribe[Plates.Length];
            for (int i = 0; i < Plates.Length; i++)
            {
                var p = Plates[i];
                GameObject state = State<GameState>(root, (i + 1).ToString());
                Label(state, "Level", "第" + (i + 1) + "图", 960, 980);
                Image plate = Picture(state, "Plate", "SeJue/" + p.shows, 960, 600, 400, 400);
                describes[i] = new SeJueResultDescribe { Question = plate, ResultDescribe = p.describe };
                Btn(state, "AnswerButton", "回答", manager.CheckAnswer).transform.localPosition = new Vector3(960, 300, 0);

                GameObject check = State<GameState>(state, "CheckAnswer");
                if (p.answers.Length == 0)
                {
                    Btn(check, "Right", "读对了", manager.CheckRight);
                    Btn(check, "Wrong", "读错了", manager.CheckError);
                }
                for (int a = 0; a < p.answers.Length; a++)
                {
                    Btn(check, "Answer" + (a + 1), p.answers[a], a == 0 ? manager.CheckRight : (UnityEngine.Events.UnityAction)manager.CheckError)
                        .transform.localPosition = new Vector3(760 + a * 200, 150, 0);
                }
            }
            Set(manager, "ResultDescribes", describes);

            GameObject end = State<GameState>(root, "End");
            Label(end, "Text", "检查结束", 960, 600);
            Set(manager, "AnswerDescribeText", Label(end, "AnswerDescribe", "", 960, 540));
            SaveOnEnter(end, manager);
        }
    }
}
