/*
 * Keeps one selected object shared by all instances through the static selected field. Releasing
 * the mouse on an object outside the Top view toggles its selection. Unless Shift is held, any
 * multi-selection is cleared first. Selecting a floor in TuZhiView opens its room panel, and
 * UnSelecte closes it. When destroyed, a ceramic-tile object drops its name from the current edit
 * region's createdObjs.
 */
using System;
using System.Collections.Generic;
using AnalyticGeometry2D;
using Zenrovik.EditPloy;
using UnityEngine;
using UnityEngine.EventSystems;


/// <summary>
/// 物体元数据
/// </summary>
public class ObjectMeta : MonoBehaviour
{

    public Action RendAction;
    private static ObjectMeta selected;
    /// <summary>
    /// Passed to OpenRoomPanel when this object is a floor.
    /// </summary>
    public Point index;
    // Use this for initialization
    void Start()
    {
        string str = gameObject.tag;
        switch (str)
        {
            case "YZ_ceramicTile":

                break;
        }
    }
    private void OnMouseUp()
    {
        if (EventSystem.current.IsPointerOverGameObject()) return;
        if (EnumList.viewMode != EnumList.ViewType.Top)
        {
            Selecte();
        }
    }

    void Selecte()
    {
        // Disables each multi-selected object's outline before the list is emptied.
        if (DataMgr.MultipleSelecteMgr.Count != 0 && !ModelSelect.IsShiftDown)
        {
            for (int i = 0; i < DataMgr.MultipleSelecteMgr.Count; i++)
            {
                DataMgr.MultipleSelecteMgr[i].transform.GetComponent<OpenGLOutLine>().enabled = false;
            }
            ModelSelect modelSelect = new ModelSelect();
            modelSelect.UIToolplane(null, false);
            DataMgr.MultipleSelecteMgr.Clear();
        }

        // Placed after the multi-selection clear, so in 2D mode that list is still emptied while
        // the single selection stays as it was.
        if (UModelerEditor.twoD)
        {
            return;
        }
        // Clicking the current selection clears it through SelectedNull, which, unlike UnSelecte,
        // leaves a room panel open.
        if (this == selected)
        {
            SelectedNull();
            return;
        }
        // The previous object is released first, so its room panel closes before this one's may
        // open.
        if (selected != null)
        {
            selected.UnSelecte();
        }
        selected = this;
        if (tag == "FLOOR")
        {
            if (EnumList.viewMode == EnumList.ViewType.TuZhiView)
            {
                Singleton<CreateHouse>.Instance.OpenRoomPanel(index);
            }
        }
    }

    public void SelectedNull()
    {
        if (selected != this)
        {
            return;
        }

        selected = null;
    }

    /// <summary>
    /// Does nothing unless this is the current selection; a floor closes its room panel only in
    /// the plan view (TuZhiView).
    /// </summary>
    public void UnSelecte()
    {
        if (selected != this)
        {
            return;
        }
        selected = null;
        if (tag == "FLOOR")
        {
            if (EnumList.viewMode == EnumList.ViewType.TuZhiView)
            {
                Singleton<CreateHouse>.Instance.CloseRoomPanel();
            }
        }
    }

    private void OnRenderObject()
    {
    }

    private void OnDestroy()
    {
        string str = gameObject.tag;
        switch (str)
        {
            // Tags other than YZ_ceramicTile need no cleanup.
            case "FLOOR":
                break;
            case "TOP":
                break;
            case "tile_cube":
                break;
            case "PinHua":
                break;
            case "tile_floor":
                break;
            case "YZ_KickingLine":
                break;
            case "YZ_DecoratingLine":
                break;
            case "YZ_BoDa":
                break;
            case "YZ_ceramicTile":
                // Both the region and the key are checked, so destroying a tile outside any edit
                // region, or twice, changes nothing.
                if (EditRegion.curEditRg != null && EditRegion.curEditRg.createdObjs.ContainsKey(gameObject.name))
                {
                    EditRegion.curEditRg.createdObjs.Remove(gameObject.name);
                }
                break;
        }
    }
}
