/*
 * Shows a picture in a list item; selecting it broadcasts GameSelectImage with the sprite and its
 * index.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIImageItem : MonoBehaviour {

    public Image image;
    public int index;

    public void SetData(Sprite sprite, int index)
    {
        image.sprite = sprite;
        image.preserveAspect = true;
        this.index = index;
    }

    public void SelectImage()
    {
        EventDispatcher.SendEvent(EventName.GameSelectImage, new object[2] { image.sprite, index});
    }
}
