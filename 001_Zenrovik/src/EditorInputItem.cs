/*
 * Drives one row of an attribute editor: InitData labels the row and shows either a numeric field
 * paired with a slider, a plain text field, or a dropdown, chosen by the label and the option
 * list. For the three dimension labels, the field and slider are wired to handlers that publish
 * the edited number through EventManager as a CustomVariablesMaskData tagged W, D or H. Each of
 * those two controls also writes its value back into the other so they stay in step. InitData must
 * run before editing because it attaches the listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditorInputItem : MonoBehaviour
{
    public Text _name;

    public string type;
    public InputField _inputField;

    public Dropdown dropdown;

    public Slider silder;

    public void InitData(string name, string value, List<string> drop = null)
    {
        //先初始化绑定事件
        if (name == "宽度")
        {
            _inputField.onEndEdit.AddListener(OnWData);
            // The lambda ignores its argument and rereads silder.value, passing it as a string
            // that SOnWData parses back.
            silder.onValueChanged.AddListener((float a) => { SOnWData(silder.value.ToString()); ; });


        }
        else if (name == "深度")
        {
            _inputField.onEndEdit.AddListener(OnDData);
            silder.onValueChanged.AddListener((float a) => { SOnDData(silder.value.ToString()); ; });

        }
        else if (name == "高度")
        {
            _inputField.onEndEdit.AddListener(OnHData);
            silder.onValueChanged.AddListener((float a) => { SOnHData(silder.value.ToString()); ; });

        }

        _name.text = name;
        if (name == "宽度" || name == "深度" || name == "高度")
        {
            // The range is half to one and a half times the starting value, e.g. "100" gives
            // 50..150. Because the listeners were attached above, changing the range or value here
            // can already raise onValueChanged and send a notification.
            silder.maxValue = (float.Parse(value) * 1.5f);
            silder.minValue = (float.Parse(value) * 0.5f);

            silder.gameObject.SetActive(true);
            silder.value = float.Parse(value);
            silder.wholeNumbers = true;
            _inputField.text = value;
            _inputField.gameObject.SetActive(true);
            dropdown.gameObject.SetActive(false);


        }
        else
        {

            // Without options, the row falls back to a plain text field.
            if (drop == null || drop.Count == 0)
            {
                _inputField.text = value;
                _inputField.gameObject.SetActive(true);
                dropdown.gameObject.SetActive(false);
                silder.gameObject.SetActive(false);
            }
            else
            {
                for (int i = 0; i < drop.Count; i++)
                {
                    dropdown.options.Add(new Dropdown.OptionData(drop[i]));
                }
                // Selects the index of the entry equal to value. If several match, the last one
                // wins; if none match, the dropdown keeps its current selection.
                for (int i = 0; i < drop.Count; i++)
                {
                    if (value == drop[i])
                    {
                        dropdown.value = i;
                        dropdown.captionText.text = value;
                    }
                }
                _inputField.gameObject.SetActive(false);
                dropdown.gameObject.SetActive(true);
                silder.gameObject.SetActive(false);
            }



        }

    }

    void OnWData(string arg0)
    {
        // Non-numeric text is replaced by the slider's current value, and nothing is published.
        if (!float.TryParse(arg0, out _))
        {
            _inputField.text = silder.value.ToString();
            return;
        }
        MessageDef.CustomVariablesMaskData CustomVariablesMaskD = new MessageDef.CustomVariablesMaskData();
        CustomVariablesMaskD.arg_value = float.Parse(arg0);
        CustomVariablesMaskD.arg_mask = EnumList.CustomVariables_mask.W;
        // The raw typed number is published, not the clamped one.
        EventManager.Instance.notify(EventManager.EventType.ET_CustomVariablesMaskData, new object[]
        {  CustomVariablesMaskD});
        // Moving the slider fires SOnWData when the value changes, which publishes again and
        // rewrites the text. E.g. typing 200 with range 50..150 publishes 200, then 150, and the
        // field ends up showing 150.
        silder.value = Mathf.Clamp(float.Parse(arg0), silder.minValue, silder.maxValue);
    }

    /// <summary>
    /// Same flow as OnWData, but tagged D.
    /// </summary>
    void OnDData(string arg0)
    {
        if (!float.TryParse(arg0, out _))
        {
            _inputField.text = silder.value.ToString();
            return;
        }
        MessageDef.CustomVariablesMaskData CustomVariablesMaskD = new MessageDef.CustomVariablesMaskData();
        CustomVariablesMaskD.arg_value = float.Parse(arg0);
        CustomVariablesMaskD.arg_mask = EnumList.CustomVariables_mask.D;
        EventManager.Instance.notify(EventManager.EventType.ET_CustomVariablesMaskData, new object[]
        {  CustomVariablesMaskD});
        silder.value = Mathf.Clamp(float.Parse(arg0), silder.minValue, silder.maxValue);
    }

    /// <summary>
    /// Same flow as OnWData, but tagged H.
    /// </summary>
    void OnHData(string arg0)
    {
        if (!float.TryParse(arg0, out _))
        {
            _inputField.text = silder.value.ToString();
            return;
        }
        MessageDef.CustomVariablesMaskData CustomVariablesMaskD = new MessageDef.CustomVariablesMaskData();
        CustomVariablesMaskD.arg_value = float.Parse(arg0);
        CustomVariablesMaskD.arg_mask = EnumList.CustomVariables_mask.H;
        EventManager.Instance.notify(EventManager.EventType.ET_CustomVariablesMaskData, new object[]
        {  CustomVariablesMaskD});
        silder.value = Mathf.Clamp(float.Parse(arg0), silder.minValue, silder.maxValue);
    }


    /// <summary>
    /// Slider path: arg0 always comes from silder.value, so it parses. The value is published and
    /// then mirrored into the text field.
    /// </summary>
    void SOnWData(string arg0)
    {
        MessageDef.CustomVariablesMaskData CustomVariablesMaskD = new MessageDef.CustomVariablesMaskData();
        CustomVariablesMaskD.arg_value = float.Parse(arg0);
        CustomVariablesMaskD.arg_mask = EnumList.CustomVariables_mask.W;
        EventManager.Instance.notify(EventManager.EventType.ET_CustomVariablesMaskData, new object[]
        {  CustomVariablesMaskD});
        _inputField.text = arg0;
    }

    /// <summary>
    /// Slider path for D, mirroring SOnWData.
    /// </summary>
    void SOnDData(string arg0)
    {
        MessageDef.CustomVariablesMaskData CustomVariablesMaskD = new MessageDef.CustomVariablesMaskData();
        CustomVariablesMaskD.arg_value = float.Parse(arg0);
        CustomVariablesMaskD.arg_mask = EnumList.CustomVariables_mask.D;
        EventManager.Instance.notify(EventManager.EventType.ET_CustomVariablesMaskData, new object[]
        {  CustomVariablesMaskD});
        _inputField.text = arg0;
    }

    /// <summary>
    /// Slider path for H, mirroring SOnWData.
    /// </summary>
    void SOnHData(string arg0)
    {
        MessageDef.CustomVariablesMaskData CustomVariablesMaskD = new MessageDef.CustomVariablesMaskData();
        CustomVariablesMaskD.arg_value = float.Parse(arg0);
        CustomVariablesMaskD.arg_mask = EnumList.CustomVariables_mask.H;
        EventManager.Instance.notify(EventManager.EventType.ET_CustomVariablesMaskData, new object[]
        {  CustomVariablesMaskD});
        _inputField.text = arg0;
    }
}
