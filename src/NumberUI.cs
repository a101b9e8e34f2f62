/*
 * Shows one NumberInfo record's item, user name and creation time in three Text fields. Create
 * stores the record, and Init copies it into the texts.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class NumberUI : MonoBehaviour
{
    public Text _item;
    public Text _name;
    public Text _time;

    private NumberInfo numberInfo;

    public void Create(NumberInfo numberInfo)
    {
        this.numberInfo = numberInfo;
        Init();
    }

    public void Init()
    {
        _item.text = numberInfo.item.ToString();
        _name.text = numberInfo.userInfo.name;
        _time.text = numberInfo.create_time;
    }
}
