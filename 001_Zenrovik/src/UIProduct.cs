/*
 * Drives a product attribute panel that edits a selected scene object's width, depth, height,
 * rotation angle and height off the ground through five paired sliders and input fields. Init
 * receives the target object and its attribute message, and Start builds the slider and input
 * arrays, wires listeners and loads the limits and values, so Init must run before Start. Edits
 * leave the panel as OnYZAttribute messages, while incoming OnYZAttribute, OnProductAttr and
 * OnYZAttributeDrag messages update the controls and the drag state. A toggle keeps width, height
 * and depth proportional while dragging, and the restore, close and details buttons reset the
 * object, close the panel or show a details window. Slider releases, typed edits and restores can
 * record undo steps.
 */
using System.Collections.Generic;
using TriLibCore;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using System.Collections;

public class UIProduct : UIBase
{

    public Button m_changeBtn;
    public Button closeBtn;
    public Button m_restoreBtn;
    public Button m_XiangqingBtn;
    public Toggle m_togg;
    /// <summary>
    /// One row per attribute, in the order width, depth, height, angle, off-ground; each row needs
    /// child objects named Slider and InputField, and Start fills five-entry arrays from these
    /// rows.
    /// </summary>
    public GameObject[] mObj;
    Slider[] mSlider;
    InputField[] mInput;
    private enum SampleScale { OPEN, CLOSE }
    /// <summary>
    /// CLOSE moves each slider independently; OPEN, set by the toggle, makes width, height and
    /// depth follow the dragged slider in fixed proportion.
    /// </summary>
    private SampleScale sType = SampleScale.CLOSE;
    private enum UIType { slider, inputfield, toggle, button }

    /// <summary>
    /// Height and depth as multiples of width, with x equal to 1 for a nonzero width; read by the
    /// proportional drag.
    /// </summary>
    Vector3 ratioWidthHeightDepht = Vector3.one;

    #region 变量
    /// <summary>
    /// True between a slider press and release, set only through the OnYZAttributeDrag handler;
    /// slider changes while it is false, such as the values loaded at startup, send nothing.
    /// </summary>
    bool is_Drag;
    float width;
    float depth;
    float hight;
    float angle;
    float offground;

    //物品信息
    JsonData jsonData;//3DModel
    JsonData dwjsonData;//dwmodel
    #endregion


    GameObject curObj_;//当前物体

    static Slider jiaodu;//调节角度
    static Slider lidi;//离地

    public bool RestoreToOri
    {
        get { return true; }
    }

    bool m_flag = false;
    bool firstHorData=true;
    /// <summary>
    /// Attribute message the panel was opened with; its limits, values, model type and attach point
    /// are read throughout, and OnRestore overwrites its values with the object's original data.
    /// </summary>
    public MessageDef.OnYZAttribute horData;

    /// <summary>
    /// Current size stored as (width, height, depth), which differs from the slider order of width,
    /// depth, height.
    /// </summary>
    Vector3 m_size;//长宽高
    /// <summary>
    /// Each limit pair holds (min, max), floored to whole numbers in Init.
    /// </summary>
    Vector2 m_widthV2;
    Vector2 m_depthV2;
    Vector2 m_hegihtV2;
    Vector2 m_offGroundV2;
    float m_widthValue;
    float m_depthValue;
    float m_hegihtValue;
    bool m_onLock = false;

    /// <summary>
    /// Index of the slider being dragged, or -1 when none is.
    /// </summary>
    int m_id = -1;//当前拖动滑杆id

    /// <summary>
    /// Lets DragRecord capture the state once per press; DownRecord sets it back to true.
    /// </summary>
    bool canSaveData = true;//拖动的时候存储长宽高
    DWCommandData dWCommandData;
    script.common.CurrentGoodInfo m_info;

    /// <summary>
    /// Example: width 100, height 200, depth 50 gives (1, 2, 0.5). The result is also stored in
    /// ratioWidthHeightDepht.
    /// </summary>
    private Vector3 CalRatioWHD(float w, float h, float d)
    {
        ratioWidthHeightDepht = new Vector3(w / w, h / w, d / w);
        return ratioWidthHeightDepht;
    }

    private Vector3 CalRatioWHD(Vector3 v3)
    {
        return CalRatioWHD(v3.x, v3.y, v3.z);

    }
    /// <summary>
    /// Casts the data to UIProductData and reads horData without a null check, so a non-null
    /// attribute message is required. Limits are floored, e.g. arg_width (99.7, 300.2) becomes (99,
    /// 300), and the size ratio is taken from the starting size.
    /// </summary>
    public override bool Init(object data)
    {
        UIProductData dataobj = data as UIProductData;
        horData = dataobj.horData;
        m_size=new Vector3(horData.width, horData.hight, horData.depth);
        CalRatioWHD(m_size);
        curObj_ = dataobj.curObj_;
        m_onLock = horData.arg_onLock;
        m_widthV2 = new Vector2(Mathf.FloorToInt(horData.arg_width.x), Mathf.FloorToInt(horData.arg_width.y));
        m_hegihtV2 = new Vector2(Mathf.FloorToInt(horData.arg_hight.x), Mathf.FloorToInt(horData.arg_hight.y));
        m_depthV2 = new Vector2(Mathf.FloorToInt(horData.arg_depth.x), Mathf.FloorToInt(horData.arg_depth.y));
        m_offGroundV2 = new Vector2(Mathf.FloorToInt(horData.arg_offground.x), Mathf.FloorToInt(horData.arg_offground.y));
        m_widthValue = m_widthV2.y - m_widthV2.x;
        m_depthValue = m_depthV2.y - m_depthV2.x;
        m_hegihtValue = m_hegihtV2.y - m_hegihtV2.x;
        // Fills the name labels and preview image; the sliders don't exist yet, so their values
        // are loaded later by Start.
        SelectModelInfo(dataobj.curObj_);
        return true;
    }

    /// <summary>
    /// 滑杆是否有锁
    /// </summary>
    void OnSetAttributeInit()
    {
        if (horData == null)
            return;


        // Slider ranges come from horData's limits; the angle slider always spans 0 to 360
        // whatever horData holds.
        mSlider[0].maxValue = m_widthV2.y;
        mSlider[0].minValue = m_widthV2.x;
        mSlider[1].maxValue = m_depthV2.y;
        mSlider[1].minValue = m_depthV2.x;
        mSlider[2].maxValue = m_hegihtV2.y;
        mSlider[2].minValue = m_hegihtV2.x;

        mSlider[4].maxValue = m_offGroundV2.y;
        mSlider[4].minValue = m_offGroundV2.x;
        mSlider[3].maxValue = 360;
        mSlider[3].minValue = 0;
        // A locked attribute message disables all five sliders and inputs.
        for (int i = 0; i < 5; i++)
        {
            mSlider[i].interactable = !m_onLock;
            mInput[i].interactable = !m_onLock;
        }

        // Values are set after the ranges so the sliders keep them inside the new limits rather
        // than the previous ones.
        SetAttributeData(horData);

    }
    /// <summary>
    /// Copies the five values into the fields, sliders and input texts; the slider clamps a value
    /// outside its range, while the input text shows the unclamped number.
    /// </summary>
    private void SetAttributeData(MessageDef.OnYZAttribute m_horData)
    {
        width = m_horData.width;
        depth = m_horData.depth;
        hight = m_horData.hight;
        angle = m_horData.angle;
        offground = m_horData.offground;

        this.mSlider[0].value = width;
        this.mSlider[1].value = depth;
        this.mSlider[2].value = hight;
        this.mSlider[3].value = angle;
        this.mSlider[4].value = offground;

        this.mInput[0].text = width.ToString();
        this.mInput[1].text = depth.ToString();
        this.mInput[2].text = hight.ToString();
        this.mInput[3].text = angle.ToString();
        this.mInput[4].text = offground.ToString();
    }
    /// <summary>
    /// Handles every OnYZAttribute message, including those this panel dispatches itself, so the
    /// controls and m_size follow the latest attributes.
    /// </summary>
    void OnYZAttribute(MessageDef.OnYZAttribute arg)
    {
        SetAttributeData(arg);
        m_size = new Vector3(arg.width, arg.hight, arg.depth);
    }
    protected override void Start()
    {
        base.Start();
        m_flag = true;
        // These handlers are removed again in OnDestroy.
        MessageInterface<MessageDef.OnYZAttribute>.msgHandler += OnYZAttribute;
        MessageInterface<MessageDef.OnProductAttr>.msgHandler += OnProductAttrArg;
        MessageInterface<MessageDef.OnYZAttributeDrag>.msgHandler += OnYZAttributeDragArg;

        closeBtn.onClick.AddListener(OnClose);
        m_changeBtn.onClick.AddListener(OnChange);
        m_restoreBtn.onClick.AddListener(OnRestore);

        UIEventTriggerListener.Get(m_XiangqingBtn.gameObject).onEnter = OnXiangQingEnter;
        UIEventTriggerListener.Get(m_XiangqingBtn.gameObject).onExit = OnXiangQingExit;
        // The proportional mode starts off regardless of the toggle's state in the scene; later
        // toggle changes call ToggleManager.
        ToggleManager(m_togg, false);
        m_togg.onValueChanged.AddListener(delegate (bool ison) 
        {
            ToggleManager(m_togg, ison); 
        });

        mSlider = new Slider[5];
        mInput = new InputField[5];
        int m_Length = mObj.Length;
        for (int i = 0; i < m_Length; i++)
        {
            // Copy of the loop index for the closures; the for variable is shared across
            // iterations, so capturing i would give every listener the final count.
            int j = i;
            mSlider[i] = mObj[i].transform.Find("Slider").GetComponent<Slider>();
            mSlider[i].onValueChanged.AddListener(delegate (float arg0)
            {
                if (is_Drag)
                {
                    
                    // The dragged slider's value sets its own dimension and the other two follow
                    // the stored ratios. Example with ratio (1, 2, 0.5): depth slider at 60 gives
                    // width 60 / 0.5 = 120 and height 2 × 60 / 0.5 = 240, floored to whole
                    // numbers; the width branch does not floor.
                    if (sType == SampleScale.OPEN)
                    {
                        float curW = m_size.x;
                        float curD = m_size.z;
                        float curH= m_size.y;
                        if (m_id == 0)
                        {

                            curW = arg0;
                            curH = this.ratioWidthHeightDepht.y * arg0;
                            curD = this.ratioWidthHeightDepht.z * arg0;
                           
                        }
                        else if (1 == m_id)
                        {
                            curD = Mathf.FloorToInt(arg0);
                            curW = Mathf.FloorToInt(arg0 / this.ratioWidthHeightDepht.z);
                            curH = Mathf.FloorToInt(this.ratioWidthHeightDepht.y * arg0 /this.ratioWidthHeightDepht.z);
                        }
                        else if (2 == m_id)
                        {
                            curH = Mathf.FloorToInt(arg0);
                            curW = Mathf.FloorToInt(arg0 / this.ratioWidthHeightDepht.y);
                            curD = Mathf.FloorToInt(this.ratioWidthHeightDepht.z * arg0 / this.ratioWidthHeightDepht.y);
                        }

                        // Only the listener of the slider being dragged applies the result;
                        // listeners of the sliders it sets below reach this check with a different
                        // index and skip. Angle or off-ground drags keep the stored size.
                        if (j == m_id)
                        {
                          
                            // Each derived dimension is clamped into its own limits, so at a limit
                            // the proportions no longer hold: dragging depth to 200 with ratio 0.5
                            // derives width 400, which becomes a width max of 300 while depth
                            // stays 200.
                            if (curW < m_widthV2.x)
                            {
                                 curW = m_widthV2.x;
                            }else if (curW > m_widthV2.y)
                            {
                                  curW = m_widthV2.y;
                            }
                          

                          
                            if (curH < m_hegihtV2.x)
                            {
                                  curH = m_hegihtV2.x;
                            }else if (curH > m_hegihtV2.y)
                            {
                                curH = m_hegihtV2.y;
                            }

                            
                            if (curD < m_depthV2.x)
                            {
                                curD = m_depthV2.x;
                            }else if (curD > m_depthV2.y)
                            {
                                curD = m_depthV2.y;
                            }
                            mSlider[0].value = curW;
                            mSlider[1].value = curD;
                            mSlider[2].value = curH;
                            // Dispatches the new values; m_size is updated only after that call
                            // returns.
                            SetAttributeSlider();
                            m_size = new Vector3(curW, curH, curD);
                        }
              
                    }
                    else
                    {
                        // Without the proportional mode, each change while dragging is sent as is,
                        // and m_size is rebuilt from the sliders in (width, height, depth) order.
                        SetAttributeSlider();		
                        m_size=new Vector3(mSlider[0].value,mSlider[2].value,mSlider[1].value);				
                    }
                }
            });

            mInput[i] = mObj[i].transform.Find("InputField").GetComponent<InputField>();
            // Typed values are sent when editing ends, whether or not a drag is active.
            mInput[i].onEndEdit.AddListener(delegate (string str)
            {
                SetAttributeInput();
            });
            // Press and release broadcast the drag state, which this panel's own OnYZAttributeDrag
            // handler turns into is_Drag and m_id. These handlers are assigned with =, replacing
            // any set before.
            UIEventTriggerListener.Get(mSlider[i].gameObject).onDown = delegate (GameObject go)
            {
                OnEnter(go, j);
            };
            UIEventTriggerListener.Get(mSlider[i].gameObject).onUp = delegate (GameObject go)
            {
                OnExit(go);
            };
        }

        // Runs after the arrays are filled, because it indexes all five sliders and inputs.
        OnSetAttributeInit();
        RecommendGoods.instance.Recommend(transform, 0);
        // DW models also record their own undo state around slider drags.
        if (horData.modelType == EnumList.AttributeModelType.DW)
        {
            StartCoroutine(WaitStart());
        }
    }

    /// <summary>
    /// Waits until the end of the frame, then appends the DW recording handlers to each slider's
    /// listener; they are added with += after the handlers Start assigned, so on release OnExit
    /// runs before UpRecord.
    /// </summary>
    IEnumerator WaitStart()
    {
        yield return new WaitForEndOfFrame();

        for (int x = 0; x < mSlider.Length; x++)
        {
            mSlider[x].gameObject.GetComponent<UIEventTriggerListener>().onDown += DownRecord;
            mSlider[x].gameObject.GetComponent<UIEventTriggerListener>().onDrag += DragRecord;
            mSlider[x].gameObject.GetComponent<UIEventTriggerListener>().onUp += UpRecord;
        }
       
    }
    void DownRecord(GameObject go)//调用按下时设置调整前状态
    {
        canSaveData = true;
    }
    /// <summary>
    /// On the first drag event after a press, stores a command built from the DW object's state,
    /// read from the first child of the object's parent, in DWManager.upState, then blocks further
    /// captures until the next press.
    /// </summary>
    void DragRecord(GameObject go)
    {
        if (canSaveData)
        {
            DWinfo dwInfo = curObj_.transform.parent.GetChild(0).GetComponent<DWinfo>();
            DWCommandData commandData = new DWCommandData(dwInfo, false, EnumList.ViewType.ThreeD);
            Singleton<DWManager>.Instance.upState = new DWCommand(commandData, null);
            this.canSaveData = false;
        }
    }
    /// <summary>
    /// Pairs the state after the drag with the stored upState in one command and passes it to
    /// CollectCommandManager.ForwardCommand.
    /// </summary>
    void UpRecord(GameObject go)//调用滑动结束添加redo
    {
        DWinfo dwInfo = curObj_.transform.parent.GetChild(0).GetComponent<DWinfo>();
        DWCommandData commandData = new DWCommandData(dwInfo, false, EnumList.ViewType.ThreeD);
        CollectCommandManager.ForwardCommand(new DWCommand(commandData, Singleton<DWManager>.Instance.upState));
    }
    /// <summary>
    /// Drag state comes only from this message, whether sent by this panel or elsewhere.
    /// </summary>
    void OnYZAttributeDragArg(MessageDef.OnYZAttributeDrag arg)
    {
        m_id = arg.arg_id;
        is_Drag = arg.arg_ison;
    }

    /// <summary>
    /// The string "jiaodu" targets the angle row; any other string targets the off-ground row.
    /// Setting the slider sends nothing unless a drag is active.
    /// </summary>
    void OnProductAttrArg(MessageDef.OnProductAttr arg)
    {
        float arg_value = arg.arg_value;
        if (arg.arg_str == "jiaodu")
        {
            this.mSlider[3].value = arg_value;
            this.mInput[3].text = arg_value.ToString();
        }
        else
        {
            this.mSlider[4].value = arg_value;
            this.mInput[4].text = arg_value.ToString();
        }
    }
    /// <summary>
    /// Chooses the data source by component: ModelInfo gives the 3D model path and sets jsonData
    /// and m_info, DWModelOnClick gives the DW path and sets dwjsonData, and an object with neither
    /// leaves the labels untouched.
    /// </summary>
    public void SelectModelInfo(GameObject obj)
    {
         
        if (obj.GetComponent<ModelInfo>() == null)//dw
        {
           

            if (obj.GetComponent<DWModelOnClick>() == null)
            {
                return;
            }
            else
            { 
                dwjsonData = obj.GetComponent<DWModelOnClick>().dwinfo.json;//自家模型json
                string name = dwjsonData["name"].ToString();
                this.transform.Find("bg/Bg/Text").GetComponent<Text>().text = name;
                this.transform.Find("bg/m_name").GetComponent<Text>().text = name;
                this.transform.Find("bg/Bg/shangpin").GetComponent<RawImage>().texture = obj.GetComponent<DWModelOnClick>().dwinfo.tex;
            }
        }
        else
        {
            script.common.CurrentGoodInfo info = obj.GetComponent<ModelInfo>().info;
            m_info = info;
            jsonData = info.json;//3DModel
            string name = jsonData["name"].ToString();
            this.transform.Find("bg/Bg/Text").GetComponent<Text>().text = name;
            this.transform.Find("bg/m_name").GetComponent<Text>().text = name;
            this.transform.Find("bg/Bg/shangpin").GetComponent<RawImage>().texture = info.m_texture;
            string Category = jsonData["position"].ToString();
        }

    }

    /// <summary>
    /// Sends the slider values truncated to integers, with the proportional flag and horData's
    /// attach point, then refreshes the operate tool if it is shown.
    /// </summary>
    private void SetAttributeSlider()
    {
        // This local shadows the m_flag field.
        bool m_flag=(sType==SampleScale.OPEN)?true:false;
        MessageInterface<MessageDef.OnYZAttribute>.Dispatch(new MessageDef.OnYZAttribute()
        {
            curObj_ = curObj_,
            width = (int)mSlider[0].value,
            depth = (int)mSlider[1].value,
            hight = (int)mSlider[2].value,
            angle = (int)mSlider[3].value,
            offground = (int)mSlider[4].value,
            editType = EnumList.AttributeEditType.AttributeEditType_Slider,
            attchPoint = horData.attchPoint,//转角用，吸附点信息
            ratio = m_flag                               //比例
        });

        if (OperateTool.Active.activeInHierarchy)
        {
            OperateTool.UpdateTool(curObj_.transform);
        }
    }

    private void SetAttributeInput()
    {
        // Each field is clamped into its slider range and rewritten before parsing below.
        // Empty or non-numeric text is replaced with the slider's current value.
        OnInputText(0);
        OnInputText(1);
        OnInputText(2);
        OnInputText(3);
        OnInputText(4);
        // After OnInputText every field holds an integer string, so int.Parse here does not throw.
        // Unlike slider edits, this message carries no ratio flag or attach point.
        MessageInterface<MessageDef.OnYZAttribute>.Dispatch(new MessageDef.OnYZAttribute()
        {
            curObj_ = curObj_,
            width = int.Parse(mInput[0].text),
            depth = int.Parse(mInput[1].text),
            hight = int.Parse(mInput[2].text),
            angle = int.Parse(mInput[3].text),
            offground = int.Parse(mInput[4].text),
            editType = EnumList.AttributeEditType.AttributeEditType_InputEdit
        });
        if (OperateTool.Active.activeInHierarchy)
        {
            OperateTool.UpdateTool(curObj_.transform);
        }
        if (curObj_ != null && curObj_.GetComponent<TuoDongRecord>())
        {

            curObj_.GetComponent<TuoDongRecord>().AddUndoRedo(EnumList.FunitureRedoUndo.FunitureRedoUndo_MoveOrRotate);
        }
    }

    /// <summary>
    /// Example with range 100 to 300: "350" becomes "300", while "abc" or "12.5" fails int parsing
    /// and is replaced by the slider value, e.g. 150.7 shown as "150".
    /// </summary>
    void OnInputText(int i)
    {
        int parsed;
        float value = int.TryParse(mInput[i].text, out parsed) ? Mathf.Clamp(parsed, mSlider[i].minValue, mSlider[i].maxValue) : mSlider[i].value;
        mInput[i].text = ((int)value).ToString();
    }
    /// <summary>
    /// Unsubscribes the three message handlers added in Start so a destroyed panel gets no more
    /// messages.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        MessageInterface<MessageDef.OnProductAttr>.msgHandler -= OnProductAttrArg;
        MessageInterface<MessageDef.OnYZAttribute>.msgHandler -= OnYZAttribute;
        MessageInterface<MessageDef.OnYZAttributeDrag>.msgHandler -= OnYZAttributeDragArg;
    }
    /// <summary>
    /// Turning the mode on recomputes the ratios from the current size, so the proportions are
    /// those at the moment it is enabled; turning it off keeps the old ratios.
    /// </summary>
    void ToggleManager(Toggle _toggle, bool m_flag)
    {
        if (m_flag)
        {
            CalRatioWHD(m_size);
            sType = SampleScale.OPEN;
        }       
        else
        {
            sType = SampleScale.CLOSE;
        }
           
       
    }
    /// <summary>
    /// Ends the drag for all listeners, then records a move-or-rotate undo step, using the combined
    /// variant when the object's TuoDongRecord is marked as combined.
    /// </summary>
    void OnExit(GameObject go)
    {
        MessageInterface<MessageDef.OnYZAttributeDrag>.Dispatch(new MessageDef.OnYZAttributeDrag()
        {
            arg_ison = false,
            arg_id = -1
        });
        if (curObj_ != null && curObj_.GetComponent<TuoDongRecord>())
        {
            TuoDongRecord tuodongrecord = curObj_.GetComponent<TuoDongRecord>();
            if (tuodongrecord.IsCommbinary)
            {
                tuodongrecord.AddCombiaryUndoRedo(EnumList.FunitureRedoUndo.FunitureRedoUndo_CombinaryMoveOrRotate);
            }
            else
            {
                tuodongrecord.AddUndoRedo(EnumList.FunitureRedoUndo.FunitureRedoUndo_MoveOrRotate);
            }
           
        }
    }
    void OnEnter(GameObject go, int m_index)
    {
        MessageInterface<MessageDef.OnYZAttributeDrag>.Dispatch(new MessageDef.OnYZAttributeDrag()
        {
            arg_ison = true,
            arg_id = m_index
        });
    }

    /// <summary>
    /// Asks the recommendation list for a change using index -1; Start used index 0.
    /// </summary>
    void OnChange()
    {
         RecommendGoods.instance.Recommend(transform, -1);
    }

    /// <summary>
    /// RestoreToOri always returns true, so the original data is loaded into horData first.
    /// </summary>
    void OnRestore()
    {
        if (RestoreToOri)
        {
            OriHorData();
        }

        switch (horData.modelType)
        {
            case EnumList.AttributeModelType.Model:
                curObj_.transform.localScale = Vector3.one;
                Vector3 v3= curObj_.transform.eulerAngles;
                curObj_.transform.eulerAngles = new Vector3(v3.x, horData.angle, v3.z);
                // Off-ground is divided by 1000 before being added to the stored y, e.g. 500
                // raises the object by 0.5 units.
                curObj_.transform.position = new Vector3(horData.position.x, horData.position.y + horData.offground / 1000f, horData.position.z);           
                break;
            case EnumList.AttributeModelType.DW:
                // DW objects move through their parent and take back the stored attach point;
                // their scale is set only after the dispatch below.
                curObj_.transform.parent.position = new Vector3(horData.position.x, horData.position.y + horData.offground / 1000f, horData.position.z);
                curObj_.transform.parent.GetChild(0).GetComponent<DWinfo>().attachPoint = horData.attchPoint;
                break;

        }

        // A chained assignment stores horData's value in m_size, not the slider's possibly clamped
        // value.
        m_size.x=this.mSlider[0].value = horData.width;
        m_size.z=this.mSlider[1].value = horData.depth;
        m_size.y = this.mSlider[2].value = horData.hight;
        this.mSlider[3].value = horData.angle;
        this.mSlider[4].value = horData.offground;
        if (OperateTool.Active.activeInHierarchy)
        {
            OperateTool.UpdateTool(curObj_.transform);
        }
        this.mInput[0].text = horData.width.ToString();
        this.mInput[1].text = horData.depth.ToString();
        this.mInput[2].text = horData.hight.ToString();
        this.mInput[3].text = horData.angle.ToString();
        this.mInput[4].text = horData.offground.ToString();

        SetAttributeSlider();//还原数据刷新UI
        if (horData.modelType == EnumList.AttributeModelType.DW)
        {
            curObj_.transform.localScale = horData.scale;
        }
        if (curObj_ != null && curObj_.GetComponent<TuoDongRecord>())
        {
            curObj_.GetComponent<TuoDongRecord>().AddUndoRedo(EnumList.FunitureRedoUndo.FunitureRedoUndo_MoveOrRotate);
        }

    }

    /// <summary>
    /// Copies width, depth, height, degree, distance and scale from the object's ModeOriInfo into
    /// horData, so later restores and messages read the original values.
    /// </summary>
    void OriHorData()
    {
        ModelOriData data = curObj_.transform.GetComponent<ModeOriInfo>().modelOriData;

        horData.width = data.width;
        horData.depth = data.depth;
        horData.hight = data.hight;
        horData.angle = data.degree;
        horData.offground = data.distence;
        horData.scale = data.scale;
      
    }

    /// <summary>
    /// Clears the selection and the target reference before the window is closed.
    /// </summary>
    void OnClose()
    {
        SelecteUtil.UnSelecteAll();
        curObj_ = null;
        CommInter.OnCloseWindow(EnumList.PanelName.UIProduct, true);
    }

    void OnCloseObj()
    {
        // Closes the details window only if the flag is still set when the fade started in
        // OnXiangQingExit finishes.
        if (Message_Deal.IsCloseDetails)
        {
            CommInter.OnCloseWindow(EnumList.PanelName.UIProperty, true);
        }
    }
    /// <summary>
    /// Sets the close flag and opens the details window with the id, name and seller_id from
    /// jsonData and the texture from m_info.
    /// </summary>
    void OnXiangQingEnter(GameObject go)
    {
        Message_Deal.IsCloseDetails = true;
        CommInter.OnOpenWindow(EnumList.PanelName.UIProperty,
        new UIPropertyData(Singleton<ReadJson>.Instance.Check_Json(this.jsonData,"id"), Singleton<ReadJson>.Instance.Check_Json(this.jsonData,"name"), Singleton<ReadJson>.Instance.Check_Json(this.jsonData,"seller_id"), m_info.m_texture), true, null, UIManager.UITrasType.DefUI);
    }
    void OnXiangQingExit(GameObject go)
    {
        // Fades the background to full opacity over 0.5 seconds and then calls OnCloseObj.
        gameObject.transform.Find("bg").GetComponent<Image>().DOFade(1, 0.5f).OnComplete(OnCloseObj);
    }
}

/// <summary>
/// Carries the target object and its attribute message into UIProduct.Init; horData defaults to
/// null, but Init needs it set.
/// </summary>
public class UIProductData : UIData
{
    public GameObject curObj_;
    public MessageDef.OnYZAttribute horData;
    public UIProductData(GameObject obj_, MessageDef.OnYZAttribute _horData=null)
    {
        horData = _horData;
        curObj_ = obj_;
    }
}
