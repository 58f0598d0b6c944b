/*
 * Drives the alpha of LinMoTuSM's m0 material from a slider. It starts the slider at 0.5 and then
 * polls it each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateSlider : MonoBehaviour {
	[SerializeField]
	public Slider slider;
	float sliderValue = 0.5f;
	Color col;
    void Start()
    {
		slider = this.GetComponent<Slider>();
		slider.value = sliderValue;
        // Needs LinMoTuSM.instance to be set already; every white component is 1, so the colour is
        // white with the slider's alpha.
        LinMoTuSM.instance.m0.color = new Color(Color.white.a, Color.white.g, Color.white.b, slider.value);
    }
    void Update()
    {
		// Writes the material only when the slider value has changed since the last write.
		if (sliderValue!=slider.value)
		{
			col = new Color(Color.white.a, Color.white.g, Color.white.b, slider.value);
			LinMoTuSM.instance.m0.color = col;
			sliderValue = slider.value;
		}

    }
}
