/*
 * Turns clicks on this lighting panel into new Light objects in the room scene. Start hooks up
 * every button and toggle. Template toggles pass their index and state to RenderSet.OnTemplate.
 * Base-light and spotlight toggles build lights from prefabs under Resources. Each new light is
 * parented under one holder object, created on first use beneath RenderLights' in-room parent.
 * Every switch-on adds another light, so lights build up as children of that holder, and nothing
 * in this class removes them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using BRAMENIA;

/// <summary>
/// 自定义光源设置
/// </summary>
public class UICustomLightSource : UIBase
{
    #region 各类自定义按钮
    /// <summary>
    /// 太阳设置
    /// </summary>
    public Button m_sunSettingBtn;
    /// <summary>
    /// 模板
    /// </summary>
    public Toggle[] m_Template;
    /// <summary>
    /// 底光
    /// </summary>
    public Toggle[] m_Baseight;
    /// <summary>
    /// 射灯
    /// </summary>
    public Toggle[] m_IesLight;
    /// <summary>
    /// 开启太阳光
    /// </summary>
    public Toggle m_sunTogg;
    #endregion
    #region 初始化
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public override bool Init(object data)
    {
        return true;
    }
    #endregion
    #region 
    /// <summary>
    /// These fields hold only the most recently created spotlight and point light. Each creation
    /// overwrites them, so earlier lights are reachable only through DmLightParent.
    /// </summary>
    GameObject lImage;
    GameObject MImage;
    private GameObject dmLightParent;
    /// <summary>
    /// 和室灯光父物体
    /// </summary>
    public GameObject DmLightParent
    {
        get
        {
            // The holder is created on first access. Unity's overloaded null check is also true
            // for a destroyed object, so a destroyed holder is recreated on the next access.
            if (dmLightParent == null)
            {
                dmLightParent = new GameObject("DMLights");
                dmLightParent.transform.SetParent(Singleton<RenderLights>.Instance.InRoomParent);
            }
            return dmLightParent;
        }
    }
    #endregion
    #region 首帧调用
    /// <summary>
    /// 首帧调用
    /// </summary>
    protected override void Start()
    {
        base.Start();
        m_sunSettingBtn.onClick.AddListener(OnSunSetting);//太阳设置
        m_sunTogg.onValueChanged.AddListener(OnSunTogg);//开启太阳光
        for (int i = 0; i < m_Template.Length; i++)//模板 
        {
            // The index is copied into a local so that each lambda captures its own value. The
            // for-loop variable is one shared variable, so capturing i directly would give every
            // handler the final value, m_Template.Length.
            int m_TemplateIndex = i;
            m_Template[i].onValueChanged.AddListener((bool m_ison) =>
            {
                RenderSet.OnTemplate(m_TemplateIndex, m_ison);
            });
        }
        for (int i = 0; i < m_Baseight.Length; i++)//底光
        {
            int m_BaseightIndex = i;
            m_Baseight[i].onValueChanged.AddListener((bool m_ison) =>
            {
                OnBaseight(m_BaseightIndex, m_ison);
            });
        }
        for (int i = 0; i < m_IesLight.Length; i++)//射灯
        {
            int m_IesLightIndex = i;
            m_IesLight[i].onValueChanged.AddListener((bool m_ison) =>
            {
                OnIesLight(m_IesLightIndex, m_ison);
            });
        }
    }
    #endregion
    #region 开启太阳光
    /// <summary>
    /// 开启太阳光
    /// </summary>
    /// <param name="arg0"></param>
    private void OnSunTogg(bool arg0)
    {
    }
    #endregion
    #region 射灯
    /// <summary>
    /// 射灯
    /// </summary>
    /// <param name="m_index"></param>
    /// <param name="m_ison"></param>
    private void OnIesLight(int m_index, bool m_ison)
    {
        // Toggle.onValueChanged fires on both switch-on and switch-off, and only the switch-on
        // adds a light.
        if (m_ison == false)
            return;
        // Indices 0 to 7 all build the same spotlight through CreateLight. A toggle at index 8 or
        // higher falls through to default and creates nothing.
        switch (m_index)
        {
            case 0:
                CreateLight();
                break;
            case 1:
                CreateLight();
                break;
            case 2:
                CreateLight();
                break;
            case 3:
                CreateLight();
                break;
            case 4:
                CreateLight(); break;
            case 5:
                CreateLight(); break;
            case 6:
                CreateLight(); break;
            case 7:
                CreateLight(); break;
            default:
                break;
        }
    }
    #endregion
    #region 底光
    /// <summary>
    /// 底光
    /// </summary>
    /// <param name="m_index"></param>
    /// <param name="m_ison"></param>
    private void OnBaseight(int m_index, bool m_ison)
    {
        // As with the spotlights, only the switch-on edge adds a light; switching off adds none.
        if (m_ison == false)
            return;
        switch (m_index)
        {
            case 0:
                // Index 0 builds a point light. Its range scales with wall height, so a WallHeight
                // of 2.8 gives a range of 84.
                MImage = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Rendering/Light/MianLight"));
                // The name uses the child count before SetParent runs. With three lights already
                // under the holder, this one becomes "MianLight3".
                MImage.name = "MianLight" + DmLightParent.transform.childCount;
                MImage.transform.SetParent(DmLightParent.transform);
                Light light = MImage.GetComponent<Light>();
                light.type = LightType.Point;
                light.color = RenderLights.roomsLightColors[0];
                light.intensity = Singleton<RenderLights>.Instance.roomsLightIntensity;
                light.shadows = LightShadows.Hard;
                // 1 << 4 is 16, a mask containing only layer 4, so this light affects only
                // renderers on that layer.
                light.cullingMask = 1 << 4;
                light.spotAngle = 143.2f;
                light.range = DHConfig.WallHeight * 30;
                MImage.AddComponent<BocsCyclesLight>().ShiJiaAddFunc();
                break;
            case 1:
                // Base light index 1 adds the same spotlight that the spotlight toggles add.
                CreateLight(); break;
            default:
                break;
        }

    }
    /// <summary>
    /// 创建灯光
    /// </summary>
    private void CreateLight()
    {
        // The name takes the holder's child count before reparenting, in the same way as the point
        // light. With two children, the new object is "DianLight2".
        lImage = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Rendering/Light/DianLight"));
        lImage.name = "DianLight" + DmLightParent.transform.childCount;
        lImage.transform.SetParent(DmLightParent.transform);
        Light light = lImage.GetComponent<Light>();
        // If the prefab has no Light, the object stays under the holder without any light settings
        // and without BocsCyclesLight.
        if (!light)
            return;
        light.type = LightType.Spot;
        light.color = RenderLights.roomsLightColors[0];
        // Intensity is ten times the room intensity and range is 1.5 times the wall height. For
        // example, a room intensity of 1.2 and a WallHeight of 2.8 give 12 and 4.2.
        light.intensity = Singleton<RenderLights>.Instance.roomsLightIntensity * 10;
        light.shadows = LightShadows.Hard;
        light.cullingMask = 1 << 4;
        light.range = DHConfig.WallHeight*1.5f;
        lImage.AddComponent<BocsCyclesLight>().ShiJiaAddFunc();
    }
    #endregion

    #region 太阳设置
    /// <summary>
    /// 太阳设置
    /// </summary>
    private void OnSunSetting()
    {
        // The sun settings window opens with no data passed to it.
        CommInter.OnOpenWindow(EnumList.PanelName.UISunSetting);
    }
    #endregion
}

/// <summary>
/// This type adds nothing beyond UIData.
/// </summary>
public class UICustomLightSourceData : UIData
{
}
