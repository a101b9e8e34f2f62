/*
 * Registers each helper in a static table under its SpriteGroupName, so other code can reach its
 * frames by name, and plays those frames one by one onto an Image. Start adds the entry, and
 * OnDestroy removes it only if it still points to this instance. When a name is missing, the
 * static overloads do nothing or return null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class SpriteHelper : MonoBehaviour
{
    public string SpriteGroupName;
    public Sprite[] Sprites;
    public float PlayFrameInterval = 0.3f;
    /// <summary>
    /// Shared by all instances and keyed by SpriteGroupName. The static lookups only find helpers
    /// whose Start has already run and that are not destroyed.
    /// </summary>
    protected static Dictionary<string, SpriteHelper> spriteHelpers = new Dictionary<string, SpriteHelper>();
    void Start()
    {
        // An empty or already taken name is rejected with a warning, so the first helper
        // registered under a name keeps it.
        if (SpriteGroupName == string.Empty || spriteHelpers.ContainsKey(SpriteGroupName))
        {
            Debug.LogWarning("SpriteHelper SpriteGroupName is null or repeat!");
            return;
        }

        spriteHelpers.Add(SpriteGroupName, this);
    }

    void OnDestroy()
    {
        // The identity check stops a rejected duplicate from removing the entry of the helper that
        // owns the name.
        if (spriteHelpers.ContainsKey(SpriteGroupName) && spriteHelpers[SpriteGroupName] == this)
        {
            spriteHelpers.Remove(SpriteGroupName);
        }
    }

    static public void FindSpriteHelper(string spriteHelperName, Action<SpriteHelper> next)
    {
        if (!spriteHelpers.ContainsKey(spriteHelperName))
        {
            return;
        }
        next.Invoke(spriteHelpers[spriteHelperName]);
    }
    public Sprite GetFristSprite()
    {
        if (Sprites.Length == 0)
        {
            return null;
        }

        return Sprites[0];
    }

    static public Sprite GetFristSprite(string spriteHelperName)
    {
        Sprite spr = null;
        // The callback runs synchronously inside FindSpriteHelper, so spr is already set when it
        // is returned.
        FindSpriteHelper(spriteHelperName, spriteHelper =>
       {
           spr = spriteHelper.GetFristSprite();
       });
        return spr;
    }
    public Sprite GetLastSprite()
    {
        if (Sprites.Length == 0)
        {
            return null;
        }

        return Sprites[Sprites.Length - 1];
    }
    static public Sprite GetLastSprite(string spriteHelperName)
    {
        Sprite spr = null;
        FindSpriteHelper(spriteHelperName, spriteHelper =>
        {
            spr = spriteHelper.GetLastSprite();
        });
        return spr;
    }

    public void Play(Image image)
    {
        StartCoroutine(Playing(image));
    }
    static public void Play(string spriteHelperName, Image image)
    {
        FindSpriteHelper(spriteHelperName, spriteHelper =>
        {
            spriteHelper.Play(image);
        });
    }
    /// <summary>
    /// Frames are shown in array order, each for PlayFrameInterval seconds, and the last frame
    /// stays on the image. For example, 3 frames at 0.3 finish after 0.9 seconds.
    /// </summary>
    IEnumerator Playing(Image image)
    {
        foreach (var spr in Sprites)
        {
            image.sprite = spr;
            yield return new WaitForSeconds(PlayFrameInterval);
        }
    }
}
