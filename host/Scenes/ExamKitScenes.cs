// Parts shared by the examination game scenes (ExamAnswerScenes, ExamSeJueScenes, ExamDuiBiScenes,
// ExamLiTiScenes, ExamDragScenes, ExamYanWeiScenes): the root that is the game's Controller state,
// child states, labelled buttons, the countdown (TimerManager with its Text), the SoundManager, the
// save action on the last state (saving only in the App's build of a game). Screen-space UI lies at
// the origin, so a UI object's world x/y is its screen point. The art is missing: sprites and clips
// are blank placeholders named after their paths.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static HostScenes.SceneKit;

namespace HostScenes
{
    public static class ExamKit
    {
        /// <summary>The scene's root, named after the game; it carries the Controller state T.</summary>
        public static GameObject Root<T>(string name) where T : GameState
        {
            GameObject root = Go(name);
            root.AddComponent<T>();
            Add<Canvas>(root);
            return root;
        }

        /// <summary>A child state object, inactive until entered.</summary>
        public static GameObject State<T>(GameObject parent, string name) where T : GameState
        {
            GameObject go = Go(name, parent);
            go.AddComponent<T>();
            go.SetActive(false);
            return go;
        }

        /// <summary>An Image at (x, y) of the given size showing the sprite at path.</summary>
        public static Image Picture(GameObject parent, string name, string sprite, float x, float y, float w = 100, float h = 100)
        {
            GameObject go = Go(name, parent);
            Image image = go.AddComponent<Image>();
            if (sprite != null) image.sprite = Resources.Load<Sprite>(sprite);
            RectTransform rt = (RectTransform)go.transform;
            rt.sizeDelta = new Vector2(w, h);
            rt.localPosition = new Vector3(x, y, 0);
            return image;
        }

        /// <summary>"Timer": the TimerManager and the Text it counts down in (shown while it runs).</summary>
        public static TimerManager Timer(GameObject root)
        {
            GameObject go = Go("Timer", root);
            Text time = Label(go, "TimeText", "", 960, 1040);
            time.gameObject.SetActive(false);
            return Add<TimerManager>(go, ("TimeText", time));
        }

        /// <summary>"Sound": the SoundManager with its AudioSource.</summary>
        public static SoundManager Sound(GameObject root)
        {
            GameObject go = Go("Sound", root);
            AudioSource source = go.AddComponent<AudioSource>();
            return Add<SoundManager>(go, ("Source", source));
        }

        public static AudioClip Clip(string path) => Resources.Load<AudioClip>(path);

        /// <summary>
        /// Loaded beside the App: the patient database app's build of the game. Otherwise it is the
        /// headset's build (KongJian, JingXi, SeJue and 1-1YanWei open there), which keeps no patient
        /// records.
        /// </summary>
        public static bool InApp => SceneManager.GetSceneByName("App").isLoaded;

        /// <summary>The last state saves the game's result: ReportSaveDataAction on the manager's object
        /// in the App; on the headset the action has no object, so it saves nothing.</summary>
        public static void SaveOnEnter(GameObject state, Component manager)
        {
            Add<ReportSaveDataAction>(state, ("SaveDataObject", InApp ? manager.gameObject : null));
        }

        /// <summary>Games that also open alone on the headset (Single loads) bring their own EventSystem.</summary>
        public static void EventSystemIn(GameObject root)
        {
            Go("EventSystem", root).AddComponent<EventSystem>();
        }
    }
}
