/*
 * Wraps PlayerPrefs string storage. userName and passWord hold the key names ManagerLog uses, and
 * Awake points Instance at the component in the scene.
 */
using UnityEngine;

public class PlayerSettingMannager : MonoBehaviour
{
    public static PlayerSettingMannager Instance = new PlayerSettingMannager();
    public string userName = "userName";//登录名
    public string passWord = "passWord";//密码

    void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// 是否记住密码
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void SetData(string key,string value)
    {
        PlayerPrefs.SetString(key, value);
    }
    public string GetData(string key)
    {
        // Returns an empty string when the key has never been set.
        return PlayerPrefs.GetString(key);
    }
}
