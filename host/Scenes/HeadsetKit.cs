// Parts shared by the headset scene builders (HeadsetScenes, HeadsetContrastScenes,
// HeadsetVisionScenes): eye cameras, world-space canvases, the Pico pointer, the EventSystem,
// the TV offset object and blank placeholder sprites.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static HostScenes.SceneKit;

namespace HostScenes
{
    public static class HeadsetKit
    {
        /// <summary>The layer the Pvr pointers answer on (Contrast_Pvr_Control checks layer 10).</summary>
        public const int AnswerLayer = 10;

        public static RectTransform Rect(GameObject go, float w, float h)
        {
            RectTransform rt = go.GetComponent<RectTransform>();
            if (rt == null) rt = go.AddComponent<RectTransform>();
            rt.sizeDelta = new Vector2(w, h);
            return rt;
        }

        public static Canvas WorldCanvas(GameObject parent, string name, Vector3 localPosition, float w, float h)
        {
            GameObject go = Go(name, parent);
            Rect(go, w, h);
            Canvas c = go.AddComponent<Canvas>();
            c.renderMode = RenderMode.WorldSpace;
            go.transform.localPosition = localPosition;
            return c;
        }

        public static Image Img(GameObject parent, string name, float w, float h, Sprite sprite = null)
        {
            GameObject go = Go(name, parent);
            Rect(go, w, h);
            Image i = go.AddComponent<Image>();
            if (sprite != null) i.sprite = sprite;
            return i;
        }

        public static Text SizedLabel(GameObject parent, string name, string text, float x = 0, float y = 0)
        {
            Text t = Text(parent, name, text);
            Rect(t.gameObject, 200, 30);
            t.transform.localPosition = new Vector3(x, y, 0);
            return t;
        }

        /// <summary>"Cameras/LeftEye" and "Cameras/RightEye"; each eye sees Default, UI and its own layer.</summary>
        public static Camera[] EyeCameras(GameObject root)
        {
            GameObject rig = Go("Cameras", root);
            Camera left = Go("LeftEye", rig).AddComponent<Camera>();
            Camera right = Go("RightEye", rig).AddComponent<Camera>();
            left.transform.localPosition = new Vector3(-0.032f, 0, 0);
            right.transform.localPosition = new Vector3(0.032f, 0, 0);
            int common = (1 << 0) | (1 << 5) | (1 << AnswerLayer);
            left.cullingMask = common | LayerBit("left");
            right.cullingMask = common | LayerBit("right");
            return new[] { left, right };
        }

        static int LayerBit(string name)
        {
            int l = LayerMask.NameToLayer(name);
            return l < 0 ? 0 : 1 << l;
        }

        public static void SetLayer(GameObject go, int layer)
        {
            go.layer = layer;
            foreach (Transform t in go.transform) SetLayer(t.gameObject, layer);
        }

        public static void EventSystemIn(GameObject root)
        {
            Go("EventSystem", root).AddComponent<EventSystem>();
        }

        /// <summary>The Pico hand controller: its pose (PvrControllerPose) first, then the pointer script T with
        /// its "direction" marker. The ray starts at the eyes' centre.</summary>
        public static T Pointer<T>(GameObject root, params (string field, object value)[] fields) where T : Component
        {
            GameObject hand = Go("PvrController", root);
            GameObject dir = Go("Direction", hand);
            dir.transform.localPosition = Vector3.down;
            Add<PvrControllerPose>(hand, ("direction", dir.transform));
            T pointer = Add<T>(hand, ("direction", dir.transform));
            foreach (var f in fields) Set(pointer, f.field, f.value);
            return pointer;
        }

        /// <summary>The TV (external display) view, placed by TVOffset from Config/TV.txt.</summary>
        public static void Tv(GameObject root)
        {
            GameObject tv = Go("TV", root);
            tv.AddComponent<Camera>();
            tv.AddComponent<TVOffset>();
        }

        /// <summary>Blank placeholders for the missing art: "path0", "path1", ...</summary>
        public static Sprite[] Sprites(string path, int count)
        {
            var s = new Sprite[count];
            for (int i = 0; i < count; i++) s[i] = Resources.Load<Sprite>(path + i);
            return s;
        }

        /// <summary>A prefab registered under path and fetched as the scene file's reference to it.</summary>
        public static GameObject Prefab(string path)
        {
            GameObject p = Resources.Load<GameObject>(path);
            if (p == null) throw new InvalidOperationException("prefab not registered: " + path);
            return p;
        }
    }
}
