/*
 * Shows progress while waiting for a known number of tasks. Init stores the total and subscribes
 * to InputEvt.updateEvt, and OnDestroy removes that subscription. On each update the class reads
 * the shared static m_currNum, which it never writes itself. It then refreshes the ring fill, the
 * percent text and the count text, and closes the panel once the ratio reaches 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 等待界面
/// </summary>
public class UIWaitFor : UIBase
{
    public   Image              m_quan;             // 实心进度圈
    public   Text               m_text;             // 进度数值
    public   Text               m_modelText;        // 模型下载进度
    private int                 m_Count;            // 总共要等待执行的
    public static int           m_currNum;         // 正在执行
    private float               m_value;

    public override bool Init(object data)
    {
        UIWaitForData temp = data as UIWaitForData;
        m_Count = temp.allNumber;
        InputEvt.updateEvt += IsWaitForProgressEvt;
        return true;
    }

    private void IsWaitForProgressEvt()
    {
        // A total of zero or less skips the update, so the division below never sees a zero
        // divisor.
        if (m_Count <= 0) return;
        m_value = (m_currNum / (float)m_Count);
        m_quan.fillAmount = m_value;
        // Rounds up: 3 of 8 gives 0.375, shown as 38%.
        m_text.text = Math.Ceiling(m_value * 100) + "%";
        m_modelText.text = m_currNum + "/" + m_Count;
        // Before the panel closes, RegainHouseMgr.backmgr is set to close.
        if (m_value >= 1)
        {
            RegainHouseMgr.backmgr = RegainHouseMgr.BackMgr.close;
            CommInter.OnCloseWindow(EnumList.PanelName.UIWaitFor, true);
        }

    }
    protected override void OnDestroy()
    {
        InputEvt.updateEvt -= IsWaitForProgressEvt;
    }
}

public class UIWaitForData : UIData
{
    public int allNumber;
    public UIWaitForData(int m_number)
    {
        allNumber = m_number;
    }
}
