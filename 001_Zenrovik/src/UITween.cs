/*
 * Slides a RectTransform along local X to a target over a duration (0.5 s by default) with
 * DOTween, cubic in-out, on an update independent of Time.timeScale so it still runs when paused;
 * both helpers do the same thing.
 */
using DG.Tweening;
using UnityEngine;

public class UITween
{
    public static void InitEnter(RectTransform m_rectTrans, float m_endValue, float m_duration = 0.5f)
    {
        Tweener m_tweener = m_rectTrans.DOLocalMoveX(m_endValue, m_duration, false);
        m_tweener.SetEase(Ease.InOutCubic);
        m_tweener.SetUpdate(true);
    }
    public static void InitExit(RectTransform m_rectTrans, float m_endValue, float m_duration = 0.5f)
    {
        Tweener m_tweener = m_rectTrans.DOLocalMoveX(m_endValue, m_duration, false);
        m_tweener.SetEase(Ease.InOutCubic);
        m_tweener.SetUpdate(true);
    }
}
