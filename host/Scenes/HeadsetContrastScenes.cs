// Headset (VR) app: the contrast scenes driven by the controller — "Contrast" (OpenScene 5, one
// eye at a time, ContrastManager), "Contrast2" (10, contrast-sensitivity chart, Contrast2Manager)
// and "Contrast4" (11, acuity chart with rows sized by distance, Contrast4Manager, plus the E
// calibration image DrawE) — and the prefabs those managers instantiate. The art is missing: the
// sprites and textures are blank placeholders named after their paths.
using Unity.VectorGraphics;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using static HostScenes.SceneKit;
using static HostScenes.HeadsetKit;

namespace HostScenes
{
    public static class HeadsetContrastScenes
    {
        /// <summary>
        /// Prefab paths registered here are the same strings Contrast2 and Contrast4 pass to
        /// Prefab. Prefab throws InvalidOperationException when Resources.Load returns null, so
        /// renaming a path means changing it in both places.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterPrefab("Headset/Contrast2Item", Contrast2Item);
            Engine.RegisterPrefab("Headset/Contrast4Line", Contrast4Line);
            Engine.RegisterPrefab("Headset/Contrast4E", Contrast4E);
            Engine.RegisterPrefab("Headset/Contrast4ESVG", Contrast4ESVG);
            Engine.RegisterScene("Contrast", Contrast);
            Engine.RegisterScene("Contrast2", Contrast2);
            Engine.RegisterScene("Contrast4", Contrast4);
        }

        // ---- Contrast: a ring at 9 contrast levels, 4 orientations, one eye at a time ----
        static void Contrast()
        {
            GameObject root = Go("Contrast");
            // EyeCameras returns the left camera at index 0 and the right at index 1; that order
            // decides which eye each manager field gets.
            Camera[] eyes = EyeCameras(root);
            // ChangeLayer moves this object and its children to the tested eye's layer.
            GameObject managerGo = Go("ContrastManager", root);
            // The canvas sits 50 units ahead and is 5.24 units square, the same size as the ring
            // image placed on it, so the ring fills it.
            Canvas eCanvas = WorldCanvas(managerGo, "ECanves", new Vector3(0, 0, 50), 5.24f, 5.24f);
            Image ring = Img(eCanvas.gameObject, "Ring", 5.24f, 5.24f, Resources.Load<Sprite>("Contrast/Ring"));
            Text warring = SizedLabel(eCanvas.gameObject, "Warring", "", 0, 4);
            GameObject over = Go("Over", eCanvas.gameObject);
            Text(over, "Text", "结束");
            // Each pair names a ContrastManager field and the object placed in it, so the strings
            // keep the spellings "ECanves" and "warring" as they stand.
            ContrastManager manager = Add<ContrastManager>(managerGo, ("left_camera", eyes[0]), ("right_camera", eyes[1]),
                ("ECanves", eCanvas), ("image", ring), ("warring", warring), ("Over", over));

            // The patient's four answers (0 up, 1 down, 2 left, 3 right), on layer 10 for the pointer.
            Canvas answers = WorldCanvas(root, "Answers", new Vector3(0, 0, 30), 20, 20);
            // names and at are read by the same index, so the first entry of each gives the Up
            // button at (0, 6). Every button sits 6 units from the centre of a 20-unit canvas at
            // depth 30, nearer than the ring at 50.
            string[] names = { "Up", "Down", "Left", "Right" };
            Vector3[] at = { new Vector3(0, 6, 0), new Vector3(0, -6, 0), new Vector3(-6, 0, 0), new Vector3(6, 0, 0) };
            for (int i = 0; i < 4; i++)
            {
                // A C# for-loop variable is shared by all iterations, so a lambda that captured i
                // would read its final value, 4, on every click. The local copy gives each button
                // its own 0 to 3.
                int orientation = i;
                Button b = Button(answers.gameObject, names[i], () => manager.Return(orientation));
                Rect(b.gameObject, 4, 4);
                b.transform.localPosition = at[i];
                // PvrControllerPose only aims at a selected object that has an enabled
                // BoxCollider. The 4 x 4 collider matches the button's rect; without it the
                // pointer points down and no answer is hit.
                b.gameObject.AddComponent<BoxCollider>().size = new Vector3(4, 4, 0.1f);
                Text(b.gameObject, "Text", names[i]);
            }
            // This runs after the loop so the buttons and their Text children all move to
            // AnswerLayer. Both eye cameras include that layer, so both eyes see the answers.
            SetLayer(answers.gameObject, AnswerLayer);

            Pointer<Contrast_Pvr_Control>(root);
            // PvrControllerPose reads EventSystem.current, so the pointer needs this EventSystem
            // in the scene.
            EventSystemIn(root);
            Tv(root);
        }

        // ---- Contrast2: six columns of nine symbols from a seed; the operator's ticks ----
        static GameObject Contrast2Item()
        {
            GameObject go = Go("Contrast2Item");
            Rect(go, 60, 60);
            Toggle toggle = go.AddComponent<Toggle>();
            Image image = Img(go, "Image", 50, 50);
            // The image is 50 high and centred, so its bottom edge is at -25; the label at -35
            // sits just below it. The field name "fangxaing" is kept as the component spells it.
            Text fangxiang = SizedLabel(go, "Fangxiang", "", 0, -35);
            Add<ContrastChildInfo>(go, ("image", image), ("toggle", toggle), ("fangxaing", fangxiang));
            return go;
        }

        static void Contrast2()
        {
            GameObject root = Go("Contrast2");
            Camera[] eyes = EyeCameras(root);
            Canvas cav = WorldCanvas(root, "Canvas", new Vector3(0, 0, 300), 720, 720);
            // Y 340 puts the label near the top of the 720-high canvas, whose half-height is 360.
            Text warring = SizedLabel(cav.gameObject, "Warring", "左眼", 0, 340);
            var parents = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                parents[i] = Go("Column" + i, cav.gameObject);
                // x = -300 + i * 120 gives -300 for the first column and 300 for the sixth, so the
                // six columns are centred on the canvas.
                parents[i].transform.localPosition = new Vector3(-300 + i * 120, 300, 0);
                // allowSwitchOff lets a column have no ticked toggle, while the group still allows
                // at most one tick per column.
                parents[i].AddComponent<ToggleGroup>().allowSwitchOff = true;
                // With one column, CellLayout stacks active children 70 apart. The ninth item (i =
                // 8) lands at -560 from the column top, that is y -260 on the canvas.
                Add<CellLayout>(parents[i], ("cell", new Vector2(100, 70)), ("columns", 1));
            }
            // Sprites loads "Contrast2/Symbol0" to "Contrast2/Symbol5". A path that loads nothing
            // leaves a null entry in the array.
            Add<Contrast2Manager>(Go("Contrast2Manager", root), ("leftCamera", eyes[0].gameObject), ("rightCamera", eyes[1].gameObject),
                ("cavobj", cav.gameObject), ("sprites", Sprites("Contrast2/Symbol", 6)), ("imgPrefab", Prefab("Headset/Contrast2Item")),
                ("parents", parents), ("warring", warring));
            Tv(root);
        }

        // ---- Contrast4: acuity rows (E or 8-direction symbols) sized by distance; the patient picks a row ----
        const float LineWidth = 1000, LineHeight = 60;

        static GameObject Contrast4Line()
        {
            GameObject go = Go("Contrast4Line");
            Rect(go, LineWidth, LineHeight);
            // The collider spans the whole line, so the pointer can pick a row anywhere along it.
            go.AddComponent<BoxCollider>().size = new Vector3(LineWidth, LineHeight, 10);
            Text min = SizedLabel(go, "Min", "", -420, 0);
            Text five = SizedLabel(go, "Five", "", 420, 0);
            GameObject content = Go("Content", go);
            content.transform.localPosition = new Vector3(-300, 0, 0);
            // With 100 columns the symbols stay on one row, 60 apart from x -300. The thirteenth
            // symbol (i = 12) reaches x 420, where the Five label sits.
            Add<CellLayout>(content, ("cell", new Vector2(60, 60)), ("columns", 100));
            Add<Contrast4ItemL>(go, ("content", content.transform), ("minText", min), ("fiveText", five));
            return go;
        }

        static GameObject Contrast4E()
        {
            GameObject go = Go("Contrast4E");
            RectTransform rt = Rect(go, 10, 10);
            // This prefab and Contrast4ESVG share a layout. This one draws a Texture through
            // RawImage, the other a Sprite through SVGImage.
            RawImage image = go.AddComponent<RawImage>();
            Add<Contrast4ItemE>(go, ("itemRect", rt), ("image", image));
            return go;
        }

        static GameObject Contrast4ESVG()
        {
            GameObject go = Go("Contrast4ESVG");
            RectTransform rt = Rect(go, 10, 10);
            SVGImage image = go.AddComponent<SVGImage>();
            Add<Contrast4ItemESVG>(go, ("itemRect", rt), ("image", image));
            return go;
        }

        static void Contrast4()
        {
            GameObject root = Go("Contrast4");
            Camera[] eyes = EyeCameras(root);
            Canvas cav = WorldCanvas(root, "Canvas", new Vector3(0, 0, 310), 1200, 1600);
            Text warring = SizedLabel(cav.gameObject, "Warring", "左眼", 0, 760);
            Image imgPos = Img(cav.gameObject, "ImgPos", 10, 10);
            // Imgpos at x -560 is 40 units inside the left edge of the 1200-wide canvas.
            imgPos.transform.localPosition = new Vector3(-560, 0, 0);
            GameObject content = Go("Content", cav.gameObject);
            content.transform.localPosition = new Vector3(0, 700, 0);
            // Rows stack down from y 700 in steps of LineHeight. Row k sits at 700 - 60k, so the
            // 26th row (k = 25) reaches the canvas bottom at -800.
            Add<CellLayout>(content, ("cell", new Vector2(LineWidth, LineHeight)), ("columns", 1));
            // The textures and sprites arrays list the E first and Symbol8 second, so one index
            // selects the same symbol in both forms.
            Add<Contrast4Manager>(Go("Contrast4Manager", root), ("leftCamera", eyes[0].gameObject), ("rightCamera", eyes[1].gameObject),
                ("cavobj", cav.gameObject), ("img_pos", imgPos),
                ("textures", new Texture[] { Resources.Load<Texture2D>("Contrast4/E"), Resources.Load<Texture2D>("Contrast4/Symbol8") }),
                ("sprites", new Sprite[] { Resources.Load<Sprite>("Contrast4/E_svg"), Resources.Load<Sprite>("Contrast4/Symbol8_svg") }),
                ("lintItemPrefab", Prefab("Headset/Contrast4Line")), ("itemPrefab", Prefab("Headset/Contrast4E")),
                ("itemPrefabSVG", Prefab("Headset/Contrast4ESVG")), ("content", content.transform), ("warring", warring));

            GameObject cursor = Img(root, "Cursor", 5, 5).gameObject;
            cursor.SetActive(false);
            Pointer<ContrastPvr>(root, ("imgObj", cursor));

            // The pixel-exact E calibration image: stroke width from the field, a SyncRotate x, or the button.
            GameObject eGo = Go("ECalibration", root);
            Rect(eGo, 1920, 1080);
            Canvas eCanvas = eGo.AddComponent<Canvas>();
            // The calibration canvas is drawn as a screen overlay, not in world space like the
            // test canvas.
            eCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
            Image eImage = Img(eGo, "EImage", 1920, 1080);
            InputField count = Input(eGo, "Count");
            DrawE drawE = Add<DrawE>(eGo, ("mage", eImage), ("canvas", eCanvas), ("inputCount", count));
            // The Draw button calls SerImage on the DrawE instance built just above.
            Button(eGo, "Draw", drawE.SerImage);

            EventSystemIn(root);
            Tv(root);
        }
    }
}
