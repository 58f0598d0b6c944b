/*
 * Tints a UI Image when the pointer hovers over it and restores white when the pointer leaves.
 * Start caches the Image. If there is none, it logs an error, and the pointer handlers then work
 * on a null m_img.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 鼠标悬停变色
/// </summary>
public class UIHover:MonoBehaviour,IPointerEnterHandler,IPointerExitHandler 
{
    #region 引用参数
    /// <summary>
    /// 图片
    /// </summary>
    private Image m_img;
    #endregion
    #region 首帧调用
    /// <summary>
    /// 首帧调用
    /// </summary>
    void Start()
    {
        //Image图片赋值
        m_img = this.gameObject.GetComponent<Image>();
        if (m_img)
        {
            m_img.color = Color.white;
        }
        else
        {
            CommonUtils.SetErrorLog("Error： Gameobject no Image(sprite)");
        }
    }
    #endregion
    #region 鼠标进入
    /// <summary>
    /// 鼠标进入
    /// </summary>
    /// <param name="eventData"></param>
   public void OnPointerEnter(PointerEventData eventData)
    {
        // The hover tint is fully opaque, because its alpha is 255.
        m_img.color = new Color32(120, 133, 161, 255);
    }
    #endregion
    #region 鼠标离去
    /// <summary>
    /// 鼠标离去
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving restores the white set in Start.
        m_img.color = Color.white;
    }
    #endregion
}
