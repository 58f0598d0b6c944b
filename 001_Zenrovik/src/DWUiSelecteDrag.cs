/*
 * Handles selecting, menus, rotating and deleting a door/window from its body. Init must be called
 * first: it adds a DWPointDrag to each end handle and points it back to this object. Pressing
 * starts DWManager.FixDW to move the whole object. Releasing selects it, and selecting shows the
 * handles, tints the object and opens a menu. Rotate and Delete save the state before the change
 * in DWManager.upState and send it together with the new state as one command.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using AnalyticGeometry2D;
using static EnumList;

public class DWUiSelecteDrag : SelecteUtil
{
    DWinfo dWinfo;

    public void Init(DWinfo _dWinfo)
    {
        dWinfo = _dWinfo;

        DWPointDrag dWPointDrag = dWinfo.p0.gameObject.AddComponent<DWPointDrag>();
        dWPointDrag.dWinfo = dWinfo;
        dWPointDrag.dWUiSelecteDrag = this;

        DWPointDrag dWPointDrag1 = dWinfo.p1.gameObject.AddComponent<DWPointDrag>();
        dWPointDrag1.dWinfo = dWinfo;
        dWPointDrag1.dWUiSelecteDrag = this;
    }

    private void OnMouseDown()
    {
        if (EventSystem.current.IsPointerOverGameObject())
            return;

        Cam.freezeCam = true;
        Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, Mathf.Infinity);
        // The offset from the parent's position to the hit point is passed to FixDW so the object
        // keeps its position relative to the cursor while it moves.
        SystemEvt.StartCoroutineAction(Singleton<DWManager>.Instance.FixDW(dWinfo,false, new Point(transform.parent.position.x - hit.point.x, transform.parent.position.z - hit.point.z)));
    }

    private void OnMouseDrag()
    {
        Cam.freezeCam = true;

    }
    private void OnMouseUp()
    {
        if (ShareFunction.CursorOnGUI)
        {
            return;
        }

        // Objects in the multiple selection lose their outline and tool panel before a single
        // selection replaces them.
        if (DataMgr.MultipleSelecteMgr.Count != 0)
        {
            foreach (GameObject item in DataMgr.MultipleSelecteMgr)
            {
                item.transform.GetComponent<OpenGLOutLine>().enabled = false;
                item.GetComponent<ModelSelect>().UIToolplane(null, false);
            }
        }

        DataMgr.MultipleSelecteMgr.Clear();
        SelecteUtil.UnSelecteAll();
        Selecte();


    }

    public override void Selecte()
    {
        // Clicking an already selected object while no drag is running deselects it, so clicks
        // toggle the selection.
        if(SelecteUtil.selectedObjs.Contains(this)&&!Singleton<DWManager>.Instance.drag)
        {
            UnSelecte();
            return;
        }
        SelecteUtil.UnSelecteAll();
        base.Selecte();

        OpenUI();
        dWinfo.p0.gameObject.SetActive(true);
        dWinfo.p1.gameObject.SetActive(true);
        // Tints the second material, so the renderer needs at least two materials.
        dWinfo.meshRenderer.materials[1].color = new Color32(178, 194, 234, 255);
    }

    public override void UnSelecte()
    {
        base.UnSelecte();
        dWinfo.p0.gameObject.SetActive(false);
        dWinfo.p1.gameObject.SetActive(false);
        // Puts back the colour saved in oriCol.
        dWinfo.meshRenderer.materials[1].color = dWinfo.oriCol;
        CloseUI();
    }

    public override void Delete()
    {

        CloseUI();
        // The state before deletion is saved as upState, then a command is sent with the second
        // DWCommandData argument true; every other command in these files passes false.
        DWCommandData dwCommandData = new DWCommandData(dWinfo,false, EnumList.ViewType.TwoD);
        Singleton<DWManager>.Instance.upState = new DWCommand(dwCommandData,null);

        CollectCommandManager.ForwardCommand(new DWCommand(new DWCommandData(dWinfo, true, EnumList.ViewType.TwoD), Singleton<DWManager>.Instance.upState));


        // Calling OnDestroy here also runs dWinfo._Destroy.
        OnDestroy();
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
        dWinfo._Destroy();
    }


    bool isJX = true;
    private void OpenUI()
    {
        // No menu opens during a drag or when the object is not attached to a wall.
        if (Singleton<DWManager>.Instance.drag || dWinfo.curAttach == null)
        {
            return;
        }
        // A name0 containing "wallHole" gets a menu with Delete only and no rotate or tips; the
        // menu opens 100 pixels right of and 30 pixels above the cursor.
        if (dWinfo.name0.Contains("wallHole"))
        {
            CommInter.OnOpenWindow(EnumList.PanelName.UIMenu
            , new UIMenuData(null, null, Delete, null, ShareFunction.TurnToUGUI(Input.mousePosition + new Vector3(100, 30, 0))), true
            , null, UIManager.UITrasType.DefUI);
            return;
        }
        // Without json there is nothing to show in the tips, so no menu opens.
        if (dWinfo.json == null)
        {
            return;
        }
        CommInter.OnOpenWindow(EnumList.PanelName.UIMenu
            , new UIMenuData(new EnumList.TipsData(dWinfo.json), OnRotate, Delete,null, ShareFunction.TurnToUGUI(Input.mousePosition + new Vector3(100, 30, 0))), true
            , null, UIManager.UITrasType.DefUI);
    }
    private void CloseUI()
    {
        CommInter.OnCloseWindow(EnumList.PanelName.UIMenu);
    }

    /// <summary>
    /// Saves the state before the change, changes the orientation, then sends the before and after
    /// states as one command.
    /// </summary>
    private void OnRotate()
    {
        DWCommandData dwCommandData = new DWCommandData(dWinfo, false, EnumList.ViewType.TwoD);
        Singleton<DWManager>.Instance.upState = new DWCommand(dwCommandData, null);

        // For "dkm" the presses alternate: first the X scale is flipped (Y and Z set to 1), then
        // it turns 180 degrees. So four presses bring it back to where it started, and rotY goes
        // up by 180 only on the turns.
        if (dWinfo.name0 == "dkm")
        {
            if (isJX)
            {
                gameObject.transform.parent.localScale = new Vector3(-gameObject.transform.parent.localScale.x, 1, 1);
                isJX = false;
            }
            else
            {
                // A half turn, as rotY records (rotation.y, a quaternion component, was added to it).
                gameObject.transform.parent.Rotate(0, 180, 0);
                dWinfo.rotY = dWinfo.rotY + 180;
                isJX = true;
            }
           
        }
        else
        {
            // Any other name turns 180 degrees on every press.
            gameObject.transform.parent.Rotate(0, 180, 0);
            dWinfo.rotY = dWinfo.rotY + 180;
        }
        CollectCommandManager.ForwardCommand(new DWCommand(new DWCommandData(dWinfo, false, EnumList.ViewType.TwoD), Singleton<DWManager>.Instance.upState));
    }

}
