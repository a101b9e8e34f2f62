// Examination game "WallDrag" (视觉, saved as ShiJue): a wall with a hole comes in per level; the
// patient drags the piece that fits the hole onto the wall. The right piece dropped on the wall is
// right, any other drop is an error (the piece goes back and may be tried again); only the first
// try of a level counts. Two levels failed end the game; otherwise the last level's 下一关 does.
// Root "WallDrag": the Controller state and the UI:
//   StartButton (开始 → Guan/Guan01)
//   Guan (Unique): Guan01..Guan03 (WallDragSetLevelAction moves the walls in; "Hole" says the hole's
//                  shape; "Items": WallDragGroup with the pieces Circle, Square, Triangle, each an
//                  Image with WallDragController + WallDragOnMouse, places shuffled; "Drag" (Unique):
//                  Right / Error, each with 下一关), Over (ReportSaveDataAction)
//   Walls: WallDragManager (DOTween moves it to the level's place in 1 s); the drop targets are
//          3-D BoxColliders named like the levels, each the width of the screen at y 750..950
//          once moved in
//   Main Camera (tagged MainCamera: the drop ray), Sound, Score
// The pieces stand in a row at y 300: `drag <piece> 0 550` drops it on the wall, `drag <piece> 0
// -200` beside it.
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using static HostScenes.ExamKit;
using static HostScenes.SceneKit;

namespace HostScenes
{
    public static class ExamWallDragScenes
    {
        static readonly (string hole, string right)[] Levels = { ("圆形", "Circle"), ("三角形", "Triangle"), ("方形", "Square") };
        static readonly (string name, string label)[] Pieces = { ("Circle", "圆"), ("Square", "方"), ("Triangle", "三角") };
        const float WallSpacing = 2000;

        public static void Register()
        {
            Engine.RegisterScene("WallDrag", Build);
        }

        static void Build()
        {
            GameObject root = Root<GameState>("WallDrag");
            GameState controller = root.GetComponent<GameState>();
            Label(root, "Title", "视觉：把合适的形状拖到墙上的洞里", 960, 1040);
            Label(root, "ScoreLabel", "得分", 1700, 1040);
            Text score = Label(root, "Score", "0", 1800, 1040);
            Sound(root);
            GameObject cam = Go("Main Camera", root);
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.transform.localPosition = new Vector3(0, 0, -10);

            GameObject walls = Go("Walls", root);
            var levels = new WallDragLevel[Levels.Length];
            for (int i = 0; i < Levels.Length; i++)
            {
                string name = "Guan" + (i + 1).ToString("D2");
                GameObject wall = Go(name, walls);
                wall.transform.localPosition = new Vector3(960 + i * WallSpacing, 850, 100);
                wall.AddComponent<BoxCollider>().size = new Vector3(1920, 200, 10);
                levels[i] = new WallDragLevel { LevelName = name, LevelPosition = new Vector3(-i * WallSpacing, 0, 0) };
            }
            WallDragManager manager = Add<WallDragManager>(walls, ("WallLevels", levels), ("MaxErrorCount", 2), ("MoveDuration", 1f),
                ("MoveEase", DG.Tweening.Ease.Linear), ("Controller", controller), ("RightClip", Clip("WallDrag/Right")),
                ("ErrorClip", Clip("WallDrag/Error")), ("ScoreText", score));

            StateBtn(root, "StartButton", "开始", "/WallDrag/Guan/Guan01").transform.localPosition = new Vector3(200, 900, 0);
            GameObject guan = State<GameStateUnique>(root, "Guan");
            for (int i = 0; i < Levels.Length; i++)
            {
                string name = "Guan" + (i + 1).ToString("D2");
                string next = i + 1 < Levels.Length ? "/WallDrag/Guan/Guan" + (i + 2).ToString("D2") : "/WallDrag/Guan/Over";
                GameObject state = State<GameState>(guan, name);
                Add<WallDragSetLevelAction>(state, ("level", name));
                Label(state, "Hole", "第" + (i + 1) + "关  墙上的洞：" + Levels[i].hole, 960, 980);
                GameObject items = Go("Items", state);
                for (int p = 0; p < Pieces.Length; p++)
                {
                    Image piece = Picture(items, Pieces[p].name, "WallDrag/" + Pieces[p].name, 600 + p * 360, 300, 150, 150);
                    Label(piece.gameObject, "Text", Pieces[p].label);
                    Add<WallDragController>(piece.gameObject, ("level", name), ("IsRight", Pieces[p].name == Levels[i].right));
                    piece.gameObject.AddComponent<WallDragOnMouse>();
                }
                items.AddComponent<WallDragGroup>();
                GameObject drag = State<GameStateUnique>(state, "Drag");
                GameObject right = State<GameState>(drag, "Right");
                Label(right, "Text", "正确！", 960, 700);
                StateBtn(right, "NextButton", "下一关", next).transform.localPosition = new Vector3(960, 120, 0);
                GameObject error = State<GameState>(drag, "Error");
                Label(error, "Text", "不对，可以再试一次", 960, 700);
                StateBtn(error, "NextButton", "下一关", next).transform.localPosition = new Vector3(960, 120, 0);
            }
            GameObject over = State<GameState>(guan, "Over");
            Label(over, "Text", "检查结束", 960, 540);
            SaveOnEnter(over, manager);
        }
    }
}
