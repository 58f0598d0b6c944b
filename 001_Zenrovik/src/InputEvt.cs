/*
 * Polls Unity input once per call to Update and turns it into static Action callbacks that other
 * code subscribes to. Update first runs updateEvt, then mouse handling, then key events. Key
 * events fire only on a frame where some key went down. MouseEvt keeps Draging true between left
 * button down and up. It compares the cursor with the last position to decide whether the move and
 * drag callbacks fire and to set MouseMoveing.
 */
using System;
using UnityEngine;

/// <summary>
/// 输入事件
/// </summary>
public class InputEvt
{
    /// <summary>
    /// Cursor position from the last frame that moved. It starts at zero, so the first poll at a
    /// nonzero position counts as movement.
    /// </summary>
    private static Vector2 lastPos = Vector2.zero;
    /// <summary>
    /// 当前位置
    /// </summary>
    public static Vector2 curentPos = Vector2.one;
    /// <summary>
    /// 是否在移动鼠标
    /// </summary>
    public static bool MouseMoveing = false;
    /// <summary>
    /// 是否在按下鼠标
    /// </summary>
    public static bool Draging = false;
    public static Action lastAction;
    /// <summary>
    /// 没有事件
    /// </summary>
    public static Action mNull;
    public static Action updateEvt;
    public static Action lateUpdataEve;
    public static Action OnMouseMove;
    public static Action OnMouseDrag;
    /// <summary>
    /// 鼠标左键按下事件
    /// </summary>
    public static Action LeftMouseBtnDown;
    /// <summary>
    /// 鼠标右键按下事件
    /// </summary>
    public static Action RightMouseBtnDown;
    /// <summary>
    /// 抬起
    /// </summary>
    public static Action LeftMouseBtnUp;
    public static Action RightMouseBtnUp;
    /// <summary>
    /// 键盘按下
    /// </summary>
    public static Action anyKeyDown;
    /// <summary>
    /// 删除键按下事件
    /// </summary>
    public static Action Key_Delete_Down;
    /// <summary>
    /// esc
    /// </summary>
    public static Action Key_ESC_Down;
    public static Action ReturnDown;
    public static Action KeypadEnterDown;   
    public static void Update()
    {
        // Subscribers of updateEvt run before any input callback in the same poll.
        if (updateEvt != null)
        {
            updateEvt();
        }
        MouseEvt();
        // Input.anyKeyDown gates the specific key checks. Each handler is null-checked because
        // none is required to have subscribers.
        if (Input.anyKeyDown)
        {
            if (anyKeyDown != null)
                anyKeyDown();
            if (Input.GetKeyDown(KeyCode.Delete))
            {
                if (Key_Delete_Down != null)
                    Key_Delete_Down();
            }
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (Key_ESC_Down != null)
                    Key_ESC_Down();
            }
            // Enter on the keypad and Return on the main keyboard fire separate callbacks.
            if (Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                if (KeypadEnterDown != null)
                    KeypadEnterDown();
            }
            if (Input.GetKeyDown(KeyCode.Return))
            {
                if (ReturnDown != null)
                    ReturnDown();
            }
        }
    }
    /// <summary>
    /// 鼠标事件
    /// </summary>
    static void MouseEvt()
    {    
        //左键的处理
        if (Input.GetMouseButtonDown(0))
        {
            if (LeftMouseBtnDown != null)
                LeftMouseBtnDown();
            // Set after LeftMouseBtnDown runs, so that handler still sees the previous value of
            // Draging.
            Draging = true;
        }     
        //右键的处理
        if (Input.GetMouseButtonDown(1))
        {
            if (RightMouseBtnDown != null)
                RightMouseBtnDown();
        }
        if (Input.GetMouseButtonUp(0))
        {

            if (LeftMouseBtnUp != null)
                LeftMouseBtnUp();
            // Cleared after LeftMouseBtnUp, so that handler still sees Draging true. A press and
            // release in the same frame sets it and then clears it.
            Draging = false;
        }
        if (Input.GetMouseButtonUp(1))
        {

            if (RightMouseBtnUp != null)
                RightMouseBtnUp();
        }
        curentPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        // An unchanged cursor returns early, which skips OnMouseMove and OnMouseDrag and leaves
        // lastPos as it is.
        if (lastPos == curentPos)
        {
            MouseMoveing = false;
            return;
        }
        OnMouseMove?.Invoke();
        //滑动
        if (Draging)
        {
            // A drag is a move while the left button is held. For example, a press at (100,50)
            // followed by a move to (104,50) fires OnMouseMove and then OnMouseDrag.
            if (OnMouseDrag != null)
                OnMouseDrag();
        }
        lastPos = curentPos;
        MouseMoveing = true;
    }
}
