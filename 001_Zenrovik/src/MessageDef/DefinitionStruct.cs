/**
 *  DefinitionStruct.cs
 *  声明带Json 或者 其他数据解析的结构
 */
using UnityEngine;
using System.Collections.Generic;
using static ModelAttribute_Struc;
using static EnumList;

namespace MessageDef
{
    #region 数据绑定相关结构
    
    /// <summary>
    /// Per-parameter binding entry; arg_value starts at -1, while the other fields take their type
    /// defaults.
    /// </summary>
    public class ParaName
    {
        public AdvParameters arg_parame;
        public Vector2 arg_IntervalValue;
        public int arg_value = -1;
        public bool arg_onLock;
        public int arg_index;
        public bool arg_flag;

    }

    public class OnEditorFloorTile
    {
        public GameObject arg_obj;
        public float arg_x;
        public float arg_y;
        public float arg_angle;
        public bool arg_ison;
        public AlignmentType arg_alignMent;
    }

    public class OnEditorWidthTile
    {
        public GameObject arg_obj;
        public float arg_width;
    }

    /// <summary>
    /// Carries current size values plus Vector2 counterparts for width, depth, height and
    /// offground; offground defaults to 0 here but to -1 in OnEditorAttribute.
    /// </summary>
    public class OnYZAttribute
    {
        public GameObject curObj_;
        public Vector3 position;
        public Vector3 attchPoint;
        public Vector3 scale;
        public float width;
        public float depth;
        public float hight;
        public float angle;
        public float offground;
        public Vector2 arg_width;
        public Vector2 arg_depth;
        public Vector2 arg_hight;
        public Vector2 arg_offground;
        public bool arg_onLock;
        public AttributeEditType editType;
        public AttributeModelType modelType;
        public bool ratio;
    }

    /// <summary>
    /// Stores min, max and value side by side; nothing in the class keeps arg_value between them.
    /// </summary>
    public class OnAttrData
    {
        public float arg_maxValue;
        public float arg_minValue;
        public float arg_value;
        public bool arg_onLock;
    }
  
    public class OnAttr
    {
        public AttrNameType arg_type;
        public bool arg_ison;
        /// <summary>
        /// Not initialised, so it stays null until a list is assigned.
        /// </summary>
        public List<OnAttrData> arg_AttrData;
    }

    public class CustomVariablesMaskData
    {
        public CustomVariables_mask arg_mask;
        public float arg_maxValue;
        public float arg_minValue;
        public float arg_value;
        public Texture arg_Texture;
    }

    public class OnEditorAttribute
    {
        public bool arg_ison;
        public float width;
        public float depth;
        public float hight;
        public float angle;
        public Vector2 arg_width;
        public Vector2 arg_depth;
        public Vector2 arg_hight;
        /// <summary>
        /// Starts at -1 rather than 0, unlike the offground fields of OnYZAttribute and
        /// OnOffground.
        /// </summary>
        public float offground = -1.0f;
        public bool arg_onLock;
    }

    public class ParaAttr
    {
        /// <summary>
        /// A new instance has an empty map rather than null; Dictionary.Add throws on a repeated
        /// AdvParameters key, while indexer assignment replaces the entry.
        /// </summary>
        public Dictionary<AdvParameters, ParaName> attrDic = new Dictionary<AdvParameters, ParaName>();
    }

    public class OnEditHandle
    {
        public GameObject arg_obj;
        public YiGuiSystem.AnZhuangPosition arg_position;
        public YiGuiSystem.AnZhuangStyle arg_dir;
        public Texture2D arg_rawImg;	//按钮coverImage
        public int arg_angle;
        public Vector2 arg_dist;
        public int arg_id;
        public EditHandleType arg_type;
        /// <summary>
        /// Separate from arg_type: arg_type holds an EditHandleType, this holds a PartType.
        /// </summary>
        public PartType type;
    }
    #endregion
    #region 挂点专用结构
    public class OnOffground
    {
        public float offground;
    }
    #endregion
}
