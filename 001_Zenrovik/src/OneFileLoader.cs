using DG.Tweening;
using LitJson;
using netDxf.Entities;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
/// <summary>
/// Holds one node of a model tree. The subModels field holds its children, and parentModel can
/// point back to its parent, so code that walks the tree may need to follow links in both
/// directions. The vector fields default to zero, and the collection fields start as empty
/// instances, so they are non-null unless something reassigns them.
/// </summary>
public class OneSubModels : UIData
{
    public string modelName;
    public string textureName;
    public bool accessoryModel;
    public Vector3 boxSize;
    public Vector3 realboxSize;
    public string modelBrandGoodName;
    public string obsModelAccountId;
    public string obsTextureAccountId;
    public bool modelAvailable;
    public bool textureAvailable;
    public SubModelsModelCostInfo modelCostInfo;
    public string textureObsBrandGoodId;
    public Vector3 scale;
    public Vector3 position;
    public int prodCatId;
    public bool ignore;
    public bool deleted;
    public Vector3 center;
    public string modelInstanceId;
    public string obsBrandGoodId;
    public Vector3 rotate;
    /// <summary>
    /// Nothing in this class sets this back-reference, so it stays null until other code assigns
    /// it.
    /// </summary>
    public OneSubModels parentModel;
    public bool needQuotation;
    public bool billOutput;
    public bool displayInCostList;
    public int modelTypeId;
    public Vector3 absPosition;
    public Vector3 absRotation;
    public Vector3 absRotationDegree;
    public Vector3 realPositon;
    public int globalInvokedPositionTypeId;
    public string originalModelName;
    public Vector3 size;
    public string id;
    public List<Vector2> points;
    public float thickness;
    public ParamPlankPath paramPlankPath;
    public float textureAngle;
    public PathP path;
    public string posXformula;
    public string posYformula;
    public string posZformula;
    public string rotateXformula;
    public string rotateYformula;
    public string rotateZformula;
    public string heightformula;
    public string widthformula;
    public string depthformula;
    public ParaModel paraData;
    public JsonData allData;
    public string parentId;
    public PathPath paramLoftPath;
    public Profile profile;
    public Vector3 rotateDegree;
    public float scaleHeight;
    /// <summary>
    /// These maps are keyed by string. Dictionary.Add throws if the key already exists, while the
    /// indexer silently overwrites the existing entry.
    /// </summary>
    public Dictionary<string, UIEditorAttrPanelDataItem> parameters = new Dictionary<string, UIEditorAttrPanelDataItem>();
    public Dictionary<string, UIEditorAttrPanelDataItem> ignoreParameters = new Dictionary<string, UIEditorAttrPanelDataItem>();

    public Dictionary<string, UIEditorAttrPanelDataItem> constParameters = new Dictionary<string, UIEditorAttrPanelDataItem>();
    /// <summary>
    /// This list holds the node's children. OneSubModelsOutput.subModels holds the same kind of
    /// tree, but with the output type.
    /// </summary>
    public List<OneSubModels> subModels = new List<OneSubModels>();
    public List<OneSubModels> JieGouModels = new List<OneSubModels>();
    public List<OneSubModels> allAttriModels = new List<OneSubModels>();
    public Vector3 offSetPos = Vector3.zero;
    public Vector3 realsize = Vector3.zero;
    public Dictionary<string, string> calculatordic = new Dictionary<string, string>();
    public List<Profile> profiles = new List<Profile>();
    public List<Edges> edges = new List<Edges>();

}
/// <summary>
/// Length is a stored field and is not derived from start and end here, so moving an endpoint does
/// not update it.
/// </summary>
public class Edges
{
    public Vector2 start;
    public Vector2 end;
    public float length;
}
public class ParaModel
{
    /// <summary>
    /// The constructor does not set resource, so it stays null until it is assigned.
    /// </summary>
    public JsonData resource;
    public string partnerOrder;
    public string designData;
    public string assemblyModels;
    public string auditDesignOrders;
    public String auditOrder;
    public String toolTypes;
    /// <summary>
    /// The six strings are copied into fields in argument order. All the parameters share the type
    /// string, so a call with swapped arguments still compiles and fills the wrong fields.
    /// </summary>
    public ParaModel(string spartnerOrder, string sdesignData, string sassemblyModels, string sauditDesignOrders, String sauditOrder, String stoolTypes)
    {
        partnerOrder = spartnerOrder;
        designData = sdesignData;
        assemblyModels = sassemblyModels;
        auditDesignOrders = sauditDesignOrders;
        auditOrder = sauditOrder;
        toolTypes = stoolTypes;
    }
}

/// <summary>
/// All four lists start as null rather than empty, so readers must check for null before iterating.
/// The close flag starts as false.
/// </summary>
public class PathPath
{
    public List<ParamPoints> paramPoints = null;
    public List<ParamPathLines> paramPathLines = null;
    public List<STVector2> resultPoints = null;
    public List<ParamPathLines> resultLines = null;
    public bool close = false;
}
public class ParamPoints
{
    public STVector2 position;
    public int type;
    public string cornerCutDistance;
    public string radius;
    public string offset;
    public string clockwise;
    /// <summary>
    /// Only position is converted, from floats to strings through STVector2; the other values are
    /// stored as the given strings. For example, v2 = (3, 4.5) gives position.x "3" and position.y
    /// "4.5" under a culture that uses a dot as the decimal separator.
    /// </summary>
    public ParamPoints(Vector2 v2, int ty, string cor, string radi, string offs, string clo)
    {
        position = new STVector2(v2.x, v2.y);
        type = ty;
        cornerCutDistance = cor;
        radius = radi;

        offset = offs;
        clockwise = clo;
    }
}
public class ParamPathLines
{
    public int type;
    public string clockwise;
    public string minorArc;
    public string radius;
    public string ellipseA;
    public string ellipseB;
    public string ellipseCenterVector;
    public ParamPathLines(int ty, string clo, string minor, string radi, string elliA, string elliB, string elliCV)
    {
        type = ty;
        clockwise = clo;
        minorArc = minor;
        radius = radi;
        ellipseA = elliA;
        ellipseB = elliB;
        ellipseCenterVector = elliCV;
    }
}

public class PathP
{
    public List<ParamPathLines> pathLines = null;
    public List<STVector2> points = null;

    /// <summary>
    /// pathLines keeps the caller's list reference, so later changes to that list show through
    /// here.
    /// </summary>
    public PathP(List<ParamPathLines> pathL, List<Vector2> ps)
    {
        pathLines = pathL;
        // A null or empty ps leaves points as null, not as an empty list.
        if (ps != null && ps.Count > 0)
        {
            List<STVector2> l = new List<STVector2>();
            // Each Vector2 becomes an STVector2 in the same order. For example, [(0,0),(100,0)]
            // gives two entries whose x values are "0" and "100".
            for (int i = 0; i < ps.Count; i++)
            {
                var c = new STVector2(ps[i].x, ps[i].y);
                l.Add(c);
            }
            points = l;
        }
    }
}
public class OptionValues
{
    public string ignore;
    public string name;
    public string value;
    public OptionValues(string ign, string nm, string vlu)
    {
        ignore = ign;
        name = nm;
        value = vlu;
    }
}
public class STVector3
{
    public string x;
    public string y;
    public string z;
    /// <summary>
    /// Each float goes through ToString() using the current culture, so the decimal separator
    /// depends on the machine's settings. For example, 1.5f becomes "1,5" under a culture that
    /// writes decimals with a comma.
    /// </summary>
    public STVector3(float sx, float sy, float sz)
    {
        x = sx.ToString();
        y = sy.ToString();
        z = sz.ToString();
    }
}

public class STFormula3
{
    public string x;
    public string y;
    public string z;
    /// <summary>
    /// Unlike STVector3, this takes the strings as given with no float conversion, so it can carry
    /// text that is not a number. OneSubModelsOutput uses it for boxSize, absPosition and
    /// absRotation.
    /// </summary>
    public STFormula3(string sx, string sy, string sz)
    {
        x = sx;
        y = sy;
        z = sz;
    }
}

public class STVector2
{
    public string x;
    public string y;
    /// <summary>
    /// This uses the same culture-dependent float-to-string conversion as STVector3, but for two
    /// axes.
    /// </summary>
    public STVector2(float sx, float sy)
    {
        x = sx.ToString();
        y = sy.ToString();
    }
}
/// <summary>
/// 在线设计数据
/// </summary>
public class Formulas
{
    public string posXformula;
    public string posYformula;
    public string posZformula;
    public string rotateXformula;
    public string rotateYformula;
    public string rotateZformula;
    public string heightformula;
    public string widthformula;
    public string depthformula;
    /// <summary>
    /// The arguments go position x, y, z, then rotation x, y, z, then height, width, depth. All
    /// nine are strings, so a reordered call compiles and stores values in the wrong fields without
    /// any warning.
    /// </summary>
    public Formulas(string posx, string posy, string posz, string rotatex, string rotatey, string rotatez, string height, string width, string depth)
    {
        posXformula = posx;
        posYformula = posy;
        posZformula = posz;
        rotateXformula = rotatex;
        rotateYformula = rotatey;
        rotateZformula = rotatez;
        heightformula = height;
        widthformula = width;
        depthformula = depth;
    }
}

/// <summary>
/// This is the string-based counterpart of OneSubModels. Vector fields become STVector3 or
/// STFormula3, floats such as thickness become strings, the parameter dictionaries become lists,
/// and children nest as this same type. There is no parentModel field, so this tree only links
/// downward.
/// </summary>
public class OneSubModelsOutput//显示的数据结构
{
    public string modelName;
    public string textureName;
    public bool accessoryModel;
    public STFormula3 boxSize;
    public string modelBrandGoodName;
    public string obsModelAccountId;
    public string obsTextureAccountId;
    public bool modelAvailable;
    public bool textureAvailable;
    public SubModelsModelCostInfo modelCostInfo;
    public string textureObsBrandGoodId;
    public STVector3 scale;
    public STVector3 position;
    public int prodCatId;
    public bool ignore;
    public bool deleted;
    public STVector3 center;
    public string modelInstanceId;
    public string obsBrandGoodId;
    public STVector3 rotate;
    public bool needQuotation;
    public bool billOutput;
    public bool displayInCostList;
    public int modelTypeId;
    public STFormula3 absPosition;
    public STFormula3 absRotation;
    public STVector3 absRotationDegree;
    public int globalInvokedPositionTypeId;
    public string originalModelName;
    public STVector3 size;
    public string id;
    public List<STVector2> points;
    public string thickness;
    public ParamPlankPath paramPlankPath;
    public string textureAngle;
    public PathP path;
    /// <summary>
    /// These are lists, unlike the dictionaries in OneSubModels. Nothing here prevents duplicate
    /// items, and the insertion order is kept.
    /// </summary>
    public List<UIEditorAttrPanelDataItem> parameters = new List<UIEditorAttrPanelDataItem>();
    public List<UIEditorAttrPanelDataItem> ignoreParameters = new List<UIEditorAttrPanelDataItem>();
    public List<OneSubModelsOutput> subModels = new List<OneSubModelsOutput>();//出参
}

/// <summary>
/// Here prodCatId is a string, while OneSubModels.prodCatId is an int, so comparing the two needs a
/// conversion.
/// </summary>
public class Profile
{
    public string obsProfileBrandGoodId;
    public string obsProfileAccountId;
    public bool billOutput;
    public bool available;
    public string prodCatId;
    public string brandGoodName;
    public string obsBrandGoodId;
    public string obsAccountId;
    public string seriesTagName;
    public string brandName;
    public bool onSale;
}
