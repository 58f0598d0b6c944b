/// <summary>
/// Cost information of one sub-model ("modelCostInfo" in the model JSON); every field is kept as text and may be null.
/// </summary>
public class SubModelsModelCostInfo
{
    public string description;
    public string price;
    public string unitCost;
    public string quantity;
    public string nonStandardCoef;
    public string additionalFee;
    public string quotationUnit;
    public string unitPrice;
}
