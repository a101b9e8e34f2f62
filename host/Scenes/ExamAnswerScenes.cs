// Examination games "KongJian" (空间, spatial) and "JingXi" (精细, fine vision): pick the one picture
// that differs, nine levels, a countdown per level from Config/KongJian.txt / Config/JingXi.txt.
// Root "KongJian" / "JingXi": the manager and its Controller state:
//   Guan (Unique): Guan01..Guan09, each with "Answers" (AnswerGroup: one child at random gets the
//                  "Different" sprite and is the right answer, the others get "Same"), and Over
//                  (ReportSaveDataAction: the count of right levels goes to the patient's report)
//   Score, Timer (TimerManager + TimeText), Sound (SoundManager), EventSystem (they also open alone on
//   the headset through OpenScene 7 / 8).
// A click on an answer is the patient's pick (AnswerOnMouse). `show` prints each answer's sprite.
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using static HostScenes.ExamKit;
using static HostScenes.SceneKit;

namespace HostScenes
{
    public static class ExamAnswerScenes
    {
        public static void Register()
        {
            Engine.RegisterScene("KongJian", () => Build<KongJianManager, KongJianAnswerController>("KongJian", "空间", true));
            Engine.RegisterScene("JingXi", () => Build<JingXiManager, JingXiAnswerController>("JingXi", "精细", false));
        }

        // answers per level: 3 on levels 1-3, 4 on 4-6, 6 on 7-9
        static int AnswerCount(int level) => level <= 3 ? 3 : level <= 6 ? 4 : 6;

        static void Build<TManager, TAnswer>(string name, string title, bool kongJianItems)
            where TManager : MonoBehaviour where TAnswer : AnswerController
        {
            GameObject root = Root<GameState>(name);
            Label(root, "Title", title, 960, 1040);
            Label(root, "Question", "请找出与其他不同的图片", 960, 980);
            Label(root, "ScoreLabel", "得分", 1700, 1040);
            Text score = Label(root, "Score", "0", 1800, 1040);
            Timer(root);
            Sound(root);
            EventSystemIn(root);

            GameObject guan = State<GameStateUnique>(root, "Guan");
            for (int level = 1; level <= 9; level++)
            {
                string n = level.ToString("D2");
                GameObject state = State<GameState>(guan, "Guan" + n);
                Label(state, "Level", "第" + level + "关", 960, 900);
                GameObject answers = Go("Answers", state);
                Add<AnswerGroup>(answers, ("RightSprite", Resources.Load<Sprite>(name + "/Different" + n)),
                    ("ErrorSprite", Resources.Load<Sprite>(name + "/Same" + n)));
                int count = AnswerCount(level);
                for (int i = 0; i < count; i++)
                {
                    Image image = Picture(answers, ((char)('A' + i)).ToString(), null, 960 + (i - (count - 1) / 2f) * 200, 540, 160, 160);
                    image.gameObject.AddComponent<TAnswer>();
                    image.gameObject.AddComponent<AnswerOnMouse>();
                    if (kongJianItems) image.gameObject.AddComponent<KongjianItem>();
                }
            }
            GameObject over = State<GameState>(guan, "Over");
            Label(over, "Text", "检查结束", 960, 540);

            TManager manager = Add<TManager>(root, ("RightClip", Clip(name + "/Right")), ("ErrorClip", Clip(name + "/Error")),
                ("ScoreText", score), ("MaxLevel", 9));
            SaveOnEnter(over, manager);
        }
    }
}
