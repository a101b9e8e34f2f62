// Stands in for the jigsaw-puzzle kit's UIRoot and WindowName (global namespace): the window
// manager. A UIRoot component sits on the puzzle's canvas. Windows are prefabs loaded by name from
// Resources/Windows/<WindowName>, instantiated under the UIRoot and named after the window.
// Load replaces an open window of the same name and hands its arguments to the window's
// Open(object[]); Close and CloseAll destroy windows. The UIRoot opens Win_MainMenu when it starts
// with no window open, and does the kit's side of the events: GameSelect records the game type in
// Game.gameID and closes the open windows (the game's handler then opens Win_GameMenu);
// GameSelectImage records the picture in Game.image / Game.index, closes the open windows, opens
// Win_Board and sends BoardStartGame.
using System.Collections.Generic;
using UnityEngine;

public enum WindowName
{
    Win_MainMenu,
    Win_GameMenu,
    Win_Board,
    Win_GameOver,
}

public class UIRoot : MonoBehaviour
{
    public const string WindowFolder = "Windows/";

    static UIRoot current;
    static readonly List<GameObject> windows = new List<GameObject>();

    void Awake()
    {
        current = this;
        EventDispatcher.Add(EventName.GameSelect, OnGameSelect);
        EventDispatcher.Add(EventName.GameSelectImage, OnGameSelectImage);
    }

    void Start()
    {
        windows.RemoveAll(w => w == null);
        if (windows.Count > 0) return;
        // A window placed in the scene under the UIRoot counts as open.
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf && System.Enum.IsDefined(typeof(WindowName), child.name)) return;
        }
        Load(WindowName.Win_MainMenu);
    }

    void OnGameSelect(object[] args)
    {
        if (args != null && args.Length > 0 && args[0] is int) Game.gameID = (int)args[0];
        CloseAll();
    }

    void OnGameSelectImage(object[] args)
    {
        Game.image = args[0] as Sprite;
        Game.index = (int)args[1];
        CloseAll();
        Load(WindowName.Win_Board);
        EventDispatcher.SendEvent(EventName.BoardStartGame, new object[] { Game.image, Game.index });
    }

    static Transform Root()
    {
        if (current == null) current = FindObjectOfType<UIRoot>();
        return current != null ? current.transform : null;
    }

    public static GameObject Load(WindowName name)
    {
        return Load(name, null);
    }

    public static GameObject Load(WindowName name, object[] args)
    {
        var prefab = Resources.Load<GameObject>(WindowFolder + name);
        if (prefab == null)
        {
            Debug.LogError("UIRoot: no window prefab at Resources/" + WindowFolder + name);
            return null;
        }
        windows.RemoveAll(w => w == null);
        foreach (var open in windows.ToArray())
        {
            if (open.name == name.ToString()) Close(open);
        }
        var go = Instantiate(prefab, Root(), false);
        go.name = name.ToString();
        windows.Add(go);
        go.SetActive(true);
        if (args != null) go.SendMessage("Open", args, SendMessageOptions.DontRequireReceiver);
        return go;
    }

    // Called by each window when it starts: it is shown, in front of the others.
    public static void Show(GameObject window)
    {
        if (window == null) return;
        if (!windows.Contains(window)) windows.Add(window);
        window.SetActive(true);
        window.transform.SetAsLastSibling();
    }

    public static void Close(GameObject window)
    {
        if (window == null) return;
        windows.Remove(window);
        Destroy(window);
    }

    public static void CloseAll()
    {
        foreach (var w in windows.ToArray())
        {
            if (w != null) Destroy(w);
        }
        windows.Clear();
    }
}
