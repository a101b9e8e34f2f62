/*
 * Switches among UI panels by showing the one whose GameObject name parses to the requested
 * PanelType and hiding all the others. It also sets the title text and records which panel the
 * back button should return to. ShowPanel writes oldPanelType and BackBtn reads it, so each panel
 * shown decides where Back leads next.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主控制器
/// </summary>
public class MainManager : MonoBehaviour
{
    public Button back;
    public Text title;//标题
    public GameObject[] panels; // 界面数组
    public Dialog dialog;
    public DataManager dataManager;

    /// <summary>
    /// Back target set by the most recent ShowPanel call. Panel types that have no case in the
    /// switch leave it unchanged.
    /// </summary>
    private PanelType oldPanelType;//老界面类型

    void Start()
    {
        //默认界面
        title.text = "用户信息";
       
        // 获取按钮控件，创建返回按钮监听
        back.onClick.AddListener(BackBtn);
    }

    void Update()
    { }

    /// <summary>
    /// 返回按钮事件
    /// </summary>
    public void BackBtn()
    {
        // ShowPanel overwrites oldPanelType each time, so repeated Back presses walk a chain: from
        // ChangePassword it shows AccountPanel, then Administrator, then UserInfo, then LogIn.
        ShowPanel(oldPanelType);
    }
   
    /// <summary>
    /// 界面跳转
    /// </summary>
    /// <param name="panelType"></param>
    /// <returns></returns>
    public GameObject ShowPanel(PanelType panelType)
    {
        GameObject panel = null;
        for (int i = 0; i < panels.Length; i++)
        {
            // Every entry in panels must be named exactly like a PanelType member, because
            // Enum.Parse throws ArgumentException for any other name.
            if (panelType == (PanelType)System.Enum.Parse(typeof(PanelType), panels[i].name))
            {
                panels[i].SetActive(true);//显示需要显示的panels
                // If several panels parse to the same type, all of them are shown and the last one
                // is returned. If none matches, every panel is hidden and the result is null.
                panel = panels[i];
                Debug.Log(panels[i].name);
                switch (panelType)
                {
                    case PanelType.UserInfo:
                        title.text = "用户信息";
                        oldPanelType = PanelType.LogIn;
                        break;
                    case PanelType.AddUser:
                        title.text = "新增用户";
                        oldPanelType = PanelType.UserInfo;
                        break;
                    case PanelType.Administrator:
                        title.text = "账户/检查次数";
                        oldPanelType = PanelType.UserInfo;
                        break;
                    case PanelType.AccountPanel:
                        title.text = "账户信息";
                        oldPanelType = PanelType.Administrator;
                        break;
                    case PanelType.ChangePassword:
                        title.text = "修改密码";
                        oldPanelType = PanelType.AccountPanel;
                        break;
                    case PanelType.CheckRecord:
                        title.text = "检查记录";
                        oldPanelType = PanelType.UserInfo;
                        break;
                    case PanelType.CheckNumber:
                        title.text = "检查次数查询";
                        oldPanelType = PanelType.Administrator;
                        break;
                    case PanelType.CheckManager:
                        title.text = "检查";
                        oldPanelType = PanelType.UserInfo;
                        break;
                }
            }
            else
            {
                panels[i].SetActive(false);
            }
        }
        return panel;
    }
}
