/*
 * Sets the type of a room or region. Start launches a coroutine that downloads the room types. It
 * adds one button per entry to a dropdown that starts hidden and is toggled by roomTypeBut.
 * Clicking an entry copies its label into the dropdown text and into an optional Text passed in
 * through UIRoomPanelData. It also announces the label as an OnRoomName message.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 材质场地设置
/// </summary>
public class UIFloorMatInfoSetting : UIBase
{
    #region 房型设置
    public Button roomTypeBut;
    public GameObject roomTypeObj;
    private Text m_nameText;
    /// <summary>
    /// 区域类型
    /// </summary>
    /// <param name="trans_parent"></param>
    /// <returns></returns>
    private IEnumerator BuildTypeBtn(Transform trans_parent)
    {
        WWW ww = new WWW(IUrl._instance.roomType);
        yield return ww;
        // count stays 0 when the request fails, so the grid is sized for zero entries.
        int count = 0;
        if (ww.isDone && ww.error == null)
        {
            JsonData json = JsonMapper.ToObject(ww.text);
            // The response is disposed after it is parsed, because only json is used from here on.
            ww.Dispose();
            string code = json["code"].ToString();
            if (code != "200")
            {
                // A non-200 code leaves early, which also skips GridToSizeData.
                yield break;
            }
            JsonData data_array = json["data"];
            count = data_array.Count;
            for (int i = 0; i < count; i++)
            {
                GameObject btn = Singleton<UIManager>.Instance.AddPrefabs(trans_parent.transform, "floor_type_btn", Vector3.one);
                string name = data_array[i]["name"].ToString();
                string id = data_array[i]["id"].ToString();
                btn.transform.Find("Text").GetComponent<Text>().text = name;
                // The button is named as name_id, for example a room type named Kitchen with id 5
                // becomes "Kitchen_5".
                btn.name = name + "_" + id;
                btn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // The label is read when the button is clicked, not when it is built.
                    string m_text = btn.transform.Find("Text").GetComponent<Text>().text;
                    transform.Find("m_bg/dropDown/setText").GetComponent<Text>().text = m_text;
                    if (m_nameText)
                    {
                        m_nameText.text = m_text;
                    }
                    MessageInterface<MessageDef.OnRoomName>.Dispatch(new MessageDef.OnRoomName() { arg_name = m_text });
                });
            }
        }
        CommonUtils.GridToSizeData(trans_parent, count);
    }
    #endregion
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public override bool Init(object data)
    {
        m_IsNull = true;
        // m_nameText is null unless the data is UIRoomPanelData, and the click handler checks for
        // that.
        m_nameText = data is UIRoomPanelData ? ((UIRoomPanelData)data).m_nameText : null;
        roomTypeObj.SetActive(false);
        return true;
    }
    /// <summary>
    /// 表单打开调用
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
    }
    /// <summary>
    /// 首帧
    /// </summary>
    protected override void Start()
    {
        base.Start();
        roomTypeBut.onClick.AddListener(() =>
        {
            roomTypeObj.SetActive(!roomTypeObj.activeSelf);
        });

        SystemEvt.StartCoroutineAction(BuildTypeBtn(roomTypeObj.transform));
    }
    #region 删除表单
    /// <summary>
    /// 删除表单
    /// </summary>
    public static void OnClose()
    {
        // This method is static and closes the window through the UIRegionalSetting panel name.
        CommInter.OnCloseWindow(EnumList.PanelName.UIRegionalSetting);
    }
    #endregion
}
