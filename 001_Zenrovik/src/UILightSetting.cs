/*
 * Edits one light object passed in through UILightSettingData: its brightness, its radius or spot
 * angle, and its height. Each value is shown by a slider and an input that mirror each other. Init
 * must run before Start, which reads the object's Light, sets slider ranges and starting values,
 * and only then attaches handlers, so those first values trigger nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UILightSetting : UIBase
{
    public Button m_ColorBtn;

    public Button m_deleLightObj;

    public InputField m_brightnessInput;
    public InputField banjingInput;
    public InputField gaoduInput;

    public Slider m_brightnessSlider;
    public Slider banjingSlider;
    public Slider gaoduSlider;

    int m_maxValue;
    int m_minValue;

    UILightSettingData _mMyData;
    GameObject curObj_;

    public Vector3 oriScale;

    AddLightType addLightType;

    Light _light;
    protected override void Start()
    {
        base.Start();

        InitSet();
        // oriScale holds the object's scale on open and is taken again just before deletion.
        oriScale = curObj_.transform.localScale;

        m_ColorBtn.onClick.AddListener(OnColor);
        m_brightnessInput.onEndEdit.AddListener(OnBrightNessInput);
        banjingInput.onEndEdit.AddListener(OnBanJingInput);
        gaoduInput.onEndEdit.AddListener(OnGaoDuInput);
        m_brightnessSlider.onValueChanged.AddListener(OnBrigHtNessSlider);
        banjingSlider.onValueChanged.AddListener(OnBanJingSlider);
        gaoduSlider.onValueChanged.AddListener(OnGaoDuSlider);

        m_deleLightObj.onClick.AddListener(() => {
            oriScale = curObj_.transform.localScale;
            curObj_.GetComponent<TuoDongLight>().Dele();
        });

    }

    void InitSet()
    {
        float banJing = 1;
        float gaodu;
        float brightness;


        // Lights under "DMLights" carry the Light component themselves, and their type comes from
        // the name: UICustomLightSource makes "DianLight" a spot light and "MianLight" a point
        // light. Any other light uses its first child's Light and is treated as a spot light.
        // If a DMLights name matches neither, addLightType keeps its default, PointLight.
        string obj = curObj_.transform.parent.name;
        if (obj == "DMLights")
        {
            _light = curObj_.GetComponent<Light>();
            string objName = curObj_.name;
            if (objName.Contains("DianLight"))
            {
                addLightType = AddLightType.SportLight;
            }
            else if (objName.Contains("MianLight"))
            {
                addLightType = AddLightType.PointLight;
            }
        }
        else
        {
            _light = curObj_.transform.GetChild(0).GetComponent<Light>();
            addLightType = AddLightType.SportLight;

        }

        switch (addLightType)
        {
            case AddLightType.PointLight:
                // The slider shows a point light's radius as range × 100, capped at three wall
                // heights × 100. With a wall height of 2.8 the maximum is 840.
                banJing = _light.range;
                banjingSlider.minValue = 0;
                banjingSlider.maxValue = 3 * DHConfig.WallHeight * 100;
                banjingSlider.value = banJing * 100;
                break;
            case AddLightType.SportLight:
                // A spot light's angle goes onto the slider unscaled.
                banJing = _light.spotAngle;
                banjingSlider.minValue = 1;
                banjingSlider.maxValue = 189.5f;
                banjingSlider.value = banJing;
                break;
        }
        banjingInput.text = banJing.ToString();

        // Height and brightness are scaled for the sliders: y 1.2 shows as 120 on the 0–278
        // slider, and intensity 1.5 as 15 on the 0–100 slider. The input texts get the same
        // numbers without clamping.
        gaodu = curObj_.transform.position.y;
        brightness = _light.intensity;

        gaoduSlider.minValue = 0;
        gaoduSlider.maxValue = 278;
        gaoduSlider.value = gaodu * 100;
        gaoduInput.text = (gaodu * 100).ToString();

        m_brightnessSlider.minValue = 0;
        m_brightnessSlider.maxValue = 100;
        m_brightnessSlider.value = brightness * 10;
        m_brightnessInput.text = (brightness * 10).ToString();

    }
    /// <summary>
    /// The colour picker output is copied to the sun light data every frame while this panel is
    /// open; a new colour drops the sun lights built so far, so the next render takes it.
    /// </summary>
    void Update()
    {
        if (Singleton<RenderSunLightData>.Instance.LightColor != HSVPicker.outColor)
        {
            UISunSetting.DropSunLights();
        }
        Singleton<RenderSunLightData>.Instance.LightColor = HSVPicker.outColor;
    }
    public override bool Init(object data)
    {
        _mMyData = data as UILightSettingData;
        curObj_ = _mMyData.curObj_;
        return true;
    }

    void OnColor()
    {
        UIRender.SColorPanel();
    }

    void OnBrightNessInput(string arg0)
    {
        // Typed text is clamped to the slider range, so 150 becomes 100 and sets intensity 10;
        // float.Parse throws on non-numeric text. If the slider value changes, OnBrigHtNessSlider
        // then fires and rewrites the text with the clamped number.
        float m_value = Mathf.Clamp(float.Parse(arg0), m_brightnessSlider.minValue, m_brightnessSlider.maxValue);
        _light.intensity = m_value / 10;
        m_brightnessSlider.value = m_value;
    }

    void OnBanJingInput(string arg0)
    {
        // The clamped value is divided by 100 for a point light's range and used as is for a spot
        // angle, matching the slider scale.
        float tempValue = Mathf.Clamp(float.Parse(arg0), banjingSlider.minValue, banjingSlider.maxValue);
        switch (addLightType)
        {
            case AddLightType.PointLight:
                _light.range = tempValue / 100;
                break;
            case AddLightType.SportLight:
                _light.spotAngle = tempValue;
                break;
        }
        banjingSlider.value = tempValue;
    }

    void OnGaoDuInput(string arg0)
    {
        float m_value = Mathf.Clamp(float.Parse(arg0), gaoduSlider.minValue, gaoduSlider.maxValue);
        if (curObj_ != null)
        {
            // Only y changes; x and z keep their values.
            curObj_.transform.position = new Vector3(curObj_.transform.position.x, m_value / 100, curObj_.transform.position.z);
        }
        gaoduSlider.value = m_value;
    }

    void OnBrigHtNessSlider(float arg0)
    {
        // Each slider handler applies the inverse of the slider scaling and copies the value into
        // its input text.
        _light.intensity = arg0 / 10;
        m_brightnessInput.text = arg0.ToString();
    }

    void OnBanJingSlider(float arg0)
    {
        switch (addLightType)
        {
            case AddLightType.PointLight:
                _light.range = arg0 / 100;
                break;
            case AddLightType.SportLight:
                _light.spotAngle = arg0;
                break;
        }
        banjingInput.text = arg0.ToString();
    }

    void OnGaoDuSlider(float arg0)
    {
        if (curObj_ != null)
        {
            curObj_.transform.position = new Vector3(curObj_.transform.position.x, arg0 / 100, curObj_.transform.position.z);
        }
        gaoduInput.text = arg0.ToString();
    }

    enum AddLightType
    {
        PointLight,
        SportLight
    }


}

public class UILightSettingData : UIData
{
    /// <summary>
    /// The light object the panel edits.
    /// </summary>
    public GameObject curObj_;
    public UILightSettingData(GameObject obj)
    {
        curObj_ = obj;
    }
}
