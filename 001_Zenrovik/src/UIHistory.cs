/*
 * Lists saved history entries as toggles and, on confirm, restores the house from the chosen entry
 * through RegainHouseMgr, then closes.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

public class UIHistory : UIBase
{
    public ToggleGroup toggleGroup;
    int currNum;
    public Button retBut, surBut;
    UIHistoryData uIHistoryData;

    public override bool Init(object data)
    {
        uIHistoryData = data as UIHistoryData;
        return true;
    }
    protected override void Start()
    {
        base.Start();
        //初始化操作按钮面板
        if (uIHistoryData != null)
        {
            // Each toggle stores its list index in ToggleHistory.currNumber and is labelled with
            // the entry's "atime". Turning a toggle on copies that index to currNum.
            for(int i = 0; i < uIHistoryData.jsonDatas.Count; i++)
            {
                JsonData data = uIHistoryData.jsonDatas[i];
                GameObject go = Singleton<UIManager>.Instance.AddPrefabs(toggleGroup.transform, "toggleHistory", Vector3.one);
                Toggle toggle = go.GetComponent<Toggle>();
                toggle.group = toggleGroup;
                toggle.isOn = false;
                go.GetComponent<ToggleHistory>().currNumber = i;
                toggle.transform.Find("Label").GetComponent<Text>().text = data["atime"].ToString();
                toggle.onValueChanged.AddListener((bool ison) => {
                    if (toggle.isOn)
                    {
                        currNum = toggle.gameObject.GetComponent<ToggleHistory>().currNumber;
                    }
                });
                if (i == uIHistoryData.jsonDatas.Count - 1)
                {
                    // The last entry is turned on after its listener is attached, so currNum
                    // starts at the last index; with no entries it stays 0.
                    toggle.isOn = true;
                }
            }
        }
        retBut.onClick.AddListener(()=> 
        {
            Close();
        });
        surBut.onClick.AddListener(()=> 
        {
            // Passes the order id and the selected index currNum.
            RegainHouseMgr.RegainHouseData(uIHistoryData.orderId, true, currNum);
            Close();
        });
    }
    
}
public class UIHistoryData : UIData
{
    public string orderId;
    public List<JsonData> jsonDatas = new List<JsonData>();
}
