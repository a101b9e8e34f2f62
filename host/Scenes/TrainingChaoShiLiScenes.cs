// Training game "ChaoShiLi" (超视力拼图, JOBS.md P10): a jigsaw puzzle on pictures that went
// through a Gabor filter. The pictures are Config/ChaoShiLi2d/001.png … (made for the project).
// Roots, in order:
//   ChaoShiLi      Canvas + UIRoot (the puzzle kit's window manager): the windows open under it,
//                  loaded from the prefabs Windows/Win_MainMenu, Win_GameMenu, Win_Board, Win_GameOver
//   Content        one child per game type, each GameType + PuzzleGameTypeHelper: Game1 (ID 1,
//                  Gabor and grey), Game2 (ID 2, Gabor in colour), both on the same pictures
//   PuzzleManagers PuzzleGameTypeManager, its SourceImageMaterial (the unfiltered reference picture)
//   ReferencePicture  a renderer showing that material
//   Puzzle3D       Puzzle3DManager with StereoCamera1 (分开, split view, active) and StereoCamera2
//                  (聚焦, fused view)
//   Loading        LoadLevelActiveSelf (shown while pictures load); LoadingOverlay: LoadLevelActive
//                  with its Mask
// Windows (prefabs):
//   Win_MainMenu   Game1Button / Game2Button (SelectGame(1|2)); Stereo: ToggleGroup +
//                  Puzzle3DToggleGroup with FenKaiToggle (on) and FuChouToggle
//   Win_GameMenu   Title, Images/ImageItem (template: Image, Button and UIImageItem, copied by
//                  Win_GameMenu once a picture), Levels: PuzzleLevelManager with Level1/2/3 (2×2, 3×3, 4×4
//                  PuzzleLevelItem toggles), BackButton (BackMainMenu)
//   Win_Board      Win_Board + the kit's Board (Picture, Pieces), BackButton (BackGameMenu),
//                  FinishButton (PuzzleSolvedStandIn: the kit's board opens Win_GameOver when the
//                  last piece is placed; the piece play is not rebuilt)
//   Win_GameOver   ReplayButton, NextPicButton, BackGameMenuButton, BackMainMenuButton
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using static HostScenes.SceneKit;

namespace HostScenes
{
    public static class TrainingChaoShiLiScenes
    {
        public static void Register()
        {
            Engine.RegisterPrefab(UIRoot.WindowFolder + WindowName.Win_MainMenu, BuildMainMenu);
            Engine.RegisterPrefab(UIRoot.WindowFolder + WindowName.Win_GameMenu, BuildGameMenu);
            Engine.RegisterPrefab(UIRoot.WindowFolder + WindowName.Win_Board, BuildBoard);
            Engine.RegisterPrefab(UIRoot.WindowFolder + WindowName.Win_GameOver, BuildGameOver);
            Engine.RegisterScene("ChaoShiLi", Build);
        }

        static void Build()
        {
            GameObject root = Go("ChaoShiLi");
            Add<Canvas>(root);
            Add<UIRoot>(root);

            GameObject content = Go("Content");
            GameType(content, "Game1", 1, "超视力拼图（黑白）", true);
            GameType(content, "Game2", 2, "超视力拼图（彩色）", false);
            Add<Content>(content);

            var material = new Material(Shader.Find("Unlit/Texture"));
            Add<PuzzleGameTypeManager>(Go("PuzzleManagers"), ("SourceImageMaterial", material));
            Add<MeshRenderer>(Go("ReferencePicture"), ("sharedMaterial", material));

            GameObject puzzle3D = Go("Puzzle3D");
            GameObject camera1 = Go("StereoCamera1", puzzle3D);
            camera1.AddComponent<Camera>();
            GameObject camera2 = Go("StereoCamera2", puzzle3D);
            camera2.AddComponent<Camera>();
            camera2.SetActive(false);
            Add<Puzzle3DManager>(puzzle3D, ("StereoscopicMainCamera1", camera1), ("StereoscopicMainCamera2", camera2));

            GameObject loading = Go("Loading");
            Text(loading, "Text", "图片加载中…");
            Add<LoadLevelActiveSelf>(loading);
            GameObject overlay = Go("LoadingOverlay");
            GameObject mask = Go("Mask", overlay);
            mask.SetActive(false);
            Add<LoadLevelActive>(overlay, ("targetGameObjects", new[] { mask }));
        }

        static void GameType(GameObject content, string name, int id, string title, bool gray)
        {
            GameObject go = Go(name, content);
            Add<GameType>(go, ("ID", id), ("title", title), ("images", new System.Collections.Generic.List<Sprite>()));
            Add<PuzzleGameTypeHelper>(go, ("fileRelativePath", "../Config/ChaoShiLi2d/"), ("MaxFileCount", 50),
                ("DoGabor", true), ("DoToGRAY", gray));
        }

        static GameObject Window(WindowName name)
        {
            return new GameObject(name.ToString(), typeof(RectTransform));
        }

        static GameObject BuildMainMenu()
        {
            GameObject win = Window(WindowName.Win_MainMenu);
            Win_MainMenu menu = Add<Win_MainMenu>(win);
            Text(win, "Title", "超视力拼图");
            foreach (int id in new[] { 1, 2 })
            {
                Button b = Btn(win, "Game" + id + "Button", id == 1 ? "黑白" : "彩色");
                SelectGameCall call = Add<SelectGameCall>(b.gameObject, ("target", menu), ("argument", id));
                Engine.AddPersistentListener(b.onClick, (UnityEngine.Events.UnityAction)call.Send);
            }
            GameObject stereo = Go("Stereo", win);
            ToggleGroup group = Add<ToggleGroup>(stereo);
            Add<Puzzle3DToggleGroup>(stereo);
            foreach (var (toggle, label, on) in new[] { ("FenKaiToggle", "分开", true), ("FuChouToggle", "聚焦", false) })
            {
                Toggle t = Toggle(stereo, toggle, on);
                t.group = group;
                Text(t.gameObject, "Label", label);
            }
            return win;
        }

        static GameObject BuildGameMenu()
        {
            GameObject win = Window(WindowName.Win_GameMenu);
            Text title = Text(win, "Title");
            GameObject images = Go("Images", win);
            GameObject item = Go("ImageItem", images);
            Image image = item.AddComponent<Image>();
            item.AddComponent<Button>();
            Add<UIImageItem>(item, ("image", image));
            item.SetActive(false);
            Add<Win_GameMenu>(win, ("Title", title), ("ImageList", images.transform), ("ImageItem", item));

            GameObject levels = Go("Levels", win);
            PuzzleLevelManager manager = Add<PuzzleLevelManager>(levels);
            ToggleGroup group = Add<ToggleGroup>(levels);
            var names = new[] { (PuzzleLevelManager.Level.Level1, "2×2"), (PuzzleLevelManager.Level.Level2, "3×3"), (PuzzleLevelManager.Level.Level3, "4×4") };
            foreach (var (level, label) in names)
            {
                Toggle t = Toggle(levels, level.ToString());
                t.group = group;
                Text(t.gameObject, "Label", label);
                Add<PuzzleLevelItem>(t.gameObject, ("manager", manager), ("toggle", t), ("level", level));
            }
            Win_GameMenu menu = win.GetComponent<Win_GameMenu>();
            Btn(win, "BackButton", "返回", menu.BackMainMenu);
            return win;
        }

        static GameObject BuildBoard()
        {
            GameObject win = Window(WindowName.Win_Board);
            Win_Board board = Add<Win_Board>(win);
            Image picture = Go("Picture", win).AddComponent<Image>();
            GameObject pieces = new GameObject("Pieces", typeof(RectTransform));
            pieces.transform.SetParent(win.transform, false);
            Add<Board>(win, ("Picture", picture), ("PieceParent", pieces.transform));
            PuzzleSolvedStandIn solved = Add<PuzzleSolvedStandIn>(win);
            Btn(win, "BackButton", "返回选图", board.BackGameMenu);
            Btn(win, "FinishButton", "完成", solved.Solve);
            return win;
        }

        static GameObject BuildGameOver()
        {
            GameObject win = Window(WindowName.Win_GameOver);
            Win_GameOver over = Add<Win_GameOver>(win);
            Text(win, "Title", "拼图完成");
            Btn(win, "ReplayButton", "再玩一次", over.Replay);
            Btn(win, "NextPicButton", "下一张", over.NextPic);
            Btn(win, "BackGameMenuButton", "返回选图", over.BackGameMenu);
            Btn(win, "BackMainMenuButton", "返回主菜单", over.BackMainMenu);
            return win;
        }
    }

    /// <summary>
    /// A persistent onClick call with a constant int argument, as the scene file's inspector holds
    /// it for Win_MainMenu.SelectGame(int) (the stand-in UnityEvent keeps no call arguments).
    /// </summary>
    public class SelectGameCall : MonoBehaviour
    {
        public Win_MainMenu target;
        public int argument;

        public void Send()
        {
            target.SelectGame(argument);
        }
    }

    /// <summary>
    /// Stands in for the puzzle kit's board finishing: the kit opens the game-over window when the
    /// last piece is placed. The piece play is not rebuilt, so the board window's 完成 button does it.
    /// </summary>
    public class PuzzleSolvedStandIn : MonoBehaviour
    {
        public void Solve()
        {
            UIRoot.Load(WindowName.Win_GameOver);
        }
    }
}
