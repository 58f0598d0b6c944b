/*
 * Turns a LitJson document that describes a parametric model into a tree of OneSubModels objects,
 * and keeps each parsed tree by name. ParseJson takes the first entry of "paramModel" and builds
 * the root through ReadOneSubData. ReadOneSubData fills each node with the Analysis readers
 * (general and cost info, parameter dictionaries, geometry and formula strings, paths, profiles
 * and edges), then recurses into "subModels" and links each child back to its parent. Once the
 * tree is built, SetJieGouData gathers selected parent nodes into the root's JieGouModels, and the
 * root is stored under its name and becomes CurrentSubModelData. CalculateAnysisMathModelData is a
 * separate pass that passes the stored position, rotation and size formula strings to
 * CalculatorFunction.Cal and parses the results as floats, so it needs a tree whose formula fields
 * the reader has already set. SetAllSubModels and AddAttriModel walk a built tree to list the
 * nodes of type 1 or 2 that are not ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;

/// <summary>
/// Parser state shared across calls: the raw document of the last call, its resource model list,
/// and every parsed model tree keyed by the name given to ParseJson.
/// </summary>
public class ReadJson : Singleton<ReadJson>
{
    /// <summary>
    /// Whole document of the last ParseJson call; it is replaced on every call and also handed to
    /// the root OneSubModels, so the tree keeps a reference to its source.
    /// </summary>
    private JsonData allData;
    /// <summary>
    /// The resource.models node of the last document that had one; a document without it leaves the
    /// previous value here.
    /// </summary>
    private JsonData brandData;
    
    // 零模模型
    private OneSubModels currentSubModelData = null;
    /// <summary>
    /// Read-only view of the root of the last document that contained paramModel; a document
    /// without paramModel does not change it.
    /// </summary>
    public OneSubModels CurrentSubModelData { get => currentSubModelData;  }
   
    /// <summary>
    /// Parsed roots keyed by the jsonName passed to ParseJson; parsing the same name again replaces
    /// the entry instead of adding a second one.
    /// </summary>
    public Dictionary<string, OneSubModels> zeroSubModelsDataDic = new Dictionary<string, OneSubModels>();

    #region 判断关键字


    /// <summary>
    /// 判断关键字
    /// </summary>
    /// <param name="json"></param>
    /// <param name="str"></param>
    /// <returns></returns>
    public bool ContainsKey(JsonData json, string str)
    {
        // True only when json is non-null, the key exists and its value is not JSON null, since a
        // JSON null is stored as a null entry; the optional fields in this class are guarded by
        // this check, so an absent key and a null key are treated alike.
        if (json != null && ((IDictionary)json).Contains(str) && json[str] != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 判断列表索引是否存在
    /// </summary>
    /// <param name="json"></param>
    /// <param name="i"></param>
    /// <param name="str"></param>
    /// <returns></returns>
    public string Check_JsonList(JsonData json, int i, string str)
    {
        // Same rule as Check_Json, but for the object at index i of an array; the index is not
        // range-checked here, and each caller keeps it below Count by looping to Count. The value
        // comes back as text: a JSON number 2400 is returned as "2400", and a missing key as null.
        if (ContainsKey(json[i], str) && json[i][str] != null)
        {
            return json[i][str].ToString();
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns the value under str as text, or null when the key is absent or null; callers that
    /// wrap it in int.Parse therefore require the key, because int.Parse(null) throws
    /// ArgumentNullException.
    /// </summary>
    public string Check_Json(JsonData json, string str)
    {
        if (ContainsKey(json, str) && json[str] != null)
        {
            return json[str].ToString();
        }
        else
        {
            return null;
        }
    }

    #endregion

    /// <summary>
    /// Entry point for one document. The steps run in order: remember the document, pick up
    /// resource.models, then build the tree from paramModel; jsonName is used only as the
    /// dictionary key.
    /// </summary>
    public void ParseJson(string jsonName, JsonData data)
    {
        this.allData = data;

        // resource.models is read only when both levels exist; otherwise brandData keeps its
        // previous value.
        if (ContainsKey(allData, "resource"))
        {
            JsonData brand = allData["resource"];
            if (ContainsKey(brand, "models"))
            {
                brandData = brand["models"];
            }
        }

        //检查模式解析
        if (ContainsKey(allData, "paramModel"))
        {
            // Only the first element of the paramModel array becomes the root; further elements
            // are not read.
            JsonData subData = allData["paramModel"][0];
            OneSubModels zeroModel = new OneSubModels();
            // Only the root carries the whole document; child nodes built by ReadOneSubData do not
            // get it.
            zeroModel.allData = allData;
            // The tree must be fully read before the next call, because SetJieGouData walks the
            // subModels and parentModel links that ReadOneSubData sets.
            ReadOneSubData(subData, zeroModel);
            // The root is passed twice: as the collector whose JieGouModels list receives the
            // results, and as the starting node of the walk.
            SetJieGouData(zeroModel, zeroModel);

            // An existing name is overwritten and a new one is added, so each name maps to the
            // latest root parsed under it.
            if (zeroSubModelsDataDic.ContainsKey(jsonName))
            {
                zeroSubModelsDataDic[jsonName] = zeroModel;
            }
            else
            {
                zeroSubModelsDataDic.Add(jsonName, zeroModel);
            }
            // Set only after the tree and its JieGouModels list are complete.
            currentSubModelData = zeroModel;
        }
    }

    /// <summary>
    /// 获取有效构件
    /// </summary>
    /// <param name="zeroSubModel"></param>
    /// <param name="subModel"></param>
    public void SetJieGouData(OneSubModels zeroSubModel, OneSubModels subModel)
    {
        // Depth-first walk from subModel. A leaf (no children) whose modelTypeId is 1 or 3 adds
        // its parent, not itself, unless that parent is ignored; leaves of other types add
        // nothing. Example: a parent P with leaf children L1 (type 1) and L2 (type 3) is added
        // once for each, so P appears twice in JieGouModels.
        if (subModel.subModels.Count == 0)
        {
            if (subModel.modelTypeId == 1 || subModel.modelTypeId == 3)
            {
                if (!subModel.parentModel.ignore)
                {
                    zeroSubModel.JieGouModels.Add(subModel.parentModel);
                    // Returning here only shortcuts the walk: a leaf has no children for the loop
                    // below to visit.
                    return;
                }
            }
        }
        // Inner nodes add nothing themselves; they only pass the walk on to each child in list
        // order.
        for (int i = 0; i < subModel.subModels.Count; i++)
        {
            SetJieGouData(zeroSubModel, subModel.subModels[i]);
        }
    }


    /// <summary>
    /// 获取所有构件
    /// </summary>
    /// <param name="subModel"></param>
    public List<OneSubModels> SetAllSubModels(OneSubModels subModel)
    {
        // Builds a flat list of the qualifying nodes under subModel, followed by subModel itself.
        // A direct child qualifies when its modelTypeId is 1 or 2 and it is not ignored; its own
        // qualifying descendants come from AddAttriModel and are placed right after it.
        List<OneSubModels> allModels = new List<OneSubModels>();
        for (int i = 0; i < subModel.subModels.Count; i++)
        {
            if (subModel.subModels.Count != 0)
            {
                // Type 3 nodes and ignored nodes are skipped together with everything beneath
                // them, since nothing below a skipped child is visited.
                if (subModel.subModels[i].modelTypeId == 1 || subModel.subModels[i].modelTypeId == 2)
                {
                    if (!subModel.subModels[i].ignore)
                    {
                        // Example: child A (type 1) with child B (type 2), where B has child C
                        // (type 1), gives liss = [B, C], so allModels receives A, B, C in that
                        // order.
                        List<OneSubModels> liss = AddAttriModel(subModel.subModels[i]);
                        allModels.Add(subModel.subModels[i]);
                        foreach (OneSubModels item in liss)
                        {
                            allModels.Add(item);
                        }
                        SetAllSubModels(subModel.subModels[i]);
                    }
                }
            }
        }
        // subModel is appended last whatever its own type or ignore flag, so a node without
        // children returns a list holding only itself.
        allModels.Add(subModel);
        return allModels;
    }

    /// <summary>
    /// 获取大模型模型
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    public List<OneSubModels> AddAttriModel(OneSubModels model)
    {

        // Collects the descendants of model in pre-order, each node followed by its own qualifying
        // descendants; model itself is not included. The walk stops at any node that is ignored or
        // whose type is not 1 or 2, so a type 1 grandchild under a type 3 child is not returned.
        List<OneSubModels> attriModelList = new List<OneSubModels>();
        //dynamic周边构件们
        List<OneSubModels> allList = new List<OneSubModels>();
        for (int i = 0; i < model.subModels.Count; i++)
        {
            if (model.subModels.Count != 0)
            {
                if (model.subModels[i].modelTypeId == 1 || model.subModels[i].modelTypeId == 2)
                {
                    if (!model.subModels[i].ignore)
                    {
                        // The node is added before its descendants, which gives the
                        // parent-then-children order seen in the SetAllSubModels result.
                        attriModelList.Add(model.subModels[i]);
                        List<OneSubModels> a = AddAttriModel(model.subModels[i]);
                        foreach (OneSubModels item in a)
                        {
                            attriModelList.Add(item);
                        }
                    }
                }
            }
        }
        // Empty for a leaf, or when no child qualifies.
        return attriModelList;
    }

    /// <summary>
    /// 读取子模型数据
    /// </summary>
    /// <param name="subData"></param>
    /// <param name="model"></param>
    public void ReadOneSubData(JsonData subData, OneSubModels model)
    {
        // Fills model from one JSON node. The five readers fill separate groups of fields on the
        // same model: general and cost info, parameters, ignored and constant parameters, geometry
        // and formulas, then paths, profiles and edges.
        AnalysisOneSubModels(subData, model);
        AnalysisOneSubModelsParameter(subData, model);
        AnalysisOneSubModelsIgnoreParameter(subData, model);
        AnalysisOneSubModelsMain(subData, model);
        AnalysisOneSubModelsPointsPath(subData, model);

        // Children are read depth-first, so a node's whole subtree is complete before its next
        // sibling starts.
        if (ContainsKey(subData, "subModels"))
        {
            List<OneSubModels> child_submodels = new List<OneSubModels>();
            for (int i = 0; i < subData["subModels"].Count; i++)
            {
                OneSubModels models = new OneSubModels();
                // parentModel is still unset while the child and its own subtree are read; it is
                // linked only afterwards.
                ReadOneSubData(subData["subModels"][i], models);

                models.parentModel = model;
                child_submodels.Add(models);
            }
            // The children list is replaced, not appended to, so reading into a model that already
            // had children drops the old ones.
            model.subModels = child_submodels;
        }

    }

    /// <summary>模型计算2025.5.20</summary>
    public void CalculateAnysisMathModelData(OneSubModels model)
    {
        // Turns the formula strings left by AnalysisOneSubModelsMain into numbers, for this node
        // and then for every descendant. Each formula is evaluated by CalculatorFunction.Cal, and
        // the result is turned to text and parsed as a float, so a result whose text is not a
        // number makes float.Parse throw.
        model.absPosition = Vector3.zero;
        model.absRotation = Vector3.zero;
        model.boxSize = Vector3.zero;

        // Positions are used as evaluated, with no unit change.
        model.absPosition.x = float.Parse(Singleton<CalculatorFunction>.Instance.Cal(model.posXformula).ToString());
        model.absPosition.y = float.Parse(Singleton<CalculatorFunction>.Instance.Cal(model.posYformula).ToString());
        model.absPosition.z = float.Parse(Singleton<CalculatorFunction>.Instance.Cal(model.posZformula).ToString());

        // Rotation formulas hold degrees and are converted to radians here. Example:
        // AnalysisOneSubModelsMain turns a numeric absRotation.y of 3.1415927 into the formula
        // "180", and this step turns it back into 180 × π / 180 ≈ 3.1415927.
        model.absRotation.x = float.Parse(Singleton<CalculatorFunction>.Instance.Cal(model.rotateXformula).ToString()) * Mathf.PI / 180;
        model.absRotation.y = float.Parse(Singleton<CalculatorFunction>.Instance.Cal(model.rotateYformula).ToString()) * Mathf.PI / 180;
        model.absRotation.z = float.Parse(Singleton<CalculatorFunction>.Instance.Cal(model.rotateZformula).ToString()) * Mathf.PI / 180;

        // boxSize maps width to x, depth to y and height to z, the same axes that boxSize x, y and
        // z were read from in AnalysisOneSubModelsMain.
        model.boxSize.x = float.Parse(Singleton<CalculatorFunction>.Instance.Cal(model.widthformula).ToString());
        model.boxSize.y = float.Parse(Singleton<CalculatorFunction>.Instance.Cal(model.depthformula).ToString());
        model.boxSize.z = float.Parse(Singleton<CalculatorFunction>.Instance.Cal(model.heightformula).ToString());

        // realboxSize gets its own Vector3 that holds the same three values at this point.
        model.realboxSize = new Vector3(model.boxSize.x, model.boxSize.y, model.boxSize.z);

        // Children are computed after their parent, in list order; a null or empty subModels list
        // ends the recursion.
        if (model.subModels != null && model.subModels.Count > 0)
        {
            for (int i = 0; i < model.subModels.Count; i++)
            {
                CalculateAnysisMathModelData(model.subModels[i]);
            }
        }
    }

    /// <summary>
    /// 解析子模型信息
    /// </summary>
    /// <param name="subData"></param>
    /// <param name="model"></param>
    public void AnalysisOneSubModels(JsonData subData, OneSubModels model)
    {
        //是否使用模型 2025.5.20
        if (ContainsKey(subData, "modelAvailable"))
        {
            // Boolean flags here and below are written only when their key is present, so an
            // absent key leaves the value the model already had; the explicit cast expects a JSON
            // boolean.
            model.modelAvailable = (bool)subData["modelAvailable"];
        }
        //是否使用素材2025.5.20
        if (ContainsKey(subData, "textureAvailable"))
        {
            model.textureAvailable = (bool)subData["textureAvailable"];
        }
        //模型价格信息
        #region
        SubModelsModelCostInfo subModelsModelCostInfo = new SubModelsModelCostInfo();
        // A fresh cost-info object is built for every node and assigned even when modelCostInfo is
        // absent; in that case none of its fields are assigned here.
        if (ContainsKey(subData, "modelCostInfo"))
        {
            JsonData subModelsModelCostInfoData = subData["modelCostInfo"];
            // All cost fields are kept as text, numbers included: a price of 12.5 is stored as
            // "12.5", and a missing field as null.
            subModelsModelCostInfo.description = Check_Json(subModelsModelCostInfoData, "description");
            subModelsModelCostInfo.price = Check_Json(subModelsModelCostInfoData, "price");
            subModelsModelCostInfo.unitCost = Check_Json(subModelsModelCostInfoData, "unitCost");
            subModelsModelCostInfo.quantity = Check_Json(subModelsModelCostInfoData, "quantity");
            subModelsModelCostInfo.nonStandardCoef = Check_Json(subModelsModelCostInfoData, "nonStandardCoef");
            subModelsModelCostInfo.additionalFee = Check_Json(subModelsModelCostInfoData, "additionalFee");
            subModelsModelCostInfo.quotationUnit = Check_Json(subModelsModelCostInfoData, "quotationUnit");
            subModelsModelCostInfo.unitPrice = Check_Json(subModelsModelCostInfoData, "unitPrice");
        }
        model.modelCostInfo = subModelsModelCostInfo;
        #endregion

        // These string fields are assigned unconditionally, so a missing key overwrites any
        // earlier value with null.
        model.textureObsBrandGoodId = Check_Json(subData, "textureObsBrandGoodId");
        model.modelName = Check_Json(subData, "modelName");
        model.textureName = Check_Json(subData, "textureName");

        //是否是周边构件
        if (ContainsKey(subData, "accessoryModel"))
        {
            // accessoryModel follows the same present-only rule as the flags above.
            model.accessoryModel = (bool)subData["accessoryModel"];

        }

        model.modelBrandGoodName = Check_Json(subData, "modelBrandGoodName");
        model.obsModelAccountId = Check_Json(subData, "obsModelAccountId");
        model.obsTextureAccountId = Check_Json(subData, "obsTextureAccountId");

    }
    /// <summary>
    /// 解析子模型主要信息
    /// </summary>
    /// <param name="subData"></param>
    /// <param name="model"></param>
    public void AnalysisOneSubModelsMain(JsonData subData, OneSubModels model)
    {
        #region 解析模型的宽 厚 高
        // Box size is kept as three strings, not numbers, because each axis may hold a formula
        // that CalculateAnysisMathModelData evaluates later. A missing axis, or a missing boxSize,
        // becomes the formula "0". Example: {"x":600,"z":"H"} gives width "600", depth "0" and
        // height "H".
        if (ContainsKey(subData, "boxSize"))
        {
            JsonData subModelsBoxSize = subData["boxSize"];
            //2025.5.20以前的拿o取，拿序列改成了x，y，.z取
            model.widthformula = ContainsKey(subModelsBoxSize, "x") ? subModelsBoxSize["x"].ToString() : 0.ToString();
            model.depthformula = ContainsKey(subModelsBoxSize, "y") ? subModelsBoxSize["y"].ToString() : 0.ToString();
            model.heightformula = ContainsKey(subModelsBoxSize, "z") ? subModelsBoxSize["z"].ToString() : 0.ToString();
        }
        else
        {
            model.widthformula = 0.ToString();
            model.depthformula = 0.ToString();
            model.heightformula = 0.ToString();
        }
        #endregion

        //模型缩放scale
        #region
        model.scale = Vector3.one;
        // Scale stays (1,1,1) unless all three axes are present; a partial object such as {"x":2}
        // is ignored entirely rather than applied per axis.
        if (ContainsKey(subData, "scale"))
        {
            JsonData subScaleData = subData["scale"];
            if (ContainsKey(subScaleData, "x") && ContainsKey(subScaleData, "y") && ContainsKey(subScaleData, "z"))
            {
                model.scale = new Vector3(float.Parse(subScaleData["x"].ToString()), float.Parse(subScaleData["y"].ToString()), float.Parse(subScaleData["z"].ToString()));
            }
        }
        #endregion

        //模型坐标position 
        #region
        Vector3 position = Vector3.zero;
        // Position follows the same all-or-nothing rule, but it defaults to (0,0,0) and is always
        // written back.
        if (ContainsKey(subData, "position"))
        {
            JsonData subPositionData = subData["position"];
            if (ContainsKey(subPositionData, "x") && ContainsKey(subPositionData, "y") && ContainsKey(subPositionData, "z"))
            {
                position = new Vector3(float.Parse(subPositionData["x"].ToString()), float.Parse(subPositionData["y"].ToString()), float.Parse(subPositionData["z"].ToString()));
            }
        }
        model.position = position;
        #endregion

        //2025.5.21修改角度类型为rotate
        #region 模型的角度

        model.rotate = Vector3.zero;
        // rotate is reset to zero before reading, so a node without it does not keep an earlier
        // value.
        if (ContainsKey(subData, "rotate"))
        {
            JsonData subRotateData = subData["rotate"];
            if (ContainsKey(subRotateData, "x") && ContainsKey(subRotateData, "y") && ContainsKey(subRotateData, "z"))
            {
                model.rotate = new Vector3(float.Parse(subRotateData["x"].ToString()), float.Parse(subRotateData["y"].ToString()), float.Parse(subRotateData["z"].ToString()));
            }
        }
        #endregion

        //模型的角度（度） rotateDegree
        #region

        Vector3 rotateDegree = Vector3.zero;
        // Unlike rotate, rotateDegree is assigned only when all three axes are present; otherwise
        // model.rotateDegree keeps the value it had before this call.
        if (ContainsKey(subData, "rotateDegree"))
        {
            JsonData subRotateDegreeData = subData["rotateDegree"];
            if (ContainsKey(subRotateDegreeData, "x") && ContainsKey(subRotateDegreeData, "y") && ContainsKey(subRotateDegreeData, "z"))
            {
                model.rotateDegree = new Vector3(float.Parse(subRotateDegreeData["x"].ToString()), float.Parse(subRotateDegreeData["y"].ToString()), float.Parse(subRotateDegreeData["z"].ToString()));
            }
        }
        #endregion

        // 子模型在房间的相对坐标
        Vector3 absPosition = Vector3.zero;
        #region
        // absPosition supplies the position formulas per axis, and a missing axis becomes "0";
        // when absPosition is absent, the pos formulas are not touched here. A formulas object
        // read at the end of this method can still override each of them.
        if (ContainsKey(subData, "absPosition"))
        {
            JsonData subAbsPositionData = subData["absPosition"];
            //2025.5.20以前的拿o取，拿序列改成了x，y，.z取
            model.posXformula = ContainsKey(subAbsPositionData, "x") ? subAbsPositionData["x"].ToString() : 0.ToString();
            model.posYformula = ContainsKey(subAbsPositionData, "y") ? subAbsPositionData["y"].ToString() : 0.ToString();
            model.posZformula = ContainsKey(subAbsPositionData, "z") ? subAbsPositionData["z"].ToString() : 0.ToString();
        }
        #endregion

        //模型旋轉的弧度 2025.5.21修改角度类型为absrotate
        #region
        Vector3 rotateangle = Vector3.one;
        // absRotation holds radians, but the rotate formulas hold degrees, so a numeric axis is
        // converted here and CalculateAnysisMathModelData converts it back. A value that does not
        // parse as a float is kept unchanged as formula text, which means it is later read as
        // degrees.
        if (ContainsKey(subData, "absRotation"))
        {
            JsonData subAbsRotateData = subData["absRotation"];

            // Only x is optional here; y and z are read without a presence check, so absRotation
            // must carry both.
            if (ContainsKey(subAbsRotateData, "x"))
            {
                if (float.TryParse(subAbsRotateData["x"].ToString(), out float xValue))
                {
                    // Example: x = 1.5708 becomes a string close to "90.0002".
                    model.rotateXformula = (xValue * 180 / Mathf.PI).ToString();
                }
                else
                {
                    model.rotateXformula = subAbsRotateData["x"].ToString();
                }

            }
            if (float.TryParse(subAbsRotateData["y"].ToString(), out float yValue))
            {
                model.rotateYformula = (yValue * 180 / Mathf.PI).ToString();
            }
            else
            {
                model.rotateYformula = (subAbsRotateData["y"].ToString());
            }
            if (float.TryParse(subAbsRotateData["z"].ToString(), out float zValue))
            {
                model.rotateZformula = (zValue * 180 / Mathf.PI).ToString();
            }
            else 
            {
                model.rotateZformula = (subAbsRotateData["z"].ToString());
            }
        }
        #endregion

        //模型绝对角
        Vector3 absRotationDegree = Vector3.one;
        #region
        // An absent or incomplete absRotationDegree yields (1,1,1), not zero, because the fallback
        // starts from Vector3.one.
        if (ContainsKey(subData, "absRotationDegree"))
        {
            JsonData absRotationDegreeData = subData["absRotationDegree"];
            if (ContainsKey(absRotationDegreeData, "x") && ContainsKey(absRotationDegreeData, "y") && ContainsKey(absRotationDegreeData, "z"))
            {
                absRotationDegree = new Vector3(float.Parse(absRotationDegreeData["x"].ToString()), float.Parse(absRotationDegreeData["y"].ToString()), float.Parse(absRotationDegreeData["z"].ToString()));
            }
        }
        model.absRotationDegree = absRotationDegree;
        #endregion

        #region 2025.5.20业务bug修复新增该结构
        // Parsed as an integer only when present; a non-numeric value makes int.Parse throw.
        if (ContainsKey(subData, "globalInvokedPositionTypeId"))
        {
            model.globalInvokedPositionTypeId = int.Parse(Check_Json(subData, "globalInvokedPositionTypeId"));
        }
        #endregion

        model.originalModelName = Check_Json(subData, "originalModelName");

        //模型缩放size
        #region
        Vector3 size = Vector3.one;
        // size defaults to (1,1,1) and, like scale, needs all three axes before any of them is
        // used.
        if (ContainsKey(subData, "size"))
        {
            JsonData subSizeData = subData["size"];
            if (ContainsKey(subSizeData, "x") && ContainsKey(subSizeData, "y") && ContainsKey(subSizeData, "z"))
            {
                size = new Vector3(float.Parse(subSizeData["x"].ToString()), float.Parse(subSizeData["y"].ToString()), float.Parse(subSizeData["z"].ToString()));
            }
        }
        model.size = size;
        #endregion

        //模型的modelInstanceId
        model.id = Check_Json(subData, "id");

        // The three quotation and listing flags keep their previous values when absent.
        if (ContainsKey(subData, "needQuotation"))
        {
            model.needQuotation = (bool)subData["needQuotation"];
        }
        if (ContainsKey(subData, "billOutput"))
        {
            model.billOutput = (bool)subData["billOutput"];
        }

        if (ContainsKey(subData, "displayInCostList"))
        {
            model.displayInCostList = (bool)subData["displayInCostList"];
        }

        // modelTypeId is required: without it Check_Json returns null and int.Parse throws
        // ArgumentNullException, which aborts the whole tree read. Its value drives the type 1, 2
        // and 3 checks in SetJieGouData, SetAllSubModels and AddAttriModel.
        model.modelTypeId = int.Parse(Check_Json(subData, "modelTypeId"));
        // ignore keeps the model's existing value when absent; when true, it removes the node from
        // the SetAllSubModels and AddAttriModel results and stops SetJieGouData from adding it as
        // a parent.
        if (ContainsKey(subData, "ignore"))
        {
            model.ignore = (bool)subData["ignore"];
        }
        if (ContainsKey(subData, "prodCatId"))
        {
            // Here prodCatId becomes an int, whereas ReadProfile keeps a profile's prodCatId as
            // text.
            model.prodCatId = int.Parse(Check_Json(subData, "prodCatId"));
        }
        if (ContainsKey(subData, "deleted"))
        {
            model.deleted = (bool)subData["deleted"];
        }

        //模型坐标
        Vector3 center = Vector3.zero;
        #region
        // center defaults to (0,0,0) and uses the same all-three-axes rule.
        if (ContainsKey(subData, "center"))
        {
            JsonData subCenterData = subData["center"];
            if (ContainsKey(subCenterData, "x") && ContainsKey(subCenterData, "y") && ContainsKey(subCenterData, "z"))
            {
                center = new Vector3(float.Parse(subCenterData["x"].ToString()), float.Parse(subCenterData["y"].ToString()), float.Parse(subCenterData["z"].ToString()));
            }
        }
        model.center = center;
        #endregion

        // Both ids are kept as text; absent keys give null.
        model.modelInstanceId =  Check_Json(subData, "modelInstanceId");
        model.obsBrandGoodId = Check_Json(subData, "obsBrandGoodId");

        //表达式 已加  2025.5.20
        #region
        if (ContainsKey(subData, "formulas") && subData["formulas"].Count > 0)
        {
            // Explicit formulas take precedence over the values taken from boxSize, absPosition
            // and absRotation earlier in this method, because this block runs last, and each key
            // overrides only its own field. Rotation formulas are copied as they are, with no
            // radian conversion, so CalculateAnysisMathModelData reads them as degrees.
            if (ContainsKey(subData["formulas"], "posXformula"))
            {
                model.posXformula = subData["formulas"]["posXformula"].ToString();
            }
            if (ContainsKey(subData["formulas"], "posYformula"))
            {
                model.posYformula = subData["formulas"]["posYformula"].ToString();
            }
            if (ContainsKey(subData["formulas"], "posZformula"))
            {
                model.posZformula = subData["formulas"]["posZformula"].ToString();
            }
            if (ContainsKey(subData["formulas"], "rotateXformula"))
            {
                model.rotateXformula = subData["formulas"]["rotateXformula"].ToString();
            }
            if (ContainsKey(subData["formulas"], "rotateYformula"))
            {
                model.rotateYformula = subData["formulas"]["rotateYformula"].ToString();
            }
            if (ContainsKey(subData["formulas"], "rotateZformula"))
            {
                model.rotateZformula = subData["formulas"]["rotateZformula"].ToString();
            }

            // Example: a formulas object holding only heightformula changes the height and leaves
            // width and depth as boxSize set them.
            if (ContainsKey(subData["formulas"], "widthformula"))
            {
                model.widthformula = subData["formulas"]["widthformula"].ToString();
            }
            if (ContainsKey(subData["formulas"], "heightformula"))
            {
                model.heightformula = subData["formulas"]["heightformula"].ToString();
            }
            if (ContainsKey(subData["formulas"], "depthformula"))
            {
                model.depthformula = subData["formulas"]["depthformula"].ToString();
            }
        }
        #endregion
    }

    /// <summary>
    /// 解析子模型Parameter信息
    /// </summary>
    /// <param name="AttrData"></param>
    /// <param name="model"></param>
    public void AnalysisOneSubModelsParameter(JsonData AttrData, OneSubModels model)
    {
        // A new dictionary is made only when parameters is present; otherwise model.parameters
        // keeps whatever it held before.
        if (ContainsKey(AttrData, "parameters"))
        {
            model.parameters = new Dictionary<string, UIEditorAttrPanelDataItem>();
            JsonData parametersData = AttrData["parameters"];
            // The dictionary exists before it is filled, so even an empty parameters array leaves
            // an empty dictionary on the model.
            AnalysisParameter(parametersData, model.parameters);
        }
    }

    public void AnalysisParameter(JsonData parametersData,Dictionary<string, UIEditorAttrPanelDataItem> ParameterDic)
    {
        // Reads each array entry into an item and adds it to ParameterDic under its name. Every
        // field is optional and read only when present: text fields keep JSON numbers in their
        // text form, status and paramTypeId are parsed as integers, and the boolean flags use
        // explicit casts.
        for (int i = 0; i < parametersData.Count; i++)
        {
            // Each entry gets its own item, so a stored entry keeps its own values.
            UIEditorAttrPanelDataItem uIEditorAttrPanelDataItem = new UIEditorAttrPanelDataItem();
            //引用价格
            if (ContainsKey(parametersData[i], "quotationValue"))
            {
                // Because of the outer presence check, a missing key leaves the item's field at
                // its default instead of setting it to null.
                uIEditorAttrPanelDataItem.quotationValue = Check_JsonList(parametersData, i, "quotationValue");
            }
            //是否不能修改
            if (ContainsKey(parametersData[i], "fixed"))
            {
                uIEditorAttrPanelDataItem._fixed = (bool)parametersData[i]["fixed"];
            }

            //原始值
            if (ContainsKey(parametersData[i], "originalValue"))
            {
                uIEditorAttrPanelDataItem.originalValue = Check_JsonList(parametersData, i, "originalValue");
            }
            //type类型
            if (ContainsKey(parametersData[i], "type"))
            {
                uIEditorAttrPanelDataItem.type = Check_JsonList(parametersData, i, "type");
            }
            //isIgnred
            if (ContainsKey(parametersData[i], "ignored"))
            {
                uIEditorAttrPanelDataItem.ignored = (bool)parametersData[i]["ignored"];
            }
            //状态
            if (ContainsKey(parametersData[i], "status"))
            {
                // status must be integer text when present; a value such as 1.5 makes int.Parse
                // throw, and paramTypeId below follows the same rule.
                uIEditorAttrPanelDataItem.status = int.Parse(Check_JsonList(parametersData, i, "status"));
            }
            //显示名称
            if (ContainsKey(parametersData[i], "displayName"))
            {
                uIEditorAttrPanelDataItem.displayName = Check_JsonList(parametersData, i, "displayName");
            }

            //最大值
            if (ContainsKey(parametersData[i], "max"))
            {
                uIEditorAttrPanelDataItem.max = Check_JsonList(parametersData, i, "max");
            }
            //描述
            if (ContainsKey(parametersData[i], "description"))
            {
                uIEditorAttrPanelDataItem.description = Check_JsonList(parametersData, i, "description");
            }

            //选项
            if (ContainsKey(parametersData[i], "options"))
            {
                // Options become plain strings in JSON order; an empty array gives an empty list.
                List<string> listDescription = new List<string>();
                JsonData options = parametersData[i]["options"];
                for (int j = 0; j < options.Count; j++)
                {
                    listDescription.Add(options[j].ToString());
                }
                uIEditorAttrPanelDataItem.options = listDescription;
            }
            //是否校验引用关系
            if (ContainsKey(parametersData[i], "link"))
            {
                uIEditorAttrPanelDataItem.link = Check_JsonList(parametersData, i, "link");
            }
            if (ContainsKey(parametersData[i], "required"))
            {
                uIEditorAttrPanelDataItem.required = (bool)parametersData[i]["required"];
            }
            if (ContainsKey(parametersData[i], "visible"))
            {
                uIEditorAttrPanelDataItem.visible = (bool)parametersData[i]["visible"];
            }
            //最小值
            if (ContainsKey(parametersData[i], "min"))
            {
                uIEditorAttrPanelDataItem.min = Check_JsonList(parametersData, i, "min");
            }
            //参数分类
            if (ContainsKey(parametersData[i], "paramTypeId"))
            {
                uIEditorAttrPanelDataItem.paramTypeId = int.Parse(Check_JsonList(parametersData, i, "paramTypeId"));
            }
            //我是啥呢  算法 / 参数对计算的
            if (ContainsKey(parametersData[i], "formula"))
            {
                uIEditorAttrPanelDataItem.formula = Check_JsonList(parametersData, i, "formula");
            }
            //UI步长
            if (ContainsKey(parametersData[i], "step"))
            {
                uIEditorAttrPanelDataItem.step = Check_JsonList(parametersData, i, "step");
            }
            //优先级
            if (ContainsKey(parametersData[i], "instanceGroupTypeId"))
            {
                // instanceGroupTypeId stays text, unlike paramTypeId, which is parsed as an
                // integer.
                uIEditorAttrPanelDataItem.instanceGroupTypeId = Check_JsonList(parametersData, i, "instanceGroupTypeId");

            }

            if (ContainsKey(parametersData[i], "globalId"))
            {
                uIEditorAttrPanelDataItem.globalId = Check_JsonList(parametersData, i, "globalId");
            }

            if (ContainsKey(parametersData[i], "optionValues"))
            {
                // Each option value is read as a triple of ignore, name and value text, and any
                // missing part reaches OptionValues as null. Example: {"name":"A","value":2} gives
                // ignore null, name "A" and value "2".
                JsonData optionValues = parametersData[i]["optionValues"];
                List<OptionValues> listOptionValues = new List<OptionValues>();
                for (int j = 0; j < optionValues.Count; j++)
                {
                    string optionvalues_ignore = Check_JsonList(optionValues, j, "ignore");
                    string optionvalues_name = Check_JsonList(optionValues, j, "name");
                    string optionvalues_value = Check_JsonList(optionValues, j, "value");
                    OptionValues options1 = new OptionValues(optionvalues_ignore, optionvalues_name, optionvalues_value);
                    listOptionValues.Add(options1);
                }
                uIEditorAttrPanelDataItem.optionValues = listOptionValues;
            }
            //是否可以编辑
            if (ContainsKey(parametersData[i], "editable"))
            {
                uIEditorAttrPanelDataItem.editable = (bool)parametersData[i]["editable"];
            }
            //是否重载
            if (ContainsKey(parametersData[i], "override"))
            {
                uIEditorAttrPanelDataItem._override = (bool)parametersData[i]["override"];
            }
            //略缩名称
            if (ContainsKey(parametersData[i], "formulaDisplayName"))
            {
                uIEditorAttrPanelDataItem.formulaDisplayName = Check_JsonList(parametersData, i, "formulaDisplayName");
            }
            //名称
            if (ContainsKey(parametersData[i], "name"))
            {
                uIEditorAttrPanelDataItem.name = Check_JsonList(parametersData, i, "name");
            }
            //值 
            if (ContainsKey(parametersData[i], "value"))
            {
                uIEditorAttrPanelDataItem.value = Check_JsonList(parametersData, i, "value");
            }

            // Only entries with both a non-empty name and a non-empty value are kept: an entry
            // with value "" or no value is dropped, while a numeric 0 becomes "0" and is kept.
            // Dictionary.Add throws ArgumentException when an entry repeats a name already stored
            // in ParameterDic.
            if (!string.IsNullOrEmpty(uIEditorAttrPanelDataItem.name) && !string.IsNullOrEmpty(uIEditorAttrPanelDataItem.value))
            {
                ParameterDic.Add(uIEditorAttrPanelDataItem.name, uIEditorAttrPanelDataItem);
            }


        }
    }

    /// <summary>
    /// 解析子模型Ignoreparameters信息
    /// </summary>
    /// <param name="AttrData"></param>
    /// <param name="model"></param>
    public void AnalysisOneSubModelsIgnoreParameter(JsonData AttrData, OneSubModels model)
    {
        // ignoreParameters and constParameters each get their own fresh dictionary, filled by the
        // same AnalysisParameter rules, so dropped entries and duplicate names behave as they do
        // for parameters.
        if (ContainsKey(AttrData, "ignoreParameters"))//忽略参数列表
        {
            JsonData parametersData = AttrData["ignoreParameters"];

            model.ignoreParameters = new Dictionary<string, UIEditorAttrPanelDataItem>();
            AnalysisParameter(parametersData, model.ignoreParameters);
        }
        if (ContainsKey(AttrData, "constParameters"))
        {
            model.constParameters = new Dictionary<string, UIEditorAttrPanelDataItem>();
            JsonData parametersData = AttrData["constParameters"];
            AnalysisParameter(parametersData, model.constParameters);
        }
    }

    /// <summary>
    /// 解析子模型的PointsPath信息
    /// </summary>
    /// <param name="subData"></param>
    /// <param name="model"></param>
    public void AnalysisOneSubModelsPointsPath(JsonData subData, OneSubModels model)
    {
        // Each point needs both x and y, which are read without a presence check. Points keep JSON
        // order, and the list replaces any earlier one.
        if (ContainsKey(subData, "points"))//点坐标
        {
            JsonData points = subData["points"];
            List<Vector2> pointList = new List<Vector2>(points.Count);
            for (int i = 0; i < points.Count; i++)
            {
                Vector2 point = new Vector2(float.Parse(points[i]["x"].ToString()), float.Parse(points[i]["y"].ToString()));
                pointList.Add(point);
            }
            model.points = pointList;
        }
        // thickness and textureAngle are parsed as floats only when present; otherwise the model
        // keeps its earlier values.
        if (ContainsKey(subData, "thickness"))//厚度
        {
            model.thickness = float.Parse(subData["thickness"].ToString());
        }
        if (ContainsKey(subData, "textureAngle"))//纹理角度
        {
            model.textureAngle = float.Parse(subData["textureAngle"].ToString());
        }
        if (ContainsKey(subData, "parentId"))
        {
            model.parentId = Check_Json(subData, "parentId");
        }

        // A plank path may carry an outline, holes or both. The ParamPlankPath object is assigned
        // to the model only when at least one of them is found, and the same object receives both
        // parts.
        if (ContainsKey(subData, "paramPlankPath"))//是否有带孔数据
        {
            ParamPlankPath paramPlankPath = new ParamPlankPath();
            JsonData json_paramPlankPath = null;
            JsonData json_path = null;
            JsonData json_holes = null;

            if (ContainsKey(subData, "paramPlankPath"))
            {
                json_paramPlankPath = subData["paramPlankPath"];
                if (ContainsKey(json_paramPlankPath, "path"))
                {
                    json_path = json_paramPlankPath["path"];
                }
            }
            if (json_path != null)
            {
                paramPlankPath.path = ParamPath(json_path);
                model.paramPlankPath = paramPlankPath;
            }

            // Holes are read independently of the outline, so a plank with holes but no path still
            // gets a ParamPlankPath whose path is left at its default.
            if (json_paramPlankPath != null && ContainsKey(json_paramPlankPath, "holes"))
            {
                json_holes = json_paramPlankPath["holes"];
            }
            if (json_holes != null)
            {
                paramPlankPath.holes = ParamHoles(json_holes);
                model.paramPlankPath = paramPlankPath;
            }
        }

        // A loft path is a single path, parsed by the same reader as the plank outline.
        if (ContainsKey(subData, "paramLoftPath"))//波浪模型数据
        {
            JsonData json_paramLoftPath = null;

            if (ContainsKey(subData, "paramLoftPath"))
            {
                json_paramLoftPath = subData["paramLoftPath"];
            }
            if (json_paramLoftPath != null)
            {
                model.paramLoftPath = ParamPath(json_paramLoftPath);
            }
        }

        // The single profile replaces model.profile, while the profiles array below is appended to
        // model.profiles rather than replacing it, so reading into the same model twice adds those
        // profiles again.
        if (ContainsKey(subData, "profile"))//2025.2.19数据结构变更
        {
            JsonData profileData = subData["profile"];
            model.profile = ReadProfile(profileData);
        }

        if (ContainsKey(subData, "profiles"))//2025.2.17数据结构变更
        {
            JsonData profiles = subData["profiles"];
            for (int i = 0; i < profiles.Count; i++)
            {
                JsonData profileData = subData["profiles"][i];
                model.profiles.Add(ReadProfile(profileData));
            }
        }

        // Each edge becomes an Edges object appended to model.edges. start, end and length are
        // each optional and keep the Edges default when missing, but a start or end that is
        // present must carry both x and y.
        if (ContainsKey(subData, "edges"))//边线
        {
            JsonData edges_data = subData["edges"];
            for (int j = 0; j < edges_data.Count; j++)
            {
                JsonData edges = edges_data[j];
                Edges oneedges = new Edges();
                if (ContainsKey(edges, "start"))
                {
                    oneedges.start = new Vector2(float.Parse(edges["start"]["x"].ToString()), float.Parse(edges["start"]["y"].ToString()));
                }
                if (ContainsKey(edges, "end"))
                {
                    oneedges.end = new Vector2(float.Parse(edges["end"]["x"].ToString()), float.Parse(edges["end"]["y"].ToString()));
                }
                if (ContainsKey(edges, "length"))
                {
                    oneedges.length = float.Parse(edges["length"].ToString());
                }
                model.edges.Add(oneedges);
            }
        }

        if (ContainsKey(subData, "scaleHeight"))//高度
        {
            // scaleHeight is read as a float only when present.
            model.scaleHeight = float.Parse(subData["scaleHeight"].ToString());
        }
    }

    /// <summary>
    /// 解析profile
    /// </summary>
    /// <param name="profileJson"></param>
    Profile ReadProfile(JsonData profileJson)
    {
        // Builds a new Profile from one JSON node: text fields are null when absent, and
        // billOutput, available and onSale keep the Profile defaults unless present.
        Profile profile = new Profile();
        profile.obsProfileBrandGoodId = Check_Json(profileJson, "obsProfileBrandGoodId");
        profile.obsProfileAccountId = Check_Json(profileJson, "obsProfileAccountId");

        if (ContainsKey(profileJson, "billOutput"))
        {
            profile.billOutput = (bool)profileJson["billOutput"];
        }

        if (ContainsKey(profileJson, "available"))
        {
            profile.available = (bool)profileJson["available"];
        }
        profile.prodCatId = Check_Json(profileJson, "prodCatId");
        profile.brandGoodName = Check_Json(profileJson, "brandGoodName");
        profile.obsBrandGoodId = Check_Json(profileJson, "obsBrandGoodId");
        profile.obsAccountId = Check_Json(profileJson, "obsAccountId");
        profile.seriesTagName = Check_Json(profileJson, "seriesTagName");
        profile.brandName = Check_Json(profileJson, "brandName");

        if (ContainsKey(profileJson, "onSale"))
        {
            profile.onSale = (bool)profileJson["onSale"];
        }
        return profile;
    }

    private PathPath ParamPath(JsonData pathJson)
    {
        // Parses one path object into four lists plus the close flag. Each list starts empty, so a
        // missing key gives an empty list rather than null; a key that is present replaces the
        // placeholder with a list sized to its JSON array.
        PathPath path = new PathPath();

        List<ParamPoints> paramPoints = new List<ParamPoints>();
        List<ParamPathLines> paramPathLines = new List<ParamPathLines>();
        List<STVector2> resultPoints = new List<STVector2>();
        List<ParamPathLines> resultLines = new List<ParamPathLines>();

        if (ContainsKey(pathJson, "paramPoints"))
        {
            JsonData json_paramPoints = pathJson["paramPoints"];
            paramPoints = new List<ParamPoints>(json_paramPoints.Count);
            for (int i = 0; i < json_paramPoints.Count; i++)
            {
                // A control point without a position, or with only one of x and y, is placed at
                // (0,0) instead of failing.
                Vector2 position = Vector2.zero;
                if (ContainsKey(json_paramPoints[i], "position"))
                {
                    JsonData json_position = json_paramPoints[i]["position"];
                    if (ContainsKey(json_position, "x") && ContainsKey(json_position, "y"))
                    {
                        position = new Vector2(float.Parse(json_position["x"].ToString()), float.Parse(json_position["y"].ToString()));
                    }
                }

                // type is the only required member of a point: without it int.Parse receives null
                // and throws. The other attributes stay as text, possibly null, and are handed to
                // ParamPoints unchanged.
                int type = int.Parse(Check_JsonList(json_paramPoints, i, "type"));
                string cornerCutDistance = Check_JsonList(json_paramPoints, i, "cornerCutDistance");
                string radius = Check_JsonList(json_paramPoints, i, "radius");
                string offset = Check_JsonList(json_paramPoints, i, "offset");
                string clockwise = Check_JsonList(json_paramPoints, i, "clockwise");
                ParamPoints parampoints = new ParamPoints(position, type, cornerCutDistance, radius, offset, clockwise);
                paramPoints.Add(parampoints);
            }
        }

        if (ContainsKey(pathJson, "paramPathLines"))
        {
            JsonData json_paramPathLines = pathJson["paramPathLines"];
            paramPathLines = new List<ParamPathLines>(json_paramPathLines.Count);
            for (int i = 0; i < json_paramPathLines.Count; i++)
            {
                // Path lines and result lines share the ParamPathLines shape: type is required,
                // and the arc and ellipse attributes stay as text.
                int type = int.Parse(Check_JsonList(json_paramPathLines, i, "type"));
                string clockwise = Check_JsonList(json_paramPathLines, i, "clockwise");
                string minorArc = Check_JsonList(json_paramPathLines, i, "minorArc");
                string radius = Check_JsonList(json_paramPathLines, i, "radius");
                string ellipseA = Check_JsonList(json_paramPathLines, i, "ellipseA");
                string ellipseB = Check_JsonList(json_paramPathLines, i, "ellipseB");
                string ellipseCenterVector = Check_JsonList(json_paramPathLines, i, "ellipseCenterVector");
                ParamPathLines parampathlines = new ParamPathLines(type, clockwise, minorArc, radius, ellipseA, ellipseB, ellipseCenterVector);
                paramPathLines.Add(parampathlines);
            }
        }

        if (ContainsKey(pathJson, "resultPoints"))
        {
            JsonData json_resultPoints = pathJson["resultPoints"];
            resultPoints = new List<STVector2>(json_resultPoints.Count);
            for (int i = 0; i < json_resultPoints.Count; i++)
            {
                // Result points missing x or y are skipped, so resultPoints can be shorter than
                // the JSON array: three entries with the middle one lacking y give two points.
                if (ContainsKey(json_resultPoints[i], "x") && ContainsKey(json_resultPoints[i], "y"))
                {
                    STVector2 resultpoints = new STVector2(float.Parse(json_resultPoints[i]["x"].ToString()), float.Parse(json_resultPoints[i]["y"].ToString()));
                    resultPoints.Add(resultpoints);
                }
            }
        }

        if (ContainsKey(pathJson, "resultLines"))
        {
            JsonData json_resultLines = pathJson["resultLines"];
            resultLines = new List<ParamPathLines>(json_resultLines.Count);
            for (int i = 0; i < json_resultLines.Count; i++)
            {
                int type = int.Parse(Check_JsonList(json_resultLines, i, "type"));
                string clockwise = Check_JsonList(json_resultLines, i, "clockwise");
                string minorArc = Check_JsonList(json_resultLines, i, "minorArc");
                string radius = Check_JsonList(json_resultLines, i, "radius");
                string ellipseA = Check_JsonList(json_resultLines, i, "ellipseA");
                string ellipseB = Check_JsonList(json_resultLines, i, "ellipseB");
                string ellipseCenterVector = Check_JsonList(json_resultLines, i, "ellipseCenterVector");
                ParamPathLines paramPathLinesResult = new ParamPathLines(type, clockwise, minorArc, radius, ellipseA, ellipseB, ellipseCenterVector);
                resultLines.Add(paramPathLinesResult);
            }
        }

        // close is written only when present; otherwise it keeps the PathPath default.
        if (ContainsKey(pathJson, "close"))
        {
            path.close = (bool)pathJson["close"];
        }

        path.paramPoints = paramPoints;
        path.paramPathLines = paramPathLines;
        path.resultPoints = resultPoints;
        path.resultLines = resultLines;
        return path;
    }

    private List<PathPath> ParamHoles(JsonData pathJson)
    {
        // Parses an array of hole outlines by the same rules as ParamPath, one PathPath per array
        // element in JSON order; an empty array returns an empty list.
        List<PathPath> listParamPath = new List<PathPath>();
        for (int i = 0; i < pathJson.Count; i++)
        {
            // Each hole gets fresh lists, so no two holes share a list instance.
            PathPath path = new PathPath();
            List<ParamPoints> paramPoints = new List<ParamPoints>();
            List<ParamPathLines> paramPathLines = new List<ParamPathLines>();
            List<STVector2> resultPoints = new List<STVector2>();
            List<ParamPathLines> resultLines = new List<ParamPathLines>();

            if (ContainsKey(pathJson[i], "paramPoints"))
            {
                JsonData json_paramPoints = pathJson[i]["paramPoints"];
                paramPoints = new List<ParamPoints>(json_paramPoints.Count);
                for (int j = 0; j < json_paramPoints.Count; j++)
                {
                    Vector2 position = Vector2.zero;
                    if (ContainsKey(json_paramPoints[j], "position"))
                    {
                        JsonData json_position = json_paramPoints[j]["position"];
                        if (ContainsKey(json_position, "x") && ContainsKey(json_position, "y"))
                        {
                            position = new Vector2(float.Parse(json_position["x"].ToString()), float.Parse(json_position["y"].ToString()));
                        }
                    }

                    int type = int.Parse(Check_JsonList(json_paramPoints, j, "type"));
                    string cornerCutDistance = Check_JsonList(json_paramPoints, j, "cornerCutDistance");
                    string radius = Check_JsonList(json_paramPoints, j, "radius");
                    string offset = Check_JsonList(json_paramPoints, j, "offset");
                    string clockwise = Check_JsonList(json_paramPoints, j, "clockwise");
                    ParamPoints parampoints = new ParamPoints(position, type, cornerCutDistance, radius, offset, clockwise);
                    paramPoints.Add(parampoints);
                }
            }

            if (ContainsKey(pathJson[i], "paramPathLines"))
            {
                JsonData json_paramPathLines = pathJson[i]["paramPathLines"];
                paramPathLines = new List<ParamPathLines>(json_paramPathLines.Count);
                for (int j = 0; j < json_paramPathLines.Count; j++)
                {
                    int type = int.Parse(Check_JsonList(json_paramPathLines, j, "type"));
                    string clockwise = Check_JsonList(json_paramPathLines, j, "clockwise");
                    string minorArc = Check_JsonList(json_paramPathLines, j, "minorArc");
                    string radius = Check_JsonList(json_paramPathLines, j, "radius");
                    string ellipseA = Check_JsonList(json_paramPathLines, j, "ellipseA");
                    string ellipseB = Check_JsonList(json_paramPathLines, j, "ellipseB");
                    string ellipseCenterVector = Check_JsonList(json_paramPathLines, j, "ellipseCenterVector");
                    ParamPathLines parampathlines = new ParamPathLines(type, clockwise, minorArc, radius, ellipseA, ellipseB, ellipseCenterVector);
                    paramPathLines.Add(parampathlines);
                }
            }

            if (ContainsKey(pathJson[i], "resultPoints"))
            {
                JsonData json_resultPoints = pathJson[i]["resultPoints"];
                resultPoints = new List<STVector2>(json_resultPoints.Count);
                for (int j = 0; j < json_resultPoints.Count; j++)
                {
                    // As in ParamPath, result points lacking x or y are skipped.
                    if (ContainsKey(json_resultPoints[j], "x") && ContainsKey(json_resultPoints[j], "y"))
                    {
                        STVector2 resultpoints = new STVector2(float.Parse(json_resultPoints[j]["x"].ToString()), float.Parse(json_resultPoints[j]["y"].ToString()));
                        resultPoints.Add(resultpoints);
                    }
                }
            }

            if (ContainsKey(pathJson[i], "resultLines"))
            {
                JsonData json_resultLines = pathJson[i]["resultLines"];
                resultLines = new List<ParamPathLines>(json_resultLines.Count);
                for (int j = 0; j < json_resultLines.Count; j++)
                {
                    int type = int.Parse(Check_JsonList(json_resultLines, j, "type"));
                    string clockwise = Check_JsonList(json_resultLines, j, "clockwise");
                    string minorArc = Check_JsonList(json_resultLines, j, "minorArc");
                    string radius = Check_JsonList(json_resultLines, j, "radius");
                    string ellipseA = Check_JsonList(json_resultLines, j, "ellipseA");
                    string ellipseB = Check_JsonList(json_resultLines, j, "ellipseB");
                    string ellipseCenterVector = Check_JsonList(json_resultLines, j, "ellipseCenterVector");
                    ParamPathLines paramPathLinesResult = new ParamPathLines(type, clockwise, minorArc, radius, ellipseA, ellipseB, ellipseCenterVector);
                    resultLines.Add(paramPathLinesResult);
                }
            }

            if (ContainsKey(pathJson[i], "close"))
            {
                path.close = (bool)pathJson[i]["close"];
            }

            path.paramPoints = paramPoints;
            path.paramPathLines = paramPathLines;
            path.resultPoints = resultPoints;
            path.resultLines = resultLines;
            listParamPath.Add(path);
        }
        return listParamPath;

    }
}
