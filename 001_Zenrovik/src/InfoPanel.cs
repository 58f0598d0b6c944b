using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the text fields, buy button and image of a product info panel.
/// </summary>
public class InfoPanel : MonoBehaviour
{
    public Text m_sizeText;     //规格
    public Text m_nameText;     //产品名称
    public Text m_businessText; //商家
    public Text m_priceText;    //价格
    public Button m_buyBtn;     //购买
    public RawImage m_RawImg;     //图片
}
