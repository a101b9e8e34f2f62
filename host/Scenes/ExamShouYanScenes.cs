// Examination game "ShouYan" (手眼协调, hand-eye coordination): five levels of 100x100 pieces to be
// dragged edge to edge into one line (levels 1, 3, 5 a row, 2 and 4 a column), within the level's
// countdown from Config/ShouYan.txt. A complete line passes the level (score +1); the countdown
// running out ends the game with the levels passed so far.
// Root "ShouYan": ShouYanManager and its Controller state:
//   Guan (Unique): 01..05 ("Pieces": ShouYanDragGroup with the pieces A, B (, C), each an Image with
//                  ShouYanDragController + ShouYanDragOnMouse), Over (ReportSaveDataAction)
//   Score, Timer (TimerManager + TimeText), Sound (SoundManager)
// The UI lies at the origin, so a piece's position is its screen point. A drag moves a piece 1.2
// times the pointer's way (ShouYanDragOnMouse puts it one pointer step ahead, notes S9): `drag
// <piece> -200 0` moves it 240 to the left. The solutions:
//   01: drag B -200 0     02: drag B 0 -200     03: drag B -200 0, drag C -500 0
//   04: drag B 0 -200, drag C 0 -500            05: drag B -200 -100
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using static HostScenes.ExamKit;
using static HostScenes.SceneKit;

namespace HostScenes
{
    public static class ExamShouYanScenes
    {
        static readonly (ShouYanDragGroup.Direction direction, Vector2[] pieces)[] Levels =
        {
            (ShouYanDragGroup.Direction.Horizontal, new[] { new Vector2(400, 500), new Vector2(740, 500) }),
            (ShouYanDragGroup.Direction.Vertical, new[] { new Vector2(960, 300), new Vector2(960, 640) }),
            (ShouYanDragGroup.Direction.Horizontal, new[] { new Vector2(400, 500), new Vector2(740, 500), new Vector2(1200, 500) }),
            (ShouYanDragGroup.Direction.Vertical, new[] { new Vector2(960, 200), new Vector2(960, 540), new Vector2(960, 1000) }),
            (ShouYanDragGroup.Direction.Horizontal, new[] { new Vector2(400, 500), new Vector2(740, 620) }),
        };

        public static void Register()
        {
            Engine.RegisterScene("ShouYan", Build);
        }

        static void Build()
        {
            GameObject root = Root<GameState>("ShouYan");
            Label(root, "Title", "手眼协调：把方块拖成一条线", 960, 1040);
            Label(root, "ScoreLabel", "得分", 1700, 1040);
            Text score = Label(root, "Score", "", 1800, 1040);
            Timer(root);
            Sound(root);

            GameObject guan = State<GameStateUnique>(root, "Guan");
            for (int level = 1; level <= Levels.Length; level++)
            {
                var l = Levels[level - 1];
                GameObject state = State<GameState>(guan, level.ToString("D2"));
                Label(state, "Level", "第" + level + "关：" + (l.direction == ShouYanDragGroup.Direction.Horizontal ? "横排" : "竖排"), 960, 980);
                GameObject pieces = Go("Pieces", state);
                Add<ShouYanDragGroup>(pieces, ("direction", l.direction), ("HorizontalMistake", 3f), ("VerticalMistake", 3f));
                for (int i = 0; i < l.pieces.Length; i++)
                {
                    Image piece = Picture(pieces, ((char)('A' + i)).ToString(), "ShouYan/Piece", l.pieces[i].x, l.pieces[i].y);
                    piece.gameObject.AddComponent<ShouYanDragController>();
                    piece.gameObject.AddComponent<ShouYanDragOnMouse>();
                }
            }
            GameObject over = State<GameState>(guan, "Over");
            Label(over, "Text", "检查结束", 960, 540);

            ShouYanManager manager = Add<ShouYanManager>(root, ("CheckRightClip", Clip("ShouYan/Right")), ("ScoreText", score), ("MaxLevel", Levels.Length));
            SaveOnEnter(over, manager);
        }
    }
}
