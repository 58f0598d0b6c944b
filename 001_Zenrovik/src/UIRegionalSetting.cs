/*
 * Floor-region editing panel. Init copies tile layout values (offsets, angle, gap width,
 * alignment, textures) from a UIRegionalSettingData, and Start builds sliders, input fields, an
 * alignment drop-down and one thumbnail per tile texture from them. Edits are not applied here:
 * they are dispatched as OnEditorFloorTile, OnEditorWidthTile, OnRoomName and OnReMaterial
 * messages carrying arg_obj. Handlers subscribed in Start and removed in OnDestroy receive
 * OnEditorFloorTile, OnEditorWidthTile and OnFloorMaterial and write the values back into the
 * controls. The static EnumList.m_IsAlignment is shared state: OnDir writes it and every
 * floor-tile dispatch reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Networking;

public class UIRegionalSetting : UIBase
{

    public GameObject m_topBg;
    public RectTransform m_bg;
    public GameObject SideFloorScrollPnl;
    public GameObject FloorScrollPanel;
    public GameObject m_MergePnl;
    public Button m_closeBtn;
    public Slider widthSlider;
    public InputField widthInput;
    /// <summary>
    /// 设置2个Slider
    /// </summary>
    public GameObject[] mObj;
    /// <summary>
    /// Built in Start from mObj. Index 0 is the x offset, 1 the y offset and 2 the angle, and
    /// SetAttributeData and SetAttributeInput assume all three exist.
    /// </summary>
    private InputField[] mInput;
    private Slider[] mSlider;
    public GameObject m_dropDownList;
    public Text m_dropDownText;
    public GameObject m_dropDownPanel;
    /// <summary>
    /// Nine alignment toggles found under gridLayoutContent. ToggleOn treats them as a 3x3 grid in
    /// row-major order, with index 0 at top-left and index 8 at bottom-right.
    /// </summary>
    private Toggle[] m_togg;
    /// <summary>
    /// Parallel to m_texture by index. An entry stays null when its texture is null.
    /// </summary>
    private RawImage[] m_rawImg;
    public Transform m_gridGroup;
    public GameObject m_items;
    /// <summary>
    /// One thumbnail per entry of m_texture, in the same order. OnFloorMaterial finds the label to
    /// update by m_index.
    /// </summary>
    public List<GameObject> smallitems = new List<GameObject>();
    //new-data
    public RawImage textureSp;
    /// <summary>
    /// Kept so OnFloorMaterial can reread m_info.MainTex after a material change.
    /// </summary>
    private UIRegionalSettingData mMyData;
    private float m_width;
    private float m_hight;
    private float m_x;
    private float m_y;
    private float m_angle;
    private Texture m_mainTexture;
    /// <summary>
    /// The small tile textures. This is the same list object as the data's m_texture, so
    /// OnFloorMaterial's replacements are visible through it.
    /// </summary>
    private List<Texture> m_texture;
    public GameObject arg_obj;
    private EnumList.AlignmentType m_alignment;
    /// <summary>
    /// Gates the x/y/angle slider listeners, which dispatch OnEditorFloorTile only while this is
    /// true.
    /// </summary>
    bool is_Drag = true;
    /// <summary>
    /// Upper bound of the gap-width slider; the width input is also limited to 2 characters.
    /// </summary>
    private int borderMax = 10;
    private bool m_IsShowGap = false;
    public Button roomTypeBut;
    public GameObject roomTypeObj;

    public InputField inputField;

    /// <summary>
    /// 获取墙编辑类型
    /// </summary>
    /// <param name="trans_parent"></param>
    /// <returns></returns>
    IEnumerator BuildTypeBtn(Transform trans_parent)
    {
        // Fetches the room-type list, then adds one "floor_type_btn" under trans_parent for each
        // entry. Each button is named "class_name_class_id" and labelled with class_name.
        UnityWebRequest request = UnityWebRequest.Get(IUrl._instance.roomType);
        CommonUtils.SendHead(request);
        yield return request.SendWebRequest();
        // The panel may be destroyed while the request is in flight; Unity's null comparison
        // reports a destroyed object as null, so the coroutine stops here.
        if (trans_parent == null)
        {
            yield break;
        }
        int count = 0;
        if (request.isDone && request.error == null)
        {
            var json = LitJson.JsonMapper.ToObject(request.downloadHandler.text);
            request.Dispose();
            string code = json["code"].ToString();
            // Any response code other than "200" stops without creating buttons or resizing the
            // grid.
            if (code != "200")
            {
                yield break;
            }
            var data = json["data"];
            count = data.Count;
            for (int i = 0; i < count; ++i)
            {
                GameObject btn = Singleton<UIManager>.Instance.AddPrefabs(trans_parent.transform, "floor_type_btn", Vector3.one);
                string str = data[i]["class_name"].ToString();
                string tt = data[i]["class_id"].ToString();
                btn.transform.Find("Text").GetComponent<Text>().text = str;
                btn.name = str + "_" + tt;
                // A click copies the label into the room-name field, broadcasts it as OnRoomName,
                // and closes the picker.
                btn.GetComponent<Button>().onClick.AddListener(() => {
                    string roomTypeName = btn.transform.Find("Text").GetComponent<Text>().text;
                    inputField.text = roomTypeName;
                    MessageInterface<MessageDef.OnRoomName>.Dispatch(new MessageDef.OnRoomName() { arg_name = roomTypeName });
                    roomTypeObj.SetActive(false);
                });
            }

        }
        // This runs with a count of 0 when the request failed, which sizes the grid for no
        // buttons.
        CommonUtils.GridToSizeData(trans_parent, count);
    }

    /// <summary>
    /// Must run before Start, because Start fills the controls from the fields set here.
    /// </summary>
    public override bool Init(object data)
    {
        m_IsNull = true;
        mMyData = data as UIRegionalSettingData;
        m_width = mMyData.m_width;
        m_hight = mMyData.m_hight;
        m_x = mMyData.m_x;
        m_y = mMyData.m_y;
        m_angle = mMyData.m_angle;
        m_mainTexture = mMyData.m_Maintexture;
        m_texture = mMyData.m_texture;
        m_alignment = mMyData.m_alignment;
        arg_obj = mMyData.m_obj;
        m_IsShowGap = mMyData.m_IsShowGap;
        // Gap controls are shown only when the data's program map type enables them; see
        // UIRegionalSettingData.
        m_topBg.SetActive(m_IsShowGap);
        if (arg_obj.CompareTag("FLOOR"))
        {
            // The part of a floor's name before the first "_" is split around "Room" into two
            // integers. For example, "3Room5_a" gives "3Room5", then "3" and "5", then Point(3,5).
            // That point is the key for the saved room name.
            string[] rn = Regex.Split(Regex.Split(arg_obj.name, "_", RegexOptions.IgnoreCase)[0], "Room", RegexOptions.IgnoreCase);
            AnalyticGeometry2D.Point point = new AnalyticGeometry2D.Point(int.Parse(rn[0]), int.Parse(rn[1]));
            if (CreateHouse.roomsInfos.ContainsKey(point))
            {
                inputField.text = CreateHouse.roomsInfos[point].roomName;
            }
        }
        return true;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        SideFloorScrollPnl.SetActive(false);
        FloorScrollPanel.SetActive(false);


    }
    /// <summary>
    /// 点击修改素材
    /// </summary>
    /// <param name="_index"></param>
    private void ClickChangeTexture(int _index)
    {
        // Remembers which thumbnail is being replaced; OnFloorMaterial reads this later, when the
        // material picker replies.
        m_index = _index;
        UIStyleTypeData data = new UIStyleTypeData(0, PartType.none, AttrType.floorTileMaterial, null, null, null, null);
        CommInter.OnOpenWindow(EnumList.PanelName.UIStyleMaterial, data, true, null, UIManager.UITrasType.DefUI);
    }

    /// <summary>
    /// Shared between ClickChangeTexture, which writes it, and OnFloorMaterial, which reads it.
    /// </summary>
    private int m_index;
    protected override void Start()
    {
        base.Start();
        m_closeBtn.onClick.AddListener(OnClose);
        widthSlider.maxValue = borderMax;
        widthSlider.minValue = 0;
        widthInput.characterLimit = 2;
        widthInput.text = m_width.ToString();
        widthSlider.value = m_width;
        widthInput.onEndEdit.AddListener(OnWidthInput);
        widthSlider.onValueChanged.AddListener(OnWidthSlider);
        int count = mObj.Length;
        mSlider = new Slider[count];
        mInput = new InputField[count];

        for (int i = 0; i < count; i++)
        {
            mSlider[i] = mObj[i].transform.Find("Slider").GetComponent<Slider>();
            mInput[i] = mObj[i].transform.Find("InputField").GetComponent<InputField>();
            // The three mObj entries get fixed ranges: 0–1000 for x and y, and 0–360 for the
            // angle. Any further entries keep the slider's default range.
            if (i == 0)
            {
                mSlider[i].maxValue = 1000;
                mSlider[i].minValue = 0;
                mSlider[i].value = m_x;
                mInput[i].text = m_x.ToString();
            }
            else if (i == 1)
            {
                mSlider[i].maxValue = 1000;
                mSlider[i].minValue = 0;
                mSlider[i].value = m_y;
                mInput[i].text = m_y.ToString();
            }
            else if (i == 2)
            {
                mSlider[i].maxValue = 360;
                mSlider[i].minValue = 0;
                mSlider[i].value = m_angle;
                mInput[i].text = m_angle.ToString();
            }
            mInput[i].characterLimit = 5;
            // Only the slider values are sent, never the parsed text, so dragging does not depend
            // on the input fields being valid.
            mSlider[i].onValueChanged.AddListener((arg0) =>
            {
                if (is_Drag)
                {
                    SetAttributeSlider(i);
                }

            });
            // Ending an edit in any of the three fields re-validates and resends all of them.
            mInput[i].onEndEdit.AddListener((string str) =>
            {
                SetAttributeInput(i);
            });
        }
        // OnDir also stores the initial alignment in EnumList.m_IsAlignment, so slider dispatches
        // made before any toggle is clicked carry it.
        m_dropDownText.text = OnDir(m_alignment);
        //下拉列表
        UIEventTriggerListener.Get(m_dropDownList).onExit = OnDropExit;
        UIEventTriggerListener.Get(m_dropDownList).onEnter = OnDropEnter;
        m_togg = m_dropDownPanel.transform.Find("gridLayoutContent").GetComponentsInChildren<Toggle>(true);
        for (int i = 0; i < m_togg.Length; i++)
        {
            Toggle tog = m_togg[i];
            // Each toggle passes its own name, whose last digit selects the alignment.
            tog.onValueChanged.AddListener((bool val) =>
            {
                ToggleValChanged(val, tog.name);
            });
        }

        //大的地砖    
        if (m_mainTexture)
            textureSp.texture = m_mainTexture;

        //小的地砖
        if (m_texture != null)
        {
            // Thumbnails are cloned from the m_items template into m_gridGroup and activated,
            // since the template itself may be inactive.
            m_rawImg = new RawImage[m_texture.Count];
            int c = m_texture.Count;
            smallitems.Clear();
            for (int i = 0; i < m_texture.Count; i++)
            {
                GameObject item = GameObject.Instantiate(m_items, m_gridGroup);
                smallitems.Add(item);
                item.SetActive(true);
                if (m_texture[i])
                {
                    // This is a per-iteration copy, so each button's delegate passes its own
                    // thumbnail index rather than the loop's final value.
                    int m_index = i;
                    RawImage img = item.transform.GetComponent<RawImage>();
                    img.texture = m_texture[i];
                    m_rawImg[i] = img;
                    // The label shows the original tile size from m_width and m_hight, e.g.
                    // "原砖尺寸0.6m*0.6m".
                    item.transform.Find("Text").GetComponent<Text>().text = "地砖" + "\n" + "<size=14><color=#909090FF>原砖尺寸" + m_width + "m*" + m_hight + "m </color></size>";
                    item.transform.Find("Btn").GetComponent<Button>().onClick.AddListener(delegate ()
                    {
                        ClickChangeTexture(m_index);
                    });

                }
            }
        }
        // These three handlers stay attached until OnDestroy removes them.
        MessageInterface<MessageDef.OnEditorFloorTile>.msgHandler += OnEditorFloorTile;
        MessageInterface<MessageDef.OnEditorWidthTile>.msgHandler += OnEditorWidthTile;
        MessageInterface<MessageDef.OnFloorMaterial>.msgHandler += OnFloorMaterial;
        roomTypeObj.SetActive(false);
        // The picker starts hidden while its buttons load; roomTypeBut toggles its visibility.
        SystemEvt.StartCoroutineAction(BuildTypeBtn(roomTypeObj.transform));
        roomTypeBut.onClick.AddListener(()=> {
            roomTypeObj.SetActive(!roomTypeObj.activeSelf);
        });
        // A typed room name is broadcast the same way as a picked one.
        inputField.onEndEdit.AddListener(OnHorData);
    }

    private void OnHorData(string arg0)
    {
        MessageInterface<MessageDef.OnRoomName>.Dispatch(new MessageDef.OnRoomName() { arg_name = arg0 });
    }

    private void OnFloorMaterial(MessageDef.OnFloorMaterial arg)
    {
        // Replaces the thumbnail at m_index, renames the texture to the new texId, and broadcasts
        // the updated list.
        Texture2D tex2d = arg.arg_RawImg.texture as Texture2D;
        m_rawImg[m_index].texture = tex2d;
        m_texture[m_index] = tex2d;
        m_texture[m_index].name = arg.texId;
        // The change command reads the renderer's current mainTexture before OnReMaterial is
        // dispatched.
        CollectCommandManager.ForwardCommand(new MatChangeComm(arg_obj.GetComponent<MeshRenderer>().material.mainTexture, arg_obj, arg_obj.name, arg.texId));
        MessageInterface<MessageDef.OnReMaterial>.Dispatch(new MessageDef.OnReMaterial() { arg_obj = arg_obj, arg_texture = m_texture, texId = arg.texId });
        // The large preview is reread from the shared MatInfoEx after the dispatch, so it shows
        // whatever the handlers left in MainTex.
        textureSp.texture = mMyData.m_info.MainTex;
        if (smallitems[m_index])
        {
            smallitems[m_index].transform.Find("Text").GetComponent<Text>().text = arg.name + "\n" + "<size=14><color=#909090FF>原砖尺寸" + m_width + "m*" + m_hight + "m </color></size>";

        }

    }
    /// 三个地砖编辑属性执行
    private void OnEditorFloorTile(MessageDef.OnEditorFloorTile arg)
    {
        SetAttributeData(arg);
    }
    void OnEditorWidthTile(MessageDef.OnEditorWidthTile m_widthData)
    {
        SetWidthData(m_widthData);
    }
    void SetWidthData(MessageDef.OnEditorWidthTile m_horData)
    {
        // Only the controls are updated here; nothing is redispatched from this method.
        m_width = m_horData.arg_width;
        widthSlider.value = m_width;
        widthInput.text = m_width.ToString();
    }
    void SetAttributeData(MessageDef.OnEditorFloorTile m_horData)
    {
        // The alignment shown (and kept in EnumList.m_IsAlignment) is the one sent, so the
        // sliders below echo an undone step with its own alignment.
        m_dropDownText.text = OnDir(m_horData.arg_alignMent);
        m_x = m_horData.arg_x;
        m_y = m_horData.arg_y;
        m_angle = m_horData.arg_angle;
        // Setting a slider's value raises its onValueChanged listener when the value actually
        // changes.
        mSlider[0].value = m_x;
        mSlider[1].value = m_y;
        mSlider[2].value = m_angle;
        mInput[0].text = m_x.ToString();
        mInput[1].text = m_y.ToString();
        mInput[2].text = m_angle.ToString();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The message handlers are static, so they would otherwise keep calling this panel after
        // it is destroyed.
        MessageInterface<MessageDef.OnEditorFloorTile>.msgHandler -= OnEditorFloorTile;
        MessageInterface<MessageDef.OnEditorWidthTile>.msgHandler -= OnEditorWidthTile;
        MessageInterface<MessageDef.OnFloorMaterial>.msgHandler -= OnFloorMaterial;
    }
    /// <summary>
    /// 下拉事件
    /// </summary>
    /// <param name="go"></param>
    private void OnDropEnter(GameObject go)
    {
        m_dropDownPanel.SetActive(true);
    }

    private void OnDropExit(GameObject go)
    {
        m_dropDownPanel.SetActive(false);
    }

    private void ToggleValChanged(bool val, string name)
    {
        // A toggle switching off is ignored; only the toggle that switches on changes the
        // alignment.
        if (val == true)
        {
            GetAlignDirByName(name, m_dropDownText);
            // Must follow GetAlignDirByName, which sets EnumList.m_IsAlignment through OnDir, so
            // the dispatch carries the new alignment.
            FloorAlignChangedEvtHdl();
        }
    }
    private void FloorAlignChangedEvtHdl()
    {
        SetAttributeSlider(0);
    }
    /// <summary>
    /// 取得对齐方式
    /// </summary>
    /// <param name="name">enum 0~8</param>
    /// <param name="m_text"></param>
    /// <returns></returns>
    private EnumList.AlignmentType GetAlignDirByName(string name, Text m_text)
    {
        int dir = 1;
        // The last character of the toggle's name is read as the alignment value, one digit from 1
        // to 9 (EnumList.AlignmentType).
        int txtid = int.Parse(name.Substring(name.Length - 1));
        EnumList.AlignmentType dd = (EnumList.AlignmentType)txtid;
        m_text.text = OnDir(dd);
        // The caller ignores this return value and relies only on the label and global set by
        // OnDir.
        return (EnumList.AlignmentType)dir;
    }


    /// <summary>
    /// 下拉信息
    /// </summary>
    private void ToggleOn(Text text)
    {

        // Selects the toggle that matches the label text. Any text not listed, including an empty
        // one, selects toggle 8.
        if (text.text == "左上对齐")
        {
            m_togg[0].isOn = true;
        }
        else if (text.text == "左对齐")
        {
            m_togg[3].isOn = true;
        }
        else if (text.text == "左下对齐")
        {
            m_togg[6].isOn = true;
        }
        else if (text.text == "上对齐")
        {
            m_togg[1].isOn = true;
        }
        else if (text.text == "居中对齐")
        {
            m_togg[4].isOn = true;
        }
        else if (text.text == "下对齐")
        {
            m_togg[7].isOn = true;

        }
        else if (text.text == "右上对齐")
        {
            m_togg[2].isOn = true;

        }
        else if (text.text == "右对齐")
        {
            m_togg[5].isOn = true;
        }
        else
        {
            m_togg[8].isOn = true;
        }
    }
    /// <summary>
    /// 值转文本
    /// </summary>
    /// <param name="m_dir"></param>
    /// <returns></returns>
    private string OnDir(EnumList.AlignmentType m_dir)
    {
        // A value outside the nine listed types gives an empty label.
        string txt = "";
        if (m_dir == EnumList.AlignmentType.LeftUp)
        {
            txt = "左上对齐";
        }
        else if (m_dir == EnumList.AlignmentType.LeftCenter)
        {
            txt = "左对齐";
        }
        else if (m_dir == EnumList.AlignmentType.LeftBottom)
        {
            txt = "左下对齐";
        }
        else if (m_dir == EnumList.AlignmentType.CenterUp)
        {
            txt = "上对齐";
        }
        else if (m_dir == EnumList.AlignmentType.CenterCenter)
        {
            txt = "居中对齐";
        }
        else if (m_dir == EnumList.AlignmentType.CenterBottom)
        {
            txt = "下对齐";
        }
        else if (m_dir == EnumList.AlignmentType.RightUp)
        {
            txt = "右上对齐";
        }
        else if (m_dir == EnumList.AlignmentType.RightCenter)
        {
            txt = "右对齐";
        }
        else if (m_dir == EnumList.AlignmentType.RightBottom)
        {
            txt = "右下对齐";
        }
        // Every call updates the shared alignment, even when the call only refreshes a label.
        EnumList.m_IsAlignment = m_dir;
        return txt;
    }

    private void OnWidthSlider(float arg0)
    {

        // The float value is truncated toward zero, so 3.7 is sent as 3.
        MessageInterface<MessageDef.OnEditorWidthTile>.Dispatch(new MessageDef.OnEditorWidthTile()
        {
            arg_width = (int)widthSlider.value,
            arg_obj = arg_obj
        });
    }

    private void OnWidthInput(string arg0)
    {
        // After clamping, the text is always an integer, so the int.Parse below cannot fail.
        OnInputText(widthInput, widthSlider);
        MessageInterface<MessageDef.OnEditorWidthTile>.Dispatch(new MessageDef.OnEditorWidthTile()
        {
            arg_width = int.Parse(widthInput.text),
            arg_obj = arg_obj
        });
    }

    private void SetAttributeInput(int m_index)
    {
        // All three fields are sanitized, not only the edited one, because all three are parsed
        // below.
        OnInputText(mInput[0], mSlider[0]);
        OnInputText(mInput[1], mSlider[1]);
        OnInputText(mInput[2], mSlider[2]);
        // arg_ison is false for typed values and true for slider values.
        MessageInterface<MessageDef.OnEditorFloorTile>.Dispatch(new MessageDef.OnEditorFloorTile()
        {
            arg_ison = false,
            arg_x = int.Parse(mInput[0].text),
            arg_y = int.Parse(mInput[1].text),
            arg_angle = int.Parse(mInput[2].text),
            arg_obj = arg_obj,
            arg_alignMent = EnumList.m_IsAlignment
        });
    }
    private void SetAttributeSlider(int m_index)
    {
        MessageInterface<MessageDef.OnEditorFloorTile>.Dispatch(new MessageDef.OnEditorFloorTile()
        {
            arg_ison = true,
            arg_x = (int)mSlider[0].value,
            arg_y = (int)mSlider[1].value,
            arg_angle = (int)mSlider[2].value,
            arg_obj = arg_obj,
            arg_alignMent = EnumList.m_IsAlignment
        });

    }

    private void OnInputText(InputField m_input, Slider m_slider)
    {
        int parsed;
        // Text that is not an integer falls back to the slider's value; for example, "abc" with
        // the slider at 250.6 gives 250.
        float m_val = int.TryParse(m_input.text, out parsed) ? parsed : m_slider.value;
        // Out-of-range numbers are clamped: "1200" for the x field becomes "1000", and "-5" for
        // the angle becomes "0".
        m_val = Mathf.Clamp(m_val, m_slider.minValue, m_slider.maxValue);
        m_input.text = ((int)m_val).ToString();
    }

    /// <summary>
    /// This is static, so it closes the panel by its enum name through CommInter rather than
    /// through an instance.
    /// </summary>
    public static void OnClose()
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UIRegionalSetting, true);
    }

}

public class UIRegionalSettingData : UIData
{
    public float m_width = 0;
    public float m_hight = 0;
    public float m_x = 0;
    public float m_y = 0;
    public float m_angle = 0;
    public Texture m_Maintexture = null;//图片
    public List<Texture> m_texture = null;//图片
    public EnumList.AlignmentType m_alignment;
    public GameObject m_obj = null;
    public MatInfoEx m_info;
    public bool m_IsShowGap = false;
    /// <summary>
    /// Copies the material's UV layout and textures into plain fields for UIRegionalSetting.Init,
    /// keeping info for later rereads.
    /// </summary>
    public UIRegionalSettingData(MatInfoEx info)
    {
        m_alignment = info.matUVInfo.aliType;
        m_width = info.matUVInfo.lineWidth;
        m_hight = info.matUVInfo.height;
        m_x = info.matUVInfo.ofstX;
        m_y = info.matUVInfo.ofstY;
        m_angle = info.matUVInfo.angle;
        m_Maintexture = info.MainTex;
        m_texture = info.texs;
        m_obj = info.obj;
        m_info = info;
        // Gap controls are hidden for Sys and WuFengZhiPu, and shown for ZhuCheng and for any
        // other type.
        switch (info.matUVInfo.programMapType)
        {
            case EnumList.ProgramMapType.Sys:
                m_IsShowGap = false;
                break;
            case EnumList.ProgramMapType.ZhuCheng:
                m_IsShowGap = true;
                break;
            case EnumList.ProgramMapType.WuFengZhiPu:
                m_IsShowGap = false;
                break;
            default:
                m_IsShowGap = true;
                break;
        }
    }
}
