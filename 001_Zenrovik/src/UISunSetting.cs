using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sun brightness editor with an input field and a slider kept in sync.
/// </summary>
public class UISunSetting : UIBase
{
    public Button m_ColorBtn;
    public InputField m_brightnessInput;
    public Slider m_brightnessSlider;

    private int m_maxValue;
    private int m_minValue = 0;
    private Color m_picked = HSVPicker.outColor;



    public override bool Init(object data)
    {

        return true;
    }
	

	 
	protected override void Start()
	{
		base.Start();
		m_ColorBtn.onClick.AddListener(OnColor);
		m_brightnessInput.onEndEdit.AddListener(OnBrightNessInput);
		m_brightnessSlider.onValueChanged.AddListener(OnBrigHtNessSlider);
	}

	private void OnColor()
	{
		UIRender.SColorPanel();
	}

	/// <summary>A colour picked while this panel is open becomes the sun's, for the next render.</summary>
	void Update()
	{
		if (HSVPicker.outColor != m_picked)
		{
			m_picked = Singleton<RenderSunLightData>.Instance.LightColor = HSVPicker.outColor;
			DropSunLights();
		}
	}

	private void OnBrightNessInput(string arg0)
	{
		float brightness;
		if (!float.TryParse(arg0, out brightness))
		{
			return;
		}
		// Typed values are applied as value / 20, the same scaling a slider change applies,
		// so typing 40 and sliding to 40 both give 2.
		Singleton<RenderSunLightData>.Instance.LightIntensity = brightness / 20;
		DropSunLights();
		// Setting the slider fires OnBrigHtNessSlider, which then overwrites the intensity with
		// brightness / 20.
		m_brightnessSlider.value = brightness;

	}

    private void OnBrigHtNessSlider(float arg0)
    {
        Singleton<RenderSunLightData>.Instance.LightIntensity = arg0 / 20;
		m_brightnessInput.text = arg0.ToString();
		DropSunLights();
	}

	/// <summary>
	/// AddLight.AddRenderSunLight builds the sun lights from these settings once, until the
	/// addEdSunLights flag is cleared (RenderLights.EndRendLights does so for a new plan); after a
	/// render has built them, they are dropped here (and by a colour picked here or in UILightSetting) so the
	/// next render builds them anew.
	/// </summary>
	public static void DropSunLights()
	{
		RenderLights lights = Singleton<RenderLights>.Instance;
		if (lights.addEdSunLights)
		{
			Object.DestroyImmediate(lights.OutRoomParent.gameObject);
			lights.addEdSunLights = false;
		}
	}


    

}
