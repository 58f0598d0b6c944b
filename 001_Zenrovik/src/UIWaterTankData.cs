/*
 * Holds an EnumList.IsXian value and a cancel callback that is set only through the constructor.
 */
using UnityEngine;
public class UIWaterTankData : UIData
{
    public delegate void OnCancelBtn();
    public EnumList.IsXian m_isXian;
    public UIWaterTankData(EnumList.IsXian isXian, OnCancelBtn _onCancel)
    {
        m_isXian = isXian;
        OnCancel = _onCancel;
    }
    public OnCancelBtn OnCancel { get; private set; }
}
