// Examination game "1-1YanWei" (眼位, eye position): per eye the patient taps eight points around
// the target as they see it; the outline closes after the eighth. Each point goes to the controller
// device as SyncPoint when the headset's link is up. An eye the patient cannot see with is marked
// 看不见 (or the controller's NotSee_CL): that eye's suppression result; the controller's
// ChangeEye_CL or 截图 (a capture of the outline) end the eye too. It also opens alone on the headset
// (OpenScene 2); ChangeImage / the keys A and D move the target in depth.
// Root "YanWei": the Controller state, the Canvas with its GraphicRaycaster and UIHelper:
//   StartButton (开始 → Game/Odd), ScreenshotButton (截图)
//   Game (Unique): Odd (right eye) and Even (left eye): YanWeiSetResultAction (Type, Result, the
//                  eye's End), "Target": the chart the taps land on (YanWeiDragController Odd/Even +
//                  YanWeiDragOnMouse, the dots R1C1..R5C5 to tap), "CannotSee" (EventTrigger →
//                  the action's OnClick), End (下一眼 / 完成); Even also clears the right eye's
//                  drawing (YanWeiCleanTargetAction); Over (ReportSaveDataAction: YanWeiManager
//                  hands both eyes' results to the report; on the headset 完成 goes back to Splash)
//   PointAndLine (the pooled points TargetPosNN and lines TargetLineNN), Manager (YanWeiManager +
//   SpawnPool), TargetDepth (the target moved in depth), Capture (CaptureAndSave), EventSystem,
//   PvrController (the Pico pointer: TelecontrolManager turns a trigger or a mouse click on the
//   chart into a point)
// and the pooled prefabs YanWei/TargetPos and YanWei/TargetLine.
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static HostScenes.ExamKit;
using static HostScenes.SceneKit;

namespace HostScenes
{
    public static class ExamYanWeiScenes
    {
        const float Spacing = 120;

        public static void Register()
        {
            Engine.RegisterPrefab("YanWei/TargetPos", () => Pooled("TargetPos", "YanWei/Point", 20, 20));
            Engine.RegisterPrefab("YanWei/TargetLine", () => Pooled("TargetLine", "YanWei/Line", 100, 4));
            Engine.RegisterScene("1-1YanWei", Build);
        }

        static GameObject Pooled(string name, string sprite, float w, float h)
        {
            GameObject go = Go(name);
            go.AddComponent<Image>().sprite = Resources.Load<Sprite>(sprite);
            ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
            return go;
        }

        static void Build()
        {
            GameObject root = Root<GameState>("YanWei");
            RectTransform canvasRect = root.AddComponent<RectTransform>();
            canvasRect.pivot = Vector2.zero;
            canvasRect.sizeDelta = new Vector2(1920, 1080);
            GraphicRaycaster raycaster = root.AddComponent<GraphicRaycaster>();
            Add<UIHelper>(root, ("Raycaster", raycaster), ("TargetCanvas", root.GetComponent<Canvas>()));
            EventSystemIn(root);
            Label(root, "Title", "眼位", 960, 1040);

            GameObject pointAndLine = Go("PointAndLine", root);
            pointAndLine.AddComponent<RectTransform>();
            GameObject depth = Go("TargetDepth", root);
            Add<CaptureAndSave>(Go("Capture", root));
            YanWeiManager manager = Add<YanWeiManager>(Go("Manager", root), ("PointAndLine", pointAndLine.transform),
                ("targetPartenr", depth.transform), ("OffsetX", 150), ("OffsetY", 150), ("ScreenshotWidth", 300), ("ScreenshotHeight", 300));

            StateBtn(root, "StartButton", "开始", "/YanWei/Game/Odd").transform.localPosition = new Vector3(200, 900, 0);
            Btn(root, "ScreenshotButton", "截图", manager.ScreenshotPreview).transform.localPosition = new Vector3(200, 750, 0);

            GameObject game = State<GameStateUnique>(root, "Game");
            Eye(game, "Odd", "右眼：请点出看到的目标轮廓", "右眼抑制", "下一眼", "/YanWei/Game/Even");
            // 完成: the App's build ends in Over, which saves; the headset's goes back to Splash (BackMain)
            GameObject even = Eye(game, "Even", "左眼：请点出看到的目标轮廓", "左眼抑制", "完成", "/YanWei/Game/Over",
                InApp ? null : manager.BackMain);
            even.AddComponent<YanWeiCleanTargetAction>();
            GameObject over = State<GameState>(game, "Over");
            Label(over, "Text", "检查结束", 960, 540);
            SaveOnEnter(over, manager);

            // the Pico hand controller, in front of the screen
            TelecontrolManager pointer = HeadsetKit.Pointer<TelecontrolManager>(root);
            pointer.transform.localPosition = new Vector3(960, 540, -1000);
        }

        static GameObject Eye(GameObject game, string name, string prompt, string notSee, string nextLabel, string next, UnityAction back = null)
        {
            GameObject eye = State<GameState>(game, name);
            YanWeiSetResultAction action = Add<YanWeiSetResultAction>(eye, ("Type", name), ("Result", notSee),
                ("GameStateName", "/YanWei/Game/" + name + "/End"));
            Label(eye, "Prompt", prompt, 960, 980);

            Image chart = Picture(eye, "Target", "YanWei/Chart", 960, 540, 600, 600);
            chart.gameObject.AddComponent<BoxCollider>().size = new Vector3(600, 600, 1);
            Add<YanWeiDragController>(chart.gameObject, ("ControllerName", name));
            chart.gameObject.AddComponent<YanWeiDragOnMouse>();
            for (int r = 1; r <= 5; r++)
                for (int c = 1; c <= 5; c++)
                {
                    Image dot = Picture(chart.gameObject, "R" + r + "C" + c, "YanWei/Dot", (c - 3) * Spacing, (3 - r) * Spacing, 10, 10);
                    dot.gameObject.AddComponent<BoxCollider>().size = new Vector3(10, 10, 1);
                }

            Image cannotSee = Picture(eye, "CannotSee", null, 960, 150, 200, 60);
            Text(cannotSee.gameObject, "Text", "看不见");
            var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
            Engine.AddPersistentListener(entry.callback, (UnityAction<BaseEventData>)action.OnClick);
            cannotSee.gameObject.AddComponent<EventTrigger>().triggers.Add(entry);

            GameObject end = State<GameState>(eye, "End");
            Label(end, "Text", name == "Odd" ? "右眼完成" : "左眼完成", 1500, 700);
            Button nextButton = back != null ? Btn(end, "NextButton", nextLabel, back) : StateBtn(end, "NextButton", nextLabel, next);
            nextButton.transform.localPosition = new Vector3(1500, 600, 0);
            return eye;
        }
    }
}
