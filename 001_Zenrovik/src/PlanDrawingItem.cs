/*
 * Clicking the button copies this item's RawImage texture into uICalPlanDrawing's textureMap, so
 * that panel shows the same picture.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlanDrawingItem : MonoBehaviour
{
    public Button button;

    public RawImage rawImage;

    public Text nameText;

    public UICalPlanDrawing uICalPlanDrawing;

    void Start()
    {
        button.onClick.AddListener(() =>
        {
            uICalPlanDrawing.textureMap.texture = rawImage.texture;
        });
    }
}
