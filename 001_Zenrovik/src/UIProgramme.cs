/*
 * Builds a scrollable picker of brick patterns. Start stacks three labelled sections (single,
 * double and multi brick) down the content, sizes the scroll content to their total height, then
 * fills each section's grid with one toggle per pattern name. LoadItem gives each toggle a label
 * from the matching name list, a sprite loaded by index, the grid's ToggleGroup and a numeric id
 * from a range per section. When a toggle turns on, OnTogg copies its sprite into a standalone
 * texture and sends it, with the id as a ProgramMapType, either as a message or to a HouseDeco
 * coroutine.
 */
using DG.Tweening;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIProgramme : UIBase
{
    public Transform singGrid;
    public Transform doubleGrid;
    public Transform manyGrid;
    public Transform bodaGrid;

    public Transform m_singTrans;
    public Transform m_doubleTrans;
    public Transform m_manyTrans;
    public Transform m_bodaTrans;
    public RectTransform m_cotent;
    /// <summary>
    /// Item counts per section. Start sets them to 5, 24 and 62, the lengths of the three name
    /// lists, and LoadItem indexes those lists with every value below them, so a larger count would
    /// throw.
    /// </summary>
    private int m_sing;
    private int m_double;
    private int m_many;

    /// <summary>
    /// Label for each single-brick toggle; index i also selects sprite m_singleBrick_i and id i +
    /// 1, and the other two lists map the same way.
    /// </summary>
    private List<string> m_itemSingConfig = new List<string>()
        {
            "连续直铺",
            "工字铺",
            "旋风铺",
            "六角铺",
            "三六九铺"
        };

    private List<string> m_itemDoubleConfig = new List<string>()
    {
        "风车铺",
        "大砖嵌小砖",
        "编织铺",
        "三角形铺法",
        "间隔铺",
        "交错铺",
        "错位铺",
        "三角形铺法2",
        "风车铺2",
        "大砖嵌小砖2.1",
        "星光璀璨",
        "梯子铺（双）",
        "大砖嵌小砖2.2",
        "平行错位2.1",
        "井字铺法2.1",
        "紧紧相依",
        "平行铺1.1",
        "梯子铺3",
        "人字拼2",
        "人字拼4",
        "横竖拼",
        "双拼工字铺1",
        "双拼工字铺2",
        "星形砖-圆角砖",
    };

    private List<string> m_itemMultConfig = new List<string>()
    {
        "大砖嵌小砖3.1 ",
        "大砖嵌小砖3.2",
        "大砖嵌小砖3.3",
        "大砖嵌小砖3.4",
        "立体砖",
        "平行铺3.5.1.1",
        "鱼骨拼",
        "风车铺3.1",
        "风车铺3.2",
        "井字铺3.1",
        "梯子铺2",
        "紧紧相依2",
        "人字拼3",
        "横竖拼2",
        "平行铺7.1",
        "紧紧相依3",
        "人字拼1",
        "横竖铺3",
        "风车铺8",
        "横竖铺4",
        "大砖嵌小三角砖",
        "风车铺3",
        "风车铺4",
        "风车铺7",
        "风车铺嵌小砖3.4.4.8",
        "交错铺2.1.1",
        "交错铺2.2.2",
        "交错铺2.4.2",
        "交错铺2.8.1",
        "交错铺2.8.2",
        "交错铺3.2.2.2",
        "紧紧相依4",
        "星光璀璨2",
        "魔方2.1.1",
        "魔方2.4.1",
        "魔方2.4.6",
        "魔方2.5.3",
        "魔方3.1.1.1",
        "魔方3.1.8.4",
        "魔方3.2.2.1",
        "魔方3.4.1.1",
        "魔方3.8.12.2",
        "魔方3.9.8.4",
        "魔方4.1.1.1.1",
        "魔方-矩形1",
        "魔方-矩形2",
        "平行铺2.2.1",
        "平行铺4.1.1.1.1",
        "三角形铺法3",
        "三角形嵌小砖3.1.2.2",
        "三角形嵌小砖3.2.2.1",
        "三角形嵌小砖3.4.4.2",
        "三位一体",
        "三位一体2",
        "梯子铺4",
        "梯子铺5 ",
        "梯子铺6",
        "梯子铺7",
        "梯子铺8",
        "梯子铺9",
        "梯子铺10",
        "平行铺2.2.3 ",
    };

    public override bool Init(object data)
    {
        return true;
    }

    protected override void Start()
    {
        base.Start();
        m_sing = 5;
        m_double = 24;
        m_many = 62;
        m_textValuer = m_singTrans.localPosition.x;
        m_gridValue = singGrid.localPosition.x;
        m_singIndex = -40;
        m_singTrans.localPosition = new Vector3(m_textValuer, m_singIndex);
        // Layout trace with m_singIndex at -40: the single header sits at -40 and its grid at -80.
        // OnPo(5) adds -430, putting the double header at -510 and its grid at -550. OnPo(24) adds
        // -1690, putting the multi header at -2240 and its grid at -2280. OnPo(62) adds -4350,
        // ending at -6630.
        m_PoY = 2 * m_singIndex;
        singGrid.localPosition = new Vector3(m_gridValue, m_PoY);
        m_PoY += OnPo(m_sing);
        m_doubleTrans.localPosition = new Vector3(m_textValuer, m_PoY);
        m_PoY += m_singIndex;
        doubleGrid.localPosition = new Vector3(m_gridValue, m_PoY);
        m_PoY += OnPo(m_double);
        m_manyTrans.localPosition = new Vector3(m_textValuer, m_PoY);
        m_PoY += m_singIndex;
        manyGrid.localPosition = new Vector3(m_gridValue, m_PoY);
        m_PoY += OnPo(m_many);
        m_bodaTrans.gameObject.SetActive(false);
        // Content height is the absolute final offset, 6630 with the current counts, so the scroll
        // view reaches the last row.
        m_cotent.sizeDelta = new Vector2(m_cotent.sizeDelta.x, Math.Abs(m_PoY));
        for (int i = 0; i < m_sing; i++)
        {
            LoadItem(DrickType.singDrick, i, singGrid.transform);
        }
        for (int i = 0; i < m_double; i++)
        {
            LoadItem(DrickType.doubleDrick, i, doubleGrid.transform);
        }
        for (int i = 0; i < m_many; i++)
        {
            LoadItem(DrickType.manyDrick, i, manyGrid.transform);
        }
    }

    /// <summary>
    /// m_PoY is the running y cursor for the layout; m_singIndex is both the first header's offset
    /// and the gap added between sections.
    /// </summary>
    private float m_textValuer;
    private float m_gridValue;
    private int m_singIndex;
    private int m_PoY;

    /// <summary>
    /// Height of a grid laid out two items per row: rows = ceil(count / 2), each row 110 tall with
    /// 30 between rows, plus the -40 gap. Example: 5 items give 3 rows, so -(330 + 60) - 40 = -430.
    /// </summary>
    private int OnPo(int m_count)
    {
        int total = m_count / 2;
        if (m_count % 2 != 0)
        {
            total += 1;
        }
        return -(total * 110 + (total - 1) * 30) + m_singIndex;
    }

    private void LoadItem(DrickType type, int index, Transform trans)
    {
        Debug.Log("进");
        GameObject item = UIManager.Instance.AddPrefabs(trans, "brickItem", Vector3.one);
        Text label = item.transform.Find("Background/Label").GetComponent<Text>();
        string _text = "";
        item.SetActive(true);
        BrickItem _item = item.GetComponent<BrickItem>();
        string URL = "";
        int id = 0;
        // Ids fall in separate ranges per section, starting at 1, 101, 201 and 301; OnTogg casts
        // them straight to ProgramMapType.
        if (type == DrickType.singDrick)
        {
            id = index + 1;
            _text = m_itemSingConfig[index];
            URL = "m_singleBrick_" + index;
        }
        else if (type == DrickType.doubleDrick)
        {
            id = index + 101;
            _text = m_itemDoubleConfig[index];
            URL = "m_brick_" + index;
        }
        else if (type == DrickType.manyDrick)
        {
            id = index + 201;
            _text = m_itemMultConfig[index];
            URL = "m_multiBrick_" + index;
        }
        else if (type == DrickType.bodaDrick)
        {
            id = index + 301;
            URL = "m_waveLine_" + index;
            if (index == 0)
            {
                _text = "无角砖";
            }
            else
            {
                _text = "有角砖";
            }

        }
        CommonUtils.LoadSprite(_item.Img, CommonUtils.ImageType.brick, URL);
        // Sharing the grid's ToggleGroup keeps one pattern per section selected.
        _item.togg.group = trans.GetComponent<ToggleGroup>();
        label.text = _text;
        // Reset happens before the listener is attached, so it does not reach OnTogg.
        item.GetComponent<Toggle>().isOn = false;
        // type and id are captured per item, so the shared handler knows which pattern was picked.
        _item.togg.onValueChanged.AddListener((a) =>
        {
            OnTogg(_item.togg, type, id);
        });
    }

    private void OnTogg(Toggle togg, DrickType type, int id)
    {
        Debug.Log(togg.gameObject);
        // A toggle turning off, including when the group deselects the previous pick, does
        // nothing.
        if (togg.isOn)
        {
            Sprite f = togg.GetComponent<BrickItem>().Img.sprite;
            Texture2D t = null;

            Texture2D img = new Texture2D((int)f.rect.width, (int)f.rect.height);
            Texture2D _temp = new Texture2D((int)f.rect.width, (int)f.rect.height);
            // Copies only the sprite's rectangle out of its source texture, so the receiver gets a
            // texture holding just this pattern; GetPixels requires that source texture to be
            // readable.
            Color[] c = f.texture.GetPixels((int)f.textureRect.x, (int)f.textureRect.y,
                                                          (int)f.textureRect.width, (int)f.textureRect.height);
            _temp.SetPixels(c);
            _temp.Apply();
            t = _temp;
            EnumList.ProgramMapType _type = EnumList.ProgramMapType.none;
            _type = (EnumList.ProgramMapType)id;
            // Wave-line items go out as a message; every other section goes through
            // HouseDeco.OnItemClick run as a coroutine.
            if (type == DrickType.bodaDrick)
            {
                MessageInterface<MessageDef.OnProgrammeBoDaXian>.Dispatch(new MessageDef.OnProgrammeBoDaXian()
                {
                    arg_type = _type,
                    arg_texrure = t
                });
            }
            else
            {
                SystemEvt.StartCoroutineAction(HouseDeco.OnItemClick(
                  new MessageDef.OnProgrammeType()
                  {
                      arg_type = _type,
                      arg_texrure = t
                  }
                ));
            }
        }
    }
}
