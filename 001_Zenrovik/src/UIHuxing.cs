/*
 * Sets up a floor-plan tool panel: Start binds the draw and shape-draw toggles to OnTogg through
 * click listeners that carry each toggle's type and array index, hooks the close and
 * storey-setting buttons, and hands each door/window and structure toggle with its index to
 * FunctionInterFace.CreatDoorWindow and CreateStruct.CreatJieGou.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHuxing : MonoBehaviour
{
    public Toggle[] drawTogg;
    public Toggle[] shapeDrawTogg;
    public Toggle[] structureDrawTogg;
    public Toggle[] doorsAndwindowsTogg;
    public Button closeBtn;
    /// <summary>
    /// 层高设置: opens UIFloorSetting with the storey height and wall thickness in millimetres.
    /// </summary>
    public Button floorSettingBtn;
    void Start()
    {
        Togg(drawTogg, HuXingType.draw);
        Togg(shapeDrawTogg, HuXingType.shapeDraw);
        closeBtn.onClick.AddListener(OnClose);
        floorSettingBtn.onClick.AddListener(OnFloorSetting);

        for (int i = 0; i < doorsAndwindowsTogg.Length; i++)
        {
           FunctionInterFace.CreatDoorWindow( doorsAndwindowsTogg[i].gameObject, i);
        }
        for (int i = 0; i < structureDrawTogg.Length; i++)
        {
            CreateStruct.CreatJieGou(structureDrawTogg[i].gameObject, i);
        }
    }
    private void OnClose()
    {
        gameObject.SetActive(false);
    }
    private void OnFloorSetting()
    {
        // The DHConfig values are scaled by 1000 and rounded, so a WallHeight of 2.8 is sent as
        // 2800.
        CommInter.OnOpenWindow(EnumList.PanelName.UIFloorSetting, new UIFloorSettingData(Mathf.RoundToInt(DHConfig.WallHeight * 1000), Mathf.RoundToInt(DHConfig.wallWidth * 1000)));
    }
    private void Togg(Toggle[] toggs,HuXingType type)
    {
        for (int i = 0; i < toggs.Length; i++)
        {
            // The toggle and the index are copied into locals so each closure keeps its own;
            // capturing i directly would give every handler the value i has after the loop.
            Toggle togg = toggs[i];
            int index = i;
            // Assigning onClick replaces any handler already set on that object rather than adding
            // another.
            UIEventTriggerListener.Get(toggs[i].gameObject).onClick = delegate (GameObject a)
            {
                
                    OnTogg(togg, type, index);
            };
        }
    }
    private void OnTogg(Toggle togg, HuXingType type,int index)
    {
        // A click that leaves the toggle off does nothing.
        if (togg.isOn)
        {
            if (type == HuXingType.structureDraw)
            {
                CommonUtils.SetErrorLog("结构绘制+" + index);
            }else
           if (type == HuXingType.doorsAndwindowsDraw)
            {
                CommonUtils.SetErrorLog("门窗绘制+" + index);
            }
        }
    }
}
