/*
 * A menu toggle that joins its parent's ToggleGroup, starts in the state set by m_ison, and
 * restyles its label on every change. When it turns on, the first such event only sets
 * DingZhi_UIControl.m_ToggISOn. Later ones make this object's name the current menu id and look
 * that name up in DownYZGoods.dataList.
 */
using System.Collections.Generic;
using script.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
public class YZToggle : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public bool m_ison;
    private Text text;
    /// <summary>
    /// togg组件
    /// </summary>
    public ToggleGroup m_toggGroup;

    // Use this for initialization
    void Start()
    {
        //给togg赋值
        Toggle togg = this.GetComponent<Toggle>();
        Transform trans = gameObject.transform.Find("Label");
        
       text = trans.GetComponent<Text>();
        // A parent without a ToggleGroup leaves the toggle ungrouped.
        m_toggGroup = togg.transform.parent.GetComponent<ToggleGroup>();
        if (m_toggGroup)
        {
            togg.group = m_toggGroup;
        }
        //初始化时给其赋值m_isOn
        togg.isOn = m_ison;
        CommonUtils.SetText(text, togg.isOn);

        //给toggle组件加上监听，判断其是否被选中，如果是，则赋值currentMenuID
        togg.onValueChanged.AddListener(delegate (bool a)
        {
            if (togg.isOn)
            {
                // While the flag is false, turning on only sets it, so that click does not change
                // currentMenuID.
                if (!DingZhi_UIControl.m_ToggISOn)
                {
                    DingZhi_UIControl.m_ToggISOn = true;
                }
                else
                {
                    ToolController.currentMenuID = this.name;
                    GetChildInfo();
                }
            }
            // Runs for both on and off, so the label always matches the state.
            CommonUtils.SetText(text, togg.isOn);
        });
    }

    /// <summary>
    /// 当进入面板时
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    /// <summary>
    /// 当退出面板时
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerExit(PointerEventData eventData)
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    

   private void GetChildInfo()
    {
        // Nothing happens when the name has no entry or its list is empty.
        if (DownYZGoods.dataList.TryGetValue(name, out List<Datas> third))
        {
            if (third.Count != 0)
            {
                string id = name;
                string name1 = third[0].second_name.ToString();
                for (int i = 0; i < third.Count; i++)
                {
                    string third_id = third[i].third_id.ToString();
                    string third_name = third[i].third_name.ToString();
                }
            }
        }
    }
}
