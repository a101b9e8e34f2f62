/*
 * Draws a black letter E on a white, screen-sized texture and shows it as the sprite of an Image,
 * with the stroke width taken from the number in an input field. Start and the SyncRotate message
 * handler both set that number and then run a coroutine. The coroutine builds one color per pixel
 * in GetData, turns the list into a Texture2D in getTexture, and assigns the sprite. Both steps
 * size their work from the screen dimensions captured in Start, so the list always matches the
 * texture. The message subscription follows the component's enable state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DrawE : MonoBehaviour
{
    int mimPos;
    Color color;
    List<Vector4> data;
    public Image mage;
    public Canvas canvas;
    Texture2D mytexture;
    /// <summary>
    /// These are set only in Start and never refreshed, so a later resolution change is not picked
    /// up.
    /// </summary>
    int Screenwidth;
    int Screenheight;
    /// <summary>
    /// Used only until the input parses to a positive number; Start writes "1", so the first image
    /// uses a count of 1.
    /// </summary>
    int count = 10;
    public InputField inputCount;
    bool isok = false;

    // Start is called before the first frame update
    void Start()
    {
        Screenwidth = Screen.width;
        Screenheight = Screen.height;
        Debug.Log("Screenwidth:" + Screenwidth + " Screenheight:" + Screenheight);
        inputCount.text = "1";
        StartCoroutine(GetDataIE());
    }
    private void OnEnable()
    {
        MessageHandler.Instance.OnMsg += Contrast4Active;
    }
    private void OnDisable()
    {
        MessageHandler.Instance.OnMsg -= Contrast4Active;
    }
    /// <summary>
    /// The rotation's x value becomes the stroke width; for example 3.7 ends up as a count of 3
    /// after GetData truncates it.
    /// </summary>
    public void Contrast4Active(BluethParams p)
    {
        switch (p.Type)
        {
            case Command.SyncRotate:
                BluethParamsSyncRotate bluethParamsSyncRotate = (BluethParamsSyncRotate)p;
                Debug.Log("收到changeSyncRotate:" + bluethParamsSyncRotate.Rotate.x);
                inputCount.text = bluethParamsSyncRotate.Rotate.x.ToString();
                SerImage();
                break;
        }
    }
    public void SerImage()
    {
        StartCoroutine(GetDataIE());
    }
    void Update()
    {

    }
    /// <summary>
    /// Returns Screenwidth*Screenheight colors, row by row from y 0 upward. All are white except a
    /// square 5*count pixels wide whose lower-left corner is the screen center. float.Parse throws
    /// on non-numeric text.
    /// </summary>
    public List<Vector4> GetData()
    {
        // A zero or negative value leaves the previous count in place; a fraction is cut off.
        if (inputCount.text != null && inputCount.text != string.Empty && (int)float.Parse(inputCount.text) > 0)
        {
            count = (int)float.Parse(inputCount.text);
        }
        Debug.Log("count:" + count);
        List<Vector4> data = new List<Vector4>();
        int HForCount = count * 2;
        int WForCount = count * 2;

        int whiteBlackCount = count;
        int whiteBlackCountTemp = whiteBlackCount;
        int whiteBlackAll = 1;
        //向下取整
        Vector2 center = new Vector2(Screenwidth / 2, Screenheight / 2);
        int oldY = (int)center.y;
        int oldX = (int)center.x;
        int TempCount = 0;

        for (int y = 0; y < Screenheight; y++)
        {
            for (int x = 0; x < Screenwidth; x++)
            {
                if (x >= center.x && x < center.x + count * 5 && y >= center.y && y < center.y + count * 5)
                {
                    // The counter drops only when both x and y differ from the last drop. That
                    // happens once per row after the first, so each band is about count rows tall
                    // and five bands fill the square.
                    if (oldX != x && oldY != y)
                    {
                        oldY = y;
                        oldX = x;
                        whiteBlackCountTemp--;
                    }
                    if (whiteBlackCountTemp <= 0)
                    {
                        whiteBlackCountTemp = whiteBlackCount;
                        whiteBlackAll++;
                    }
                    // Bands 1, 3 and 5 are full black bars. Bands 2 and 4 keep only the left stem
                    // black, which forms an E open to the right.
                    switch (whiteBlackAll)
                    {
                        case 1:
                        case 3:
                        case 5:
                            data.Add(new Vector4(0, 0, 0, 1));
                            break;
                        case 2:
                        case 4:
                            // The gap bands keep only the count left columns black. With
                            // count=10 that is x 960-969.
                            if (x < center.x + count)
                            {
                                data.Add(new Vector4(0, 0, 0, 1));
                            }
                            else
                            {
                                data.Add(new Vector4(1, 1, 1, 1));
                            }
                            break;
                    }
                    TempCount++;
                }
                else
                {
                    data.Add(new Vector4(1, 1, 1, 1));
                }
            }
        }
        Debug.Log("TempCount:" + TempCount);
        return data;
    }
    /// <summary>
    /// Each stage is separated by a one-second pause. Every call starts a fresh run that rebuilds
    /// the list and the texture.
    /// </summary>
    IEnumerator GetDataIE()
    {
        yield return new WaitForSeconds(1);
        data = GetData();
        yield return new WaitForSeconds(1);

        Debug.Log("个数：" + data.Count);
        yield return new WaitForSeconds(1);
        mytexture = getTexture(data);
        // The pivot sits at the sprite's center, and the rect covers the whole texture.
        mage.sprite = Sprite.Create(mytexture, new Rect(0, 0, mytexture.width, mytexture.height), new Vector2(0.5f, 0.5f));

        canvas.renderMode = RenderMode.WorldSpace;
        isok = true;
    }
    public Texture2D getTexture(List<Vector4> rgb)
    {
        Texture2D texture = new Texture2D(Screenwidth, Screenheight);
        int cnt = 0;
        // Rows are written from the top down, while GetData lists them from the bottom up. The
        // list's first row therefore lands at the top of the texture, which flips the pattern
        // vertically.
        for (int y = Screenheight - 1; y >= 0; y--)
        {
            for (int x = 0; x < Screenwidth; x++)
            {
                try
                {
                    texture.SetPixel(x, y, rgb[cnt]);
                    cnt++;
                }
                catch (System.Exception)
                {
                    Debug.Log("   Y:" + y + "   X:" + x + "   CNT:" + cnt);
                }
            }
        }
        // Apply uploads the SetPixel changes; without it, the sprite would show the texture's
        // initial content.
        texture.Apply();
        return texture;
    }
}
