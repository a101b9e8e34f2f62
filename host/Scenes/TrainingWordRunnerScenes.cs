// Training game "WordRunner" (单词跑酷, JOBS.md P10): a track runs toward the player; letters of the
// current word (and animals) are spawned on it; the player touches the letters of the word to
// spell it. Roots, in order:
//   Main Camera   tagged MainCamera, at z 0 looking along +z: a track piece is in view while its z
//                 is 0..MaxZ (50), so its creators spawn as it comes into view and give their item
//                 back 3 s after it wraps to the back of the track
//   Main          state root (Unique):
//                   StartButton (开始 → /Main/Gameing/Guan01), UI (animal picture, labels)
//                   Ready (waiting for the player)
//                   Gameing (Unique, GamePlayAction; HUD: score, time, word, meaning):
//                     Guan01..Guan03 (PassLevelAction → next level, the last → Sleep;
//                       MyGameTimeAction 60 s; TrackSetAction speed 10/15/20)
//                     Sleep (GamePauseAction; the score; 再来一次 → /Main/Ready)
//   WordRunnerManagers  GameManager, WordConfig (Config/Word.txt), WordManager, the score and time
//                 controllers, AnimalIntroduceManager, PoolManagerHelper + SpawnPool (animal labels)
//   Track         TrackManager with the pieces Track01 (front) .. Track06 (back), 20 apart; each
//                 piece holds Letter/Creator0..1 and Item/Creator0 (ItemCreateor with a renderer;
//                 the group's name is the spawner's name; effects Effect/FX_Letter, Effect/FX_Item)
//   Spawners      Letter: SpawnPool + LetterSpawner (prefabs Letter/A..Z, each named by its letter);
//                 Item: SpawnPool + ItemSpawner (prefabs Animal/Panda, Animal/Tiger, Animal/Rabbit).
//                 After the track, so on unloading the creators give their items back first.
// The Kinect player controller is outside src/: KinectTouchStandIn on the spawned letters and animals
// stands in for its hand (a click on a letter or animal is a touch). Art is missing: the animal
// pictures UI/Animal/<name> are the engine's blank placeholders named after the animal.
using PathologicalGames;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using static HostScenes.SceneKit;

namespace HostScenes
{
    public static class TrainingWordRunnerScenes
    {
        public const string Letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        public static readonly string[] Animals = { "Panda", "Tiger", "Rabbit" };
        public const int TrackPieces = 6;
        public const float PieceLength = 20, MaxZ = 50;
        static readonly float[] LevelSpeeds = { 10, 15, 20 };

        public static void Register()
        {
            foreach (char c in Letters)
            {
                string letter = c.ToString();
                Engine.RegisterPrefab("Letter/" + letter, () => Touchable(letter, true));
            }
            foreach (string animal in Animals)
            {
                Engine.RegisterPrefab("Animal/" + animal, () =>
                {
                    GameObject go = Touchable(animal, false);
                    go.AddComponent<Animator>();
                    return go;
                });
            }
            Engine.RegisterPrefab("Effect/FX_Letter", () => Go("FX_Letter"));
            Engine.RegisterPrefab("Effect/FX_Item", () => Go("FX_Item"));
            Engine.RegisterPrefab("UI/AnimalIntroduce", BuildIntroduceLabel);
            Engine.RegisterScene("WordRunner", Build);
        }

        /// <summary>A letter or animal model: a collider the player's hand touches.</summary>
        static GameObject Touchable(string name, bool isLetter)
        {
            GameObject go = Go(name);
            go.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
            Add<KinectTouchStandIn>(go, ("isLetter", isLetter));
            return go;
        }

        static GameObject BuildIntroduceLabel()
        {
            GameObject go = new GameObject("AnimalIntroduce", typeof(RectTransform));
            Add<AnimalIntroduce>(go, ("IntroduceText", Text(go, "Text")));
            return go;
        }

        static void Build()
        {
            GameObject cam = Go("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.transform.localPosition = new Vector3(960, 540, 0);

            // ---- Main: the states and their panels (texts first: the managers point at them)
            GameObject main = Go("Main");
            Add<Canvas>(main);
            Add<GameStateUnique>(main);
            StateBtn(main, "StartButton", "开始", "/Main/Gameing/Guan01");
            GameObject ui = Go("UI", main);
            Image animalImage = Go("AnimalImage", ui).AddComponent<Image>();
            animalImage.transform.localPosition = new Vector3(1700, 800, 0);
            animalImage.gameObject.SetActive(false);

            GameObject ready = State<GameState>(main, "Ready");
            Label(ready, "Tip", "站到屏幕前，点“开始”", 960, 540);

            GameObject gameing = State<GameStateUnique>(main, "Gameing");
            Add<GamePlayAction>(gameing);
            GameObject hud = Go("HUD", gameing);
            Label(hud, "ScoreLabel", "得分", 100, 1040);
            Text score = Label(hud, "Score", "0", 200, 1040);
            Label(hud, "TimeLabel", "时间", 1700, 1040);
            Text time = Label(hud, "Time", "", 1800, 1040);
            Text word = Label(hud, "Word", "", 960, 1000);
            Text meaning = Label(hud, "Meaning", "", 960, 940);

            for (int i = 0; i < LevelSpeeds.Length; i++)
            {
                GameObject level = State<GameState>(gameing, Level(i));
                Label(level, "Title", "第" + (i + 1) + "关", 960, 1060);
                Add<PassLevelAction>(level, ("PassAnswerRightCount", 2), ("GameStateName", i + 1 < LevelSpeeds.Length ? Level(i + 1) : "Sleep"));
                Add<MyGameTimeAction>(level, ("TotalTime", 60));
                Add<TrackSetAction>(level, ("MoveSpeed", LevelSpeeds[i]));
            }

            GameObject sleep = State<GameState>(gameing, "Sleep");
            Add<GamePauseAction>(sleep);
            Label(sleep, "Title", "本轮结束", 960, 640);
            Label(sleep, "ScoreLabel", "本轮得分", 900, 560);
            Add<WordAnswerRightUpdate>(Label(sleep, "Score", "", 1020, 560).gameObject);
            StateBtn(sleep, "AgainButton", "再来一次", "/Main/Ready");

            // ---- managers
            GameObject managers = Go("WordRunnerManagers");
            Add<GameManager>(managers);
            Add<WordConfig>(managers, ("filePath", "../Config/Word.txt"));
            Add<WordManager>(managers, ("WordText", word), ("MeaningText", meaning));
            Add<MyGameScoreController>(managers, ("ShowScoreText", score));
            Add<MyGameTimeController>(managers, ("ShowTimeText", time), ("MaxTimeCount", 500),
                ("RemainTimeEndToGameStateName", "/Main/Gameing/Sleep"));
            Add<AnimalIntroduceManager>(managers, ("TargetImage", animalImage), ("AnimalIntroduceSpritePath", "UI/Animal/"));
            Add<SpawnPool>(managers);
            Add<PoolManagerHelper>(managers);

            // ---- the track: Track01 at the front (z 40) .. Track06 at the back (z -60)
            GameObject track = Go("Track");
            track.transform.localPosition = new Vector3(960, 300, 0);
            Add<TrackManager>(track, ("MaxZ", MaxZ), ("MoveSpeed", LevelSpeeds[0]));
            for (int p = 0; p < TrackPieces; p++)
            {
                GameObject piece = Go("Track" + (p + 1).ToString("D2"), track);
                piece.transform.localPosition = new Vector3(0, 0, 40 - p * PieceLength);
                Add<TrackItem>(piece, ("ItemHalfLength", PieceLength));
                GameObject letters = Go("Letter", piece);
                Creator(letters, "Creator0", -300);
                Creator(letters, "Creator1", 0);
                Creator(Go("Item", piece), "Creator0", 300);
            }

            // ---- spawners
            GameObject spawners = Go("Spawners");
            var letterModels = new ItemModelInfo[Letters.Length];
            for (int i = 0; i < Letters.Length; i++) letterModels[i] = new ItemModelInfo { ModelPath = "Letter/" + Letters[i], RandomValue = 1 };
            GameObject letterSpawner = Go("Letter", spawners);
            Add<SpawnPool>(letterSpawner);
            Add<LetterSpawner>(letterSpawner, ("SpwanerName", "Letter"), ("MaxRandomValue", 0), ("ModelInfos", letterModels));
            var animalModels = new ItemModelInfo[Animals.Length];
            for (int i = 0; i < Animals.Length; i++) animalModels[i] = new ItemModelInfo { ModelPath = "Animal/" + Animals[i], RandomValue = 30 };
            GameObject itemSpawner = Go("Item", spawners);
            Add<SpawnPool>(itemSpawner);
            Add<ItemSpawner>(itemSpawner, ("SpwanerName", "Item"), ("MaxRandomValue", 100), ("ModelInfos", animalModels));
        }

        // ---- small builder helpers (what the scene file holds)
        internal static GameObject State<T>(GameObject parent, string name) where T : GameState
        {
            GameObject go = Go(name, parent);
            go.AddComponent<T>();
            go.SetActive(false);
            return go;
        }

        public static string Level(int i) => "Guan" + (i + 1).ToString("D2");

        static void Creator(GameObject group, string name, float x)
        {
            GameObject go = Go(name, group);
            go.transform.localPosition = new Vector3(x, 0, 0);
            go.AddComponent<MeshRenderer>();
            Add<ItemCreateor>(go, ("SpwanerName", ""), ("DelayDespawe", 3f));
        }
    }

    /// <summary>
    /// Stands in for the Kinect body tracker's player (outside src/): a click on a spawned letter or
    /// animal is the player's hand touching it while the game plays. The touched item's creator shows
    /// its effect; a letter goes to WordManager.UseLetter (score, spelling, the level pass); an animal
    /// is introduced (AnimalIntroduceManager's picture and attack, a label from PoolManagerHelper's
    /// pool naming it in Chinese). An item counts once per spawn.
    /// </summary>
    public class KinectTouchStandIn : MonoBehaviour
    {
        public bool isLetter = true;
        bool touched;

        void OnSpawned()
        {
            touched = false;
        }

        void OnMouseDown()
        {
            if (touched || !GameManager.IsPlaying) return;
            touched = true;
            ItemCreateor creator = GetComponentInParent<ItemCreateor>();
            if (creator != null) creator.CreateEffect();
            if (isLetter)
            {
                WordManager.Instance.UseLetter(name);
                return;
            }
            AnimalIntroduceManager.Instance.AnimalIntroduce(transform);
            AnimalIntroduceManager.Instance.Attack(true, transform);
            Transform label = PoolManagerHelper.Instance.Spawn("UI/AnimalIntroduce", AnimalIntroduceManager.Instance.TargetImage.transform.parent);
            if (label != null) label.GetComponent<AnimalIntroduce>().SetIntroduceTarget(transform);
        }
    }
}
