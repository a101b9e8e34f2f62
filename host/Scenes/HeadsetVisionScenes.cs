// Headset (VR) app: the controller-driven scenes "Same" (OpenScene 1, simultaneous perception,
// CanvasManager), "Blend" (3, fusion, BlendManager), "litishi" (4, paired stereo test,
// LitishiManagerNew as the headset side with the LitiTelecontrolManager pointer) and "Outline"
// (6, outline recognition, OutlineManager with the OutlinePvr pointer), and the litishi item
// prefab. The art is missing: the sprites are blank placeholders named after their paths.
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using static HostScenes.SceneKit;
using static HostScenes.HeadsetKit;

namespace HostScenes
{
    public static class HeadsetVisionScenes
    {
        public static void Register()
        {
            // Litishi passes "Headset/LitiItem" to Prefab, which throws if this path is not
            // registered.
            Engine.RegisterPrefab("Headset/LitiItem", LitiItem);
            Engine.RegisterScene("Same", Same);
            Engine.RegisterScene("Blend", Blend);
            Engine.RegisterScene("litishi", Litishi);
            Engine.RegisterScene("Outline", Outline);
        }

        /// <summary>One canvas per eye at 50 units, on that eye's layer.</summary>
        static Canvas[] EyeCanvases(GameObject root, string art)
        {
            // Both canvases share position and size; only their layers keep each image to one eye.
            Canvas left = WorldCanvas(root, "LeftCanves", new Vector3(0, 0, 50), 7, 7);
            // The art prefix is joined with "Left" or "Right", so "Same/" loads "Same/Left" and
            // "Same/Right".
            Img(left.gameObject, "Image", 7, 7, Resources.Load<Sprite>(art + "Left"));
            Canvas right = WorldCanvas(root, "RightCanves", new Vector3(0, 0, 50), 7, 7);
            Img(right.gameObject, "Image", 7, 7, Resources.Load<Sprite>(art + "Right"));
            // NameToLayer returns -1 for an undefined layer. The canvas then stays on layer 0,
            // which both eye cameras render, so both eyes see both images.
            int l = LayerMask.NameToLayer("left"), r = LayerMask.NameToLayer("right");
            if (l >= 0) SetLayer(left.gameObject, l);
            if (r >= 0) SetLayer(right.gameObject, r);
            return new[] { left, right };
        }

        // ---- Same: the operator or the patient moves one eye's canvas ----
        static void Same()
        {
            GameObject root = Go("Same");
            Camera[] eyes = EyeCameras(root);
            Canvas[] canvases = EyeCanvases(root, "Same/");
            CanvasManager manager = Add<CanvasManager>(Go("CanvasManager", root), ("leftCanves", canvases[0]), ("rightCanves", canvases[1]));
            Canvas buttons = WorldCanvas(root, "Buttons", new Vector3(0, 0, 30), 20, 20);
            // The four buttons form a cross centred at (0, -8): Left and Right 6 units either
            // side, Up and Down 3 units above and below.
            Button(buttons.gameObject, "Left", manager.Left).transform.localPosition = new Vector3(-6, -8, 0);
            Button(buttons.gameObject, "Right", manager.Right).transform.localPosition = new Vector3(6, -8, 0);
            Button(buttons.gameObject, "Up", manager.Up).transform.localPosition = new Vector3(0, -5, 0);
            Button(buttons.gameObject, "Down", manager.Down).transform.localPosition = new Vector3(0, -11, 0);
            Tv(root);
        }

        // ---- Blend: the controller moves the two eye canvases apart or together ----
        static void Blend()
        {
            GameObject root = Go("Blend");
            EyeCameras(root);
            Canvas[] canvases = EyeCanvases(root, "Blend/");
            Add<BlendManager>(Go("BlendManager", root), ("leftCanves", canvases[0]), ("rightCanves", canvases[1]));
            Tv(root);
        }

        // ---- litishi: 16 pictures per eye from the controller's seed; the patient picks 9 ----
        static GameObject LitiItem()
        {
            GameObject go = Go("LitiItem");
            Rect(go, 90, 90);
            // The collider depth of 1 gives the pointer's ray a target across the whole 90 x 90
            // item.
            go.AddComponent<BoxCollider>().size = new Vector3(90, 90, 1);
            Image left = Img(go, "Left", 80, 80);
            Image right = Img(go, "Right", 80, 80);
            Image gou = Img(go, "Gou", 30, 30, Resources.Load<Sprite>("Liti/Gou"));
            // Alpha 0 keeps the tick image present but invisible until its colour changes.
            gou.color = new Color(1, 1, 1, 0);
            Add<LitiItemNew>(go, ("left", left), ("right", right), ("gou", gou));
            return go;
        }

        static void Litishi()
        {
            GameObject root = Go("litishi");
            EyeCameras(root);
            Canvas canvas = WorldCanvas(root, "Canvas", new Vector3(0, 0, 100), 1000, 800);
            var titles = new Text[2];
            var contents = new Transform[2];
            string[] sides = { "Left_contorl", "Right_contorl" };
            // "Respawn" and "Finish" are tags Unity defines by default. Assigning a tag that is
            // not defined throws, so these two work without project setup.
            string[] tags = { "Respawn", "Finish" };
            for (int i = 0; i < 2; i++)
            {
                GameObject side = Go(sides[i], canvas.gameObject);
                titles[i] = SizedLabel(side, "Title", "", 0, 250);
                GameObject content = Go("Content", side);
                content.tag = tags[i];
                // Four columns of 100 starting at (-150, 150) lay 16 items out as a 4 x 4 grid
                // centred on the side. Item 15 lands at (300, -300) from the start, that is (150,
                // -150).
                content.transform.localPosition = new Vector3(-150, 150, 0);
                Add<CellLayout>(content, ("cell", new Vector2(100, 100)), ("columns", 4));
                contents[i] = content.transform;
                int layer = LayerMask.NameToLayer(i == 0 ? "left" : "right");
                if (layer >= 0) SetLayer(side, layer);
            }
            GameObject submitPanel = Go("SubmitPanel", canvas.gameObject);
            Text(submitPanel, "Text");
            // Sprites loads "Liti/Picture0" to "Liti/Picture19", wrapped in a List for the manager
            // field.
            LitishiManagerNew manager = Add<LitishiManagerNew>(Go("LitishiManager", root),
                ("leftEyeContent", contents[0]), ("rightEyeContent", contents[1]), ("title", titles),
                ("itemPrefab", Prefab("Headset/LitiItem")), ("sprites", new List<Sprite>(Sprites("Liti/Picture", 20))),
                ("isServer", false), ("submitPanel", submitPanel));
            Button(submitPanel, "OK", manager.OnOKBtnClick);
            // The OK button is built while the panel is active, then the whole panel, button
            // included, is hidden.
            submitPanel.SetActive(false);
            Button(canvas.gameObject, "Submit", manager.OnSubmitClick).transform.localPosition = new Vector3(0, -300, 0);
            Button(canvas.gameObject, "Back", manager.BackToMainScene).transform.localPosition = new Vector3(-400, -300, 0);

            Pointer<LitiTelecontrolManager>(root);
            EventSystemIn(root);
            Tv(root);
        }

        // ---- Outline: four choice pictures per level; one answer per level ----
        static void Outline()
        {
            GameObject root = Go("Outline");
            Camera[] eyes = EyeCameras(root);
            GameObject wallObj = Go("WallObj", root);
            wallObj.transform.localPosition = new Vector3(0, 0, 20);
            // The strip of nine walls; OutlineManager shifts it by 0.146 a level so the level's wall sits in front.
            GameObject wallObj2 = Go("WallObj2", wallObj);
            // Each wall sits at i * 0.146 - 0.5 inside WallObj2, and WallObj2 sits at 0.5. Wall i
            // therefore ends up at i * 0.146 in WallObj, with the first wall at 0 and the ninth at
            // 1.168.
            wallObj2.transform.localPosition = new Vector3(0.5f, 0, 0);
            var walls = new GameObject[9];
            for (int i = 0; i < 9; i++)
            {
                // Walls are 0.14 wide on a 0.146 pitch, leaving a 0.006 gap between neighbours.
                walls[i] = Img(wallObj2, "Wall" + (i + 1), 0.14f, 0.3f).gameObject;
                walls[i].transform.localPosition = new Vector3(i * 0.146f - 0.5f, 0, 0);
            }
            Canvas choices = WorldCanvas(root, "Choices", new Vector3(0, 0, 30), 30, 10);
            var points = new Transform[4];
            // The lambdas capture the variable, not its value. Each click reads manager as
            // assigned at the end of Outline, so it must stay declared before the loop.
            OutlineManager manager = null;
            for (int i = 0; i < 4; i++)
            {
                int item = i;
                Button b = Button(choices.gameObject, "Point" + i, () => manager.BtnOnClick(item));
                Rect(b.gameObject, 5, 5);
                // x = -9 + i * 6 puts the four 5-wide choices at -9, -3, 3 and 9, with a 1-unit
                // gap between them.
                b.transform.localPosition = new Vector3(-9 + i * 6, 0, 0);
                b.gameObject.AddComponent<BoxCollider>().size = new Vector3(5, 5, 0.1f);
                points[i] = b.transform;
            }
            GameObject finish = Go("FinishPanle", root);
            Text(finish, "Text", "完成");
            finish.SetActive(false);
            var fields = new List<(string, object)>
            {
                ("leftCamera", eyes[0]), ("rightCamera", eyes[1]), ("WallObj2", wallObj2), ("points", points),
                ("finishPanle", finish), ("walls", walls), ("wallObj", wallObj)
            };
            // Each level gets a field guan1 to guan9 holding ten sprites. Level 3, for example,
            // loads "Outline/Guan3_0" to "Outline/Guan3_9".
            for (int g = 1; g <= 9; g++) fields.Add(("guan" + g, Sprites("Outline/Guan" + g + "_", 10)));
            manager = Add<OutlineManager>(Go("OutlineManager", root), fields.ToArray());

            GameObject cursor = Img(root, "Cursor", 0.5f, 0.5f).gameObject;
            cursor.SetActive(false);
            // The cursor starts hidden and goes to OutlinePvr as imgObj.
            Pointer<OutlinePvr>(root, ("imgObj", cursor));
            EventSystemIn(root);
            Tv(root);
        }
    }
}
