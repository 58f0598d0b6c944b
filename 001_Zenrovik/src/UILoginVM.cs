/*
 * Holds the slide animations for the register panel and exposes the command bound to the register
 * button. The tweens run even when Time.timeScale is zero.
 */
using DG.Tweening;
using Loxodon.Framework.Commands;
using Loxodon.Framework.ViewModels;
using UnityEngine;

public class UILoginVM : ViewModelBase
{
    private SimpleCommand showCommand;

    public ICommand ShowCommand { get { return showCommand; } }
    /// <summary>
    /// Slides to local x = -width/2, so an 800-wide panel stops at x = -400.
    /// </summary>
    public static void OnTweenEnter(Transform trans, float _time)
    {
        var width = trans.GetComponent<RectTransform>().rect.width;
        trans.DOLocalMoveX(-width / 2, _time).SetUpdate(true).SetEase(Ease.InOutCubic);
    }

    public static void MoveOut(EnumList.EngineType eType, Transform registerPanel)
    {
        if (eType == EnumList.EngineType.LOGIN)
        {
            OnTweenExit(registerPanel, 0.5f, eType);
        }
    }

    /// <summary>
    /// Slides to local x = width, for example x = 800 for an 800-wide panel.
    /// </summary>
    public static void OnTweenExit(Transform trans, float _time, EnumList.EngineType eType)
    {
        var width = trans.GetComponent<RectTransform>().rect.width;
        trans.DOLocalMoveX(width, _time).SetUpdate(true).SetEase(Ease.InOutCubic);
    }
}
