// Examination game "LiTi" (立体视, stereo vision, page version): six pages of four rings, of which
// one stands out in depth (its sprite "RingRaised"; the patient wears the polarising glasses).
// The patient ticks one ring (a click toggles its Check mark) and the doctor presses 下一页.
// Pages 1-3 measure far stereo (400″, 200″, 100″), pages 4-6 near stereo (400″, 100″, 40″): a right
// pick writes that page's seconds of arc to the score and goes on; a wrong pick shows the score
// ("没有立体视" when none was found) and goes to the near pages, or ends after a near page.
// Root "LiTi": LiTiManager and its Controller state (plain: a page and a score are shown together):
//   Game (Unique): Page01..Page06 (LiTiControllerGroup + four LiTiController rings), Over
//                  (ReportSaveDataAction: the far and near scores go to the report)
//   Score (Unique): Far / Near (the LiTiScore texts)
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using static HostScenes.ExamKit;
using static HostScenes.SceneKit;

namespace HostScenes
{
    public static class ExamLiTiScenes
    {
        // score type, seconds of arc, the raised ring (0..3), the page after a right / a wrong pick, show the score when right
        static readonly (string type, int score, int right, int onRight, int onError, bool finish)[] Pages =
        {
            ("Far", 400, 1, 2, 4, false), ("Far", 200, 3, 3, 4, false), ("Far", 100, 0, 4, 4, true),
            ("Near", 400, 2, 5, 7, false), ("Near", 100, 1, 6, 7, false), ("Near", 40, 3, 7, 7, true),
        };

        public static void Register()
        {
            Engine.RegisterScene("LiTi", Build);
        }

        static void Build()
        {
            GameObject root = Root<GameState>("LiTi");
            Label(root, "Title", "立体视（请戴偏振眼镜）", 960, 1040);

            GameObject game = State<GameStateUnique>(root, "Game");
            var groups = new LiTiControllerGroup[Pages.Length];
            for (int p = 0; p < Pages.Length; p++)
            {
                var page = Pages[p];
                string name = "Page" + (p + 1).ToString("D2");
                GameObject state = State<GameState>(game, name);
                Label(state, "Distance", page.type == "Far" ? "远距离" : "近距离", 960, 900);
                groups[p] = Add<LiTiControllerGroup>(state, ("GroupName", name), ("MaxActiveController", 1), ("CanNextLevel", true),
                    ("ScoreRequired", -1), ("RightToNextLevel", page.onRight), ("ErrorToNextLevel", page.onError),
                    ("ScoreType", page.type), ("ScoreFinish", page.finish), ("DelayNextLevel", 2f));
                for (int r = 0; r < 4; r++)
                {
                    bool raised = r == page.right;
                    Image ring = Picture(state, "Ring" + (r + 1), raised ? "LiTi/RingRaised" : "LiTi/Ring", 660 + r * 200, 540, 160, 160);
                    Image check = Picture(ring.gameObject, "Check", "LiTi/Check", 0, 0, 60, 60);
                    check.gameObject.SetActive(false);
                    Add<LiTiController>(ring.gameObject, ("IsRight", raised), ("Score", raised ? page.score : 0), ("Check", check.transform));
                }
            }
            GameObject over = State<GameState>(game, "Over");
            Label(over, "Text", "检查结束", 960, 540);

            GameObject score = State<GameStateUnique>(root, "Score");
            LiTiScore far = ScorePanel(score, "Far", "远立体视");
            LiTiScore near = ScorePanel(score, "Near", "近立体视");

            LiTiManager manager = Add<LiTiManager>(root, ("Controller", root.GetComponent<GameState>()), ("MaxLevel", Pages.Length),
                ("ControllerGroups", groups), ("LiTiScores", new[] { far, near }));
            Btn(root, "NextButton", "下一页", manager.NextLevel).transform.localPosition = new Vector3(960, 200, 0);
            SaveOnEnter(over, manager);
        }

        static LiTiScore ScorePanel(GameObject score, string type, string label)
        {
            GameObject state = State<GameState>(score, type);
            Label(state, "Label", label, 1500, 700);
            return new LiTiScore { ScoreType = type, ScoreText = Label(state, "Value", "未测", 1700, 700) };
        }
    }
}
