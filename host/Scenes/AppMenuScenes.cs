// The App scene's second state root "MainMenu": UI (Unique) with XunLian (training games),
// JianCha (examination games) and None (back to the patients). XunLian and JianCha hold a menu of
// buttons and one child state per game, named after its scene (SCENES.md): entering it loads the
// scene additively (LoadLevelAction) and unloads any other game scene (CleanSceneAction keeping
// "App" and itself); XunLian/None, JianCha/None and UI/None unload them all (keeping "App").
// XunLian carries the training time limit (PromptXunLianAction, EnterXunLian true: when
// MaxXunLianTime is up the game closes, XunLian/None); JianCha and UI/None end it.
// Game helpers may edit this menu part (SCENES.md).
using UnityEngine;
using static HostScenes.AppKit;
using static HostScenes.SceneKit;

namespace HostScenes
{
    public static class AppMenuScenes
    {
        public static readonly (string scene, string label)[] XunLianGames =
        {
            ("WordRunner", "单词跑酷"), ("ChaoShiLi", "超视力拼图"),
        };

        public static readonly (string scene, string label)[] JianChaGames =
        {
            ("DuiBi", "对比度"), ("SeJue", "色觉"), ("KongJian", "空间"), ("JingXi", "精细"),
            ("LiTi", "立体视"), ("ShouYan", "手眼协调"), ("WallDrag", "视觉"), ("1-1YanWei", "眼位"),
        };

        public static void Build()
        {
            GameObject menu = Go("MainMenu");
            Add<Canvas>(menu);
            Add<GameState>(menu);
            GameObject ui = Go("UI", menu);
            Add<GameStateUnique>(ui);
            ui.SetActive(false);

            GameObject xunLian = Games(ui, "XunLian", "训练", XunLianGames);
            Add<PromptXunLianAction>(xunLian, ("EnterXunLian", true), ("GameStateName", "/MainMenu/UI/XunLian/None"));
            GameObject jianCha = Games(ui, "JianCha", "检查", JianChaGames);
            Add<PromptXunLianAction>(jianCha, ("EnterXunLian", false));

            GameObject none = State<GameState>(ui, "None");
            Add<PromptXunLianAction>(none, ("EnterXunLian", false));
            Add<CleanSceneAction>(none, ("KeepSceneNames", new[] { "App" }), ("DelayCleanTime", 0f));
        }

        static GameObject Games(GameObject ui, string name, string title, (string scene, string label)[] games)
        {
            GameObject state = State<GameStateUnique>(ui, name);
            GameObject list = Go("Menu", state);
            Text(list, "Title", title);
            foreach (var g in games)
            {
                StateBtn(list, g.scene + "Button", g.label, "/MainMenu/UI/" + name + "/" + g.scene);
                GameObject game = State<GameState>(state, g.scene);
                Add<LoadLevelAction>(game, ("LevelName", g.scene));
                Add<CleanSceneAction>(game, ("KeepSceneNames", new[] { "App", g.scene }), ("DelayCleanTime", 0f));
            }
            StateBtn(list, "CloseGameButton", "结束当前项目", "/MainMenu/UI/" + name + "/None");
            StateBtn(list, "BackButton", "返回患者列表", "/MainMenu/UI/None", "/App/Patient/Main");
            GameObject none = State<GameState>(state, "None");
            Add<CleanSceneAction>(none, ("KeepSceneNames", new[] { "App" }), ("DelayCleanTime", 0f));
            return state;
        }
    }
}
