// Stands in for the jigsaw-puzzle kit's game menu window (Win_GameMenu; global namespace), which
// src opens with UIRoot.Load(WindowName.Win_GameMenu, new object[] { gameType }) and does not hold.
// Opening it closes the other windows (the board or game-over window it was called back from),
// shows the game type's title and one copy of ImageItem per picture in its `images` list. Each copy
// gets SetData(sprite, index) on the component of the item that has it (UIImageItem in src), and
// its Button calls SelectImage on the item, which sends GameSelectImage (unless the template's
// Button is already wired, which the copy then keeps).
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class Win_GameMenu : MonoBehaviour
{
    public Text Title;
    public Transform ImageList;
    public GameObject ImageItem;   // template, inactive

    readonly List<GameObject> items = new List<GameObject>();

    void Start()
    {
        UIRoot.Show(gameObject);
    }

    internal void Open(object[] args)
    {
        UIRoot.CloseOthers(gameObject);
        foreach (var old in items)
        {
            if (old != null) Destroy(old);
        }
        items.Clear();
        object gameType = args != null && args.Length > 0 ? args[0] : null;
        if (gameType == null) return;
        if (Title != null) Title.text = Member(gameType, "title") as string ?? "";
        var images = Member(gameType, "images") as IEnumerable;
        if (images == null || ImageItem == null) return;
        Transform parent = ImageList != null ? ImageList : ImageItem.transform.parent;
        int index = 0;
        foreach (var o in images)
        {
            var sprite = o as Sprite;
            var item = Instantiate(ImageItem, parent, false);
            item.name = ImageItem.name + index;
            SetData(item, sprite, index);
            var button = item.GetComponent<Button>();
            if (button != null && button.onClick.GetPersistentEventCount() == 0)
            {
                button.onClick.AddListener(() => item.SendMessage("SelectImage"));
            }
            item.SetActive(true);
            items.Add(item);
            index++;
        }
    }

    public void BackMainMenu()
    {
        UIRoot.CloseAll();
        UIRoot.Load(WindowName.Win_MainMenu);
    }

    static void SetData(GameObject item, Sprite sprite, int index)
    {
        foreach (var c in item.GetComponents<MonoBehaviour>())
        {
            var m = c.GetType().GetMethod("SetData", new[] { typeof(Sprite), typeof(int) });
            if (m != null)
            {
                m.Invoke(c, new object[] { sprite, index });
                return;
            }
        }
        var image = item.GetComponent<Image>();
        if (image != null) image.sprite = sprite;
    }

    static object Member(object o, string name)
    {
        const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        var f = o.GetType().GetField(name, flags);
        if (f != null) return f.GetValue(o);
        var p = o.GetType().GetProperty(name, flags);
        return p != null ? p.GetValue(o) : null;
    }
}
