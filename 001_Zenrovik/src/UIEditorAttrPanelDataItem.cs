using System.Collections.Generic;

/// <summary>
/// One cabinet parameter row, as read from the "parameters" list of the model JSON.
/// Values stay text; flags and ids are the only typed fields.
/// </summary>
public class UIEditorAttrPanelDataItem
{
    public string name;
    public string value;
    public string displayName;
    public string type;
    public string quotationValue;
    public string originalValue;
    public string max;
    public string min;
    public string description;
    public string link;
    public string formula;
    public string step;
    public string instanceGroupTypeId;
    public string globalId;
    public string formulaDisplayName;
    public bool _fixed;
    public bool ignored;
    public bool required;
    public bool visible;
    public bool editable;
    public bool _override;
    public int status;
    public int paramTypeId;
    public List<string> options;
    public List<OptionValues> optionValues;
}
