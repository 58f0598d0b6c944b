/*
 * Lets the user drag one end handle (p0 or p1) of a door/window along its wall. The other end
 * stays fixed, while the centre and width follow the drag. The first drag frame saves the state
 * before the change, and the mouse release sends the before and after states as one command. If
 * the last hole calculation failed, the owning DWUiSelecteDrag deletes the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using AnalyticGeometry2D;
using static CollectCommandManager;
using static Polygon;

public class DWPointDrag : MonoBehaviour
{
    [HideInInspector]
    public DWinfo dWinfo;

    [HideInInspector]
    public DWUiSelecteDrag dWUiSelecteDrag;

    Point offset;
    RaycastHit hit;
    /// <summary>
    /// Set to the result of the latest CalcHole during the drag; when it is false on release, the
    /// object is deleted.
    /// </summary>
    bool legal = true;
    /// <summary>
    /// Makes sure the state before the change is saved only once per press.
    /// </summary>
    private bool canSaveData = true;
    private void OnMouseDown()
    {
        Cam.freezeCam = true;
        legal = true;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
        {
            // Gap in XZ between the handle and the point under the cursor, so the handle keeps
            // that gap instead of jumping to the cursor.
            offset = new Point(transform.position .x - hit.point.x, transform.position.z - hit.point.z);
        }
        canSaveData = true;
    }

    private void OnMouseDrag()
    {
        Cam.freezeCam = true;
        if (canSaveData)
        {
            DWCommandData dwCommandData = new DWCommandData(dWinfo, false, EnumList.ViewType.TwoD);
            // Saved as the "before" state for the command sent on mouse up.
            Singleton<DWManager>.Instance.upState = new DWCommand(dwCommandData, null);
            canSaveData = false;
        }
            if (offset != null)
            {
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
                {
                    if (dWinfo != null)
                    {
                        if (dWinfo.curAttach != null)
                        {
                            // The cursor position plus the offset is projected onto the wall to
                            // give the dragged end p, and the other handle is projected in the
                            // same way to give p2.
                            Point p = dWinfo.curAttach.FootPoint(new Point(hit.point.x + offset.x, hit.point.z + offset.y));
                            float tWidth;
                            Point p1 = null;
                            Point p2;
                            if (name == "p0")
                            {
                                p2 = dWinfo.curAttach.FootPoint(new Point(dWinfo.p1.position.x, dWinfo.p1.position.z));
                                // The new centre is the midpoint and the width is the distance.
                                // For example, p = (0, 0) and p2 = (1.2, 0) give centre (0.6, 0)
                                // and width 1.2.
                                p1 = new Point((p.x + p2.x) / 2, (p.y + p2.y) / 2);
                                tWidth = p.Distance(p2);
                            }
                            else 
                            {
                                p2 = dWinfo.curAttach.FootPoint(new Point(dWinfo.p0.position.x, dWinfo.p0.position.z));
                                p1 = new Point((p.x + p2.x) / 2, (p.y + p2.y) / 2);
                               tWidth = p.Distance(p2);
                            }
                            // The move is applied only when p lies within the wall segment and the
                            // two ends stay more than a wall width apart; otherwise this frame
                            // changes nothing.
                            if (dWinfo.PointOverWall(new Vector2(p.x, p.y), dWinfo.segment2D) && Vector2.Distance(new Vector2(p2.x, p2.y), new Vector2(p.x, p.y)) > DHConfig.wallWidth)
                            {

                                dWinfo.transform.parent.position = new Vector3(p1.x, dWinfo.transform.parent.position.y, p1.y);

                                // The attach point sits at wall height above the new centre.
                                dWinfo.attachPoint = new Vector3(p1.x, DHConfig.WallHeight , p1.y);
                                dWinfo.SetLength(tWidth);
                                legal = dWinfo.CalcHole(dWinfo.curAttach, dWinfo.curAttach);
                                if (dWinfo.p2 != null && dWinfo.p3 != null)
                                {
                                    // When the extra points p2 and p3 exist, DengBiLi is called
                                    // with name0 and the new width.
                                    DengBiLi(dWinfo, dWinfo.name0,tWidth);
                                }
                            }
                        }
                    }
                }
            }
    }
    private void OnMouseUp()
    {
        // Old state is upState, new state is the one current at release.
        ForwardCommand( new DWCommand( new DWCommandData(dWinfo, false,EnumList.ViewType.TwoD), Singleton<DWManager>.Instance.upState));
        if(!legal)
        {
            dWUiSelecteDrag.Delete();
        }
    }
}
