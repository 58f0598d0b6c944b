/*
 * Moves keyboard focus between UI selectables on the login and register panels when Tab is
 * pressed. Every instance reads and writes the shared Controller fields. searchSort picks the
 * navigation direction, next holds the candidate found from the selected object, and oldObj
 * remembers the last highlighted control so its color can be reset. When nothing lies in the
 * current direction, the direction is rotated and the search is repeated. Only Buttons and Toggles
 * are tinted; input fields are selected without a color change.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class KeyTabCtr : MonoBehaviour, ISelectHandler, IDeselectHandler {
    /// <summary>
    /// Cached on first use, so an EventSystem only has to exist by the first Tab press.
    /// </summary>
    private EventSystem _system;
    /// <summary>
    /// Counts direction changes within one Tab press; see the retry branch below.
    /// </summary>
    private int _turns;
    public void LoginTabCt()
    {
        if (_system == null)
        {
            _system = EventSystem.current;
        }

        // Space suppresses navigation for this frame.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            return;
        }

        // Un-tints the previous highlight before a new one is chosen, so at most one button or
        // toggle stays green.
        BackColor();
        if (_system != null && _system.currentSelectedGameObject != null)
        {

            // Uses Unity's navigation queries on the selected object's Selectable; each returns
            // null when nothing lies in that direction.
            switch (script.loginRegister.Controller.searchSort)
            {
                case script.loginRegister.Controller.SearchSort.down:
                    script.loginRegister.Controller.next = _system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
                    break;
                case script.loginRegister.Controller.SearchSort.right:
                    script.loginRegister.Controller.next = _system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnRight();
                    break;
                case script.loginRegister.Controller.SearchSort.left:
                    script.loginRegister.Controller.next = _system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnLeft();
                    break;
                case script.loginRegister.Controller.SearchSort.up:
                    script.loginRegister.Controller.next = _system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnUp();
                    break;
            }
            CommonUtils.SetLog("-----" + script.loginRegister.Controller.next + "==" + script.loginRegister.Controller.searchSort);
            
            // On success the control is tinted, remembered for the next BackColor, and made the
            // EventSystem selection.
            if (script.loginRegister.Controller.next != null)
            {
                SetColor();
                script.loginRegister.Controller.oldObj = script.loginRegister.Controller.next.gameObject;
                _system.SetSelectedGameObject(script.loginRegister.Controller.next.gameObject, new BaseEventData(_system));
            }
            else
            {
                // Tries up to three more directions, recursing once per change. With nothing found
                // anywhere, _turns goes 0→1, 1→2 and 2→3 over three recursions, and the fourth
                // call fails the test. Each level then resets _turns to 0, so the next Tab press
                // starts fresh. searchSort keeps the last direction tried.
                if (_turns++ < 3)
                {
                    SetDirect();
                    LoginTabCt();
                }
                _turns = 0;
            }

        }
    }

    /// <summary>
    /// Rotates the search direction in a fixed cycle, down → right → left → up → down, so four
    /// calls return to the start.
    /// </summary>
    private void SetDirect()
    {
        switch (script.loginRegister.Controller.searchSort)
        {
            case script.loginRegister.Controller.SearchSort.down:
                script.loginRegister.Controller.searchSort = script.loginRegister.Controller.SearchSort.right;
                break;
            case script.loginRegister.Controller.SearchSort.right:
                script.loginRegister.Controller.searchSort = script.loginRegister.Controller.SearchSort.left;
                break;
            case script.loginRegister.Controller.SearchSort.left:
                script.loginRegister.Controller.searchSort = script.loginRegister.Controller.SearchSort.up;
                break;
            case script.loginRegister.Controller.SearchSort.up:
                script.loginRegister.Controller.searchSort = script.loginRegister.Controller.SearchSort.down;
                break;
        }
    }

    /// <summary>
    /// Relies on next being non-null, which both callers check before calling.
    /// </summary>
    private void SetColor()
    {
        if (script.loginRegister.Controller.next.GetComponent<Button>() ||
            script.loginRegister.Controller.next.GetComponent<Toggle>())
        {
            script.loginRegister.Controller.next.GetComponent<Image>().color = Color.green;
        }
    }

    /// <summary>
    /// oldObj may refer to a destroyed object after a panel switch; Unity's overloaded bool test
    /// treats that as false and skips the reset.
    /// </summary>
    private void BackColor()
    {
        if (script.loginRegister.Controller.oldObj)
        {
            if (script.loginRegister.Controller.oldObj.GetComponent<Button>() ||
                script.loginRegister.Controller.oldObj.GetComponent<Toggle>())
            {
                script.loginRegister.Controller.oldObj.GetComponent<Image>().color = Color.white;
            }
        }
    }

    /// <summary>
    /// Does the same navigation as LoginTabCt for the register panel, without the debug log. It
    /// shares the Controller state and the _turns counter.
    /// </summary>
    public void RegisterTabCtr()
    {
        if (_system == null)
        {
            _system = EventSystem.current;
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            return;
        }

        BackColor();
        if (_system != null && _system.currentSelectedGameObject != null)
        {

            switch (script.loginRegister.Controller.searchSort)
            {
                case script.loginRegister.Controller.SearchSort.down:
                    script.loginRegister.Controller.next = _system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
                    break;
                case script.loginRegister.Controller.SearchSort.right:
                    script.loginRegister.Controller.next = _system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnRight();
                    break;
                case script.loginRegister.Controller.SearchSort.left:
                    script.loginRegister.Controller.next = _system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnLeft();
                    break;
                case script.loginRegister.Controller.SearchSort.up:
                    script.loginRegister.Controller.next = _system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnUp();
                    break;
            }

            if (script.loginRegister.Controller.next != null)
            {
                SetColor();
                script.loginRegister.Controller.oldObj = script.loginRegister.Controller.next.gameObject;
                _system.SetSelectedGameObject(script.loginRegister.Controller.next.gameObject, new BaseEventData(_system));
            }
            else
            {
                if (_turns++ < 3)
                {
                    SetDirect();
                    RegisterTabCtr();
                }
                _turns = 0;
            }

        }
    }

    /// <summary>
    /// Selection changes are driven by the Tab methods, so these handlers have empty bodies.
    /// </summary>
    public void OnSelect(BaseEventData eventData) {
    }

    public void OnDeselect(BaseEventData eventData) {
    }
}
