/*
 * Builds a horizontal toolbar from the map of tool types to callbacks that Init receives. Start
 * walks the map and adds one button per entry under the "Bg" child. By type, each button is
 * text-only, image with text, or image-only, and it is placed at a running x offset and wired to
 * the entry's action. The final offset then sets the background width, and the panel moves to the
 * supplied position. Init must run before Start, because Start reads both mMyData and m_poX.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UITools : UIBase {

    private UIToolsData mMyData;

    private Transform m_parentTrans;

    private int m_poX;
    public override bool Init( object data )
    {
        mMyData = data as UIToolsData;

        // Left padding for the first button; each button advances this offset by its own width.
        m_poX = 10;
        
        return true;
    }

    protected override void Start()
    {
        base.Start();

        m_parentTrans = gameObject.transform.Find("Bg");

        // Buttons appear left to right in the order the dictionary enumerates its entries.
        foreach (var item in mMyData.m_toolsData)
        {
            ToolTypes temp_type = item.Key;
            GameObject Clone;
            if(temp_type == ToolTypes.m_2d || temp_type == ToolTypes.m_3d)
            {
                Clone = Singleton<UIManager>.Instance.AddPrefabs(m_parentTrans, "Tools/tools_text", Vector3.one);
                Clone.transform.localPosition = new Vector3(m_poX, 0, 0);
                Clone.GetComponent<Text>().text = TypeNames(temp_type);
                // Example: a 2D entry followed by a MaterialReplace entry sits at x 10 and x 43,
                // leaving the offset at 133.
                m_poX += 33;
            }
            else if (temp_type == ToolTypes.MaterialReplace)
            {
                Clone = Singleton<UIManager>.Instance.AddPrefabs(m_parentTrans, "Tools/tools_ImgText", Vector3.one);
                Clone.transform.localPosition = new Vector3(m_poX, 0, 0);
                Clone.transform.Find("Text").GetComponent<Text>().text = TypeNames(temp_type);
                Clone.transform.Find("Image").GetComponent<RawImage>().texture = TypeNamesToTexture(temp_type);
                m_poX += 90;
            }
            else
            {
                Clone = Singleton<UIManager>.Instance.AddPrefabs(m_parentTrans, "Tools/tools_img", Vector3.one);
                Clone.transform.localPosition = new Vector3(m_poX, 0, 0);
                Clone.GetComponent<RawImage>().texture = TypeNamesToTexture(temp_type);
                m_poX += 33;
            }

          
            // Each foreach iteration has its own item variable, so every button calls the action
            // of its own entry.
            Clone.GetComponent<Button>().onClick.AddListener(() => { item.Value(); });
        }
        // The width is the final offset, which includes the leading padding; with the example
        // above the background becomes 133 by 41.
        m_parentTrans.GetComponent<RectTransform>().sizeDelta = new Vector3(m_poX, 41);
        gameObject.transform.localPosition = mMyData.m_v3;
    }
    /// <summary>
    /// Types other than 3D, 2D and MaterialReplace get an empty label.
    /// </summary>
    public string TypeNames( ToolTypes m_type )
    {
        string strs = "";
        if(m_type == ToolTypes.m_3d)
        {
            strs = "3D";
        }else if(m_type == ToolTypes.m_2d)
        {
            strs = "2D";
        }else if(m_type == ToolTypes.MaterialReplace)
        {
            strs = "材质编辑";
        }
        return strs;
    }
    /// <summary>
    /// Picks the ToolsIcon texture name for the type; any type not listed passes an empty name to
    /// LoadTexture.
    /// </summary>
    public Texture TypeNamesToTexture(ToolTypes m_type)
    {
        string strs = "";
        if(m_type == ToolTypes.MaterialReplace)
        {
            strs = "m_material";
        }else if(m_type == ToolTypes.Rotation)
        {
            strs = "m_rotating";
        }else if(m_type == ToolTypes.Cleans)
        {
            strs = "m_cleans";
        }else if (m_type == ToolTypes.Tips)
        {
            strs = "m_tip";
        }
        else if (m_type == ToolTypes.Del)
        {
            strs = "m_del";
        }
        else if (m_type == ToolTypes.Move)
        {
            strs = "m_move";
        }
        else if (m_type == ToolTypes.Copy)
        {
            strs = "m_copy";
        }
        else if (m_type == ToolTypes.Bodaoxian)
        {
            strs = "m_bodaoxian";
        }
        else if (m_type == ToolTypes.Yaoxian)
        {
            strs = "m_yaoxian";
        }

        return CommonUtils.LoadTexture(CommonUtils.ImageType.ToolsIcon, strs);
    }
}




/// <summary>
/// Carries the tool-to-callback map and the local position that UITools reads in Start.
/// </summary>
public class UIToolsData : UIData
{
    public Dictionary<ToolTypes, Action> m_toolsData;
    public Vector3 m_v3;
    public UIToolsData(Dictionary<ToolTypes, Action> _toolsData,Vector3 _v3)
    {
        m_toolsData = _toolsData;
        m_v3 = _v3;
    }
}
