/*
 * Fills the game menu window with the title and one button per image of the GameType passed in.
 * Returning to the main menu closes every window before loading it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Win_GameMenu : MonoBehaviour
{
    public Text Title;
    public Transform ImageList;
    public GameObject ImageItem; // 图片模板，未激活

    void Start()
    {
        UIRoot.Show(gameObject);
    }

    // UIRoot.Load(WindowName.Win_GameMenu, args) 传入当前游戏类型：显示名称和可选图片
    void Open(object[] args)
    {
        GameType gameType = (GameType)args[0];
        Title.text = gameType.title;
        for (int i = 0; i < gameType.images.Count; i++)
        {
            // Each copy is instantiated with worldPositionStays false so it takes ImageList's
            // layout, and is activated last because the template is inactive.
            GameObject item = Instantiate(ImageItem, ImageList, false);
            item.name = ImageItem.name + i;
            UIImageItem imageItem = item.GetComponent<UIImageItem>();
            imageItem.SetData(gameType.images[i], i);
            item.GetComponent<Button>().onClick.AddListener(imageItem.SelectImage);
            item.SetActive(true);
        }
    }

    public void BackMainMenu()
    {
        UIRoot.CloseAll();
        UIRoot.Load(WindowName.Win_MainMenu);
    }
}
