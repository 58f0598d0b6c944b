/*
 * Carries the list URL and type to the slider panel. countPage and currPage default to 1, and
 * mFunc defaults to null and can only be set through the constructor.
 */
using UnityEngine;

public class UISliderPanelData : UIData
{
    public EnumList.CommIngType type;
    public int countPage;
    public int currPage;

    public string url;
    public delegate void OnJumpBtn(int id);

    public OnJumpBtn mFunc { get; private set; }
    public UISliderPanelData(EnumList.CommIngType _type,string _url,int _countPage = 1, int _currPage = 1, OnJumpBtn _mFunc = null)
    {
        type = _type;
        countPage = _countPage;
        currPage = _currPage;
        mFunc = _mFunc;
        url = _url;
    }
}
