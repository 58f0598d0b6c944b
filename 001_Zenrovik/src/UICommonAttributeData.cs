/*
 * Holds the settings for a shared attribute window: the constructor copies its arguments into
 * public fields and parses the placement id string into an int, while PartContent and AttrData
 * describe a part's chosen attributes keyed by AttrType.
 */
using System;
using System.Collections.Generic;
using static EnumList;
using MessageDef;
using UnityEngine;

public class UICommonAttributeData : UIData
{
    public UICommonAttributeData(bool _mClean, string _nameText = null, bool _isOnhandel = false, OnEditorAttribute _horData = null, PartContent _styleCotent = null, MessageDef.OnEditHandle _styleHanle = null, OnCloseWindow closeFunc = null, string _putPoID = "0", ParaAttr _parAttr = null)
    {
        mClean = _mClean;
        // A null name leaves nameText at its default instead of overwriting it.
        if (_nameText != null)
        {
            nameText = _nameText;
        }
        styleContent = _styleCotent;
        horData = _horData;

        // With mClean the flag is copied as given; otherwise only a true value is copied.
        if (mClean)
        {
            isOnhandel = _isOnhandel;
        }
        else
        {
            if (_isOnhandel)
            {
                isOnhandel = _isOnhandel;
            }
        }

        m_ParaAttr = _parAttr;
        CloseFunc = closeFunc;
        // Int32.Parse throws on a null or non-numeric string; the default "0" gives 0.
        m_putPoID = Int32.Parse(_putPoID);
    }

    public delegate void OnCloseWindow();

    public string nameText { get; set; }
    public float[] attrValue;
    public float width;
    public float depth;
    public float hight;
    public float angle;
    public float offground;
    public PartContent styleContent;

    public OnEditorAttribute horData;
    public bool mClean;
    public bool isOnhandel;
    public int m_putPoID;
    public bool m_AngularLine;
    public string m_KickingHeight;

    public ParaAttr m_ParaAttr;

    public OneSubModels m_model;

    public UICommonAttributeData.OnCloseWindow CloseFunc { get; private set; }
}

public class PartContent
{
    public PartType type;
    /// <summary>
    /// One AttrData per attribute type, so setting a type again replaces its entry.
    /// </summary>
    public Dictionary<AttrType, AttrData> attrDic = new Dictionary<AttrType, AttrData>();
}

public class AttrData
{
    public string id;
    public Texture2D texture2D;
    public string name;
    public int index;
    public GameObject obj;
}
