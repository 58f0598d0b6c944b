/*
 * One handle entry in the style editor. InitData reads the sub-model's handlePosition and
 * handleRotate parameters and turns on the matching toggles. Start sets both position inputs to
 * zero and wires the delete, position and direction buttons. Delete dispatches an OnEditHandle
 * delete message for arg_obj and then destroys this entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStyleBaShouItem : MonoBehaviour {
    public RawImage img;

    public Toggle[] positionTogg;
    public Button positionBtn;


    public Toggle[] directionTogg;
    public Button directionBtn;

    public Button deleteBtn;

    public GameObject positionPanel;
    public GameObject dirPanel;
    public InputField[] po_Input;
    private bool mPoFlag = false;
    private bool mDirFlag = false;
    public Toggle[] angelTogg;
    private AngelType arg_angle = AngelType.angel_90;


    public GameObject arg_obj;

    void Start()
    {
        po_Input[0].text = "0";
        po_Input[1].text = "0";


        mPoFlag = false;
        mDirFlag = false;
        deleteBtn.onClick.AddListener(OnDelete);
        positionBtn.onClick.AddListener(OnPosition);
        directionBtn.onClick.AddListener(OnDir);
    }

    public void InitData(OneSubModels model)
    {

        ReadHandle(model);
    }

	private void ReadHandle(OneSubModels sub)
	{
        
		foreach(UIEditorAttrPanelDataItem item in sub.parameters.Values)
		{
            if (item.name == "handlePosition")
                positionTogg[int.Parse(item.value)].isOn = true;
            if (item.name == "handleRotate")
            {
                // Values "0" and "2" select the first direction, with angle toggle 0 or 2. Any
                // other value selects the second direction. "90" picks angle toggle 1, and
                // anything else, such as "270", picks angle toggle 3.
                if (item.value == "0" || item.value == "2")
                {
                    directionTogg[0].isOn = true;
                    if(item.value == "0")
                    {
                        angelTogg[0].isOn = true;
                    }
                    else
                    {
                        angelTogg[2].isOn = true;
                    }
                }
                else
                {
                    directionTogg[1].isOn = true;
                    if(item.value == "90")
                    {
                        angelTogg[1].isOn = true;
                    }
                    else
                    {
                        angelTogg[3].isOn = true;
                    }
                }
            }
		}
	}

    /// <summary>
    /// Maps the enum to degrees and returns 0 for any value not listed.
    /// </summary>
    int ArgAngel(AngelType type)
    {
        int angel = 0;
        if (type == AngelType.angel_0)
            angel = 0;
        else if (type == AngelType.angel_90)
            angel = 90;
        else if (type == AngelType.angel_180)
            angel = 180;
        else if (type == AngelType.angel_270)
            angel = 270;
        return angel;
    }

    void OnDelete()
    {
        MessageInterface<MessageDef.OnEditHandle>.Dispatch(new MessageDef.OnEditHandle() { arg_obj = arg_obj, arg_type = MessageDef.EditHandleType.delete });
        Destroy(this.gameObject);
    }

    void OnPosition()
    {
        // Turning this flag on clears mDirFlag, so the next direction click opens its panel. The
        // direction panel object itself is not hidden here.
        mPoFlag = !mPoFlag;
        if (mPoFlag)
            mDirFlag = false;
        positionPanel.SetActive(mPoFlag);
    }

    void OnDir()
    {
        mDirFlag = !mDirFlag;
        if (mDirFlag)
            mPoFlag = false;
        dirPanel.SetActive(mDirFlag);

    }
}
