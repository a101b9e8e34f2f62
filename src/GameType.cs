/*
 * Describes one game type through its ID, title, board and selectable pictures, and finds the
 * picture that follows a given one.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameType : MonoBehaviour {

    public int ID; // 游戏类型ID

    public string title; // 游戏名称

    public Board board; // 游戏的Board，包含一个游戏有多大的方格

    public List<Sprite> images; // 游戏可选图片

    public Sprite GetNextPic(Sprite curImage, out int index)
    {
        index = 0;
        for (int i = 0; i < images.Count; i++)
        {
            if (images[i] == curImage)
            {
                if (i < images.Count - 1)
                {
                    index = i + 1;
                    return images[index];
                }

                break;
            }
        }

        // With three images, asking after the last one, or after one not in the list, returns the
        // first with index 0.
        return images[0];
    }
}
