/*
 * Builds one chart row: a label with the row number and min value, a second label with the five
 * value, and count symbols made from a prefab, each with its own direction from tempDict. One of
 * the three Init overloads must run before Create; each stores the same settings and sets one flag
 * that tells Create which symbol component to set up and whether to pass the texture or the
 * sprite. Two seconds after Create, the row's BoxCollider is sized to its RectTransform, so
 * pointer hits on the row can call active with its index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Contrast4ItemL : MonoBehaviour
{
    private GameObject item;
    public Transform content;
    public Text minText, fiveText;
    private float minNumber, fiveNumber;
    private int count;
    private float size;
    private Texture texture;
    private Sprite sprite;
    private System.Action<int> active;
     /// <summary>
     /// Flags set by the Init overloads; a fresh row has all three false, and none is ever cleared,
     /// so a second Init on the same row leaves two set.
     /// </summary>
     private bool isStar,isnotStar,isSVG;
    private int index;
    Dictionary<int, OrientationType> tempDict = new Dictionary<int, OrientationType>();

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public Contrast4ItemL Init(int index, float min, float five, int count, float size, Texture texture, Dictionary<int, OrientationType> tempDict, GameObject prefab, System.Action<int> active)
    {
        minNumber = min;
        fiveNumber = five;
        this.count = count;
        this.size = size;
        this.texture = texture;
        // The dictionary is kept by reference, and Create reads keys 0 to count-1, so all of them
        // must be present.
        this.tempDict = tempDict;
        this.item = prefab;
        this.index = index;
        this.active = active;
        isnotStar = true;
        return this;

    }

    public Contrast4ItemL Init(int index,float min, float five, int count, float size, Sprite sprite, Dictionary<int, OrientationType> tempDict, GameObject prefab, System.Action<int> active)
    {
        minNumber = min;
        fiveNumber = five;
        this.count = count;
        this.size = size;
        this.sprite = sprite;
        this.tempDict = tempDict;
        this.item = prefab;
        this.index = index;
        this.active = active;
        isStar = true;
        return this;
    }

    public Contrast4ItemL Init2(int index,float min, float five, int count, float size, Sprite sprite, Dictionary<int, OrientationType> tempDict, GameObject prefab, System.Action<int> active)
    {
        minNumber = min;
        fiveNumber = five;
        this.count = count;
        this.size = size;
        this.sprite = sprite;
        this.tempDict = tempDict;
        this.item = prefab;
        this.index = index;
        this.active = active;
        isSVG = true;
        return this;
        
    }

    public void Create()
    {
        // index counts from 0, so row 0 is labelled as row 1.
        minText.text = "第" + (index+1) + "行：" +minNumber.ToString();
        fiveText.text = fiveNumber.ToString();
        for (int i = 0; i < count; i++)
        {
            GameObject go = Instantiate(item, content);
            if (isStar)
            {
                go.GetComponent<Contrast4ItemESVG>().SetImage(sprite, size, tempDict[i]);
            }
            if (isnotStar)
            {
                go.GetComponent<Contrast4ItemE>().SetImage(texture, size, tempDict[i]);
            }
            if (isSVG)
            {
                go.GetComponent<Contrast4ItemESVG>().SetImage(sprite, size, tempDict[i]);
            }
          


        }
        // Invoke finds SetCollider by name after two seconds, so renaming that method stops the
        // collider from being sized.
        Invoke("SetCollider", 2);
    }

    IEnumerator SetColliderIE()
    {
        yield return new WaitForSeconds(2);
        SetCollider();
    }
    public void btnOnClick()
    {
        active(index);
    }

    /// <summary>
    /// Unlike btnOnClick, this checks active for null, so a row clicked before Init only logs.
    /// </summary>
    public void EventCollider()
    {
        Debug.Log("点击了：" + index);
        if (active != null)
        {
            active(index);
        }
       
    }


    public void SetCollider()
    {
        Debug.Log("X:" + transform.GetComponent<RectTransform>().sizeDelta.x + "  Y:" + transform.GetComponent<RectTransform>().sizeDelta.y);
        // The collider takes the rect's width and height and a fixed depth of 10, so rays aimed at
        // the row's area can hit it.
        transform.GetComponent<BoxCollider>().size = new Vector3(transform.GetComponent<RectTransform>().sizeDelta.x, transform.GetComponent<RectTransform>().sizeDelta.y, 10);

    }
}
