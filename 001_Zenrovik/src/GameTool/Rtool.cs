/*
 * Forwards mouse interaction on a tool object to OperateTool, after Awake registers the object
 * with the Rtool type and its material colour as the initial colour. Press, drag and release send
 * codes 0, 1 and 2 to GameCtr, and leaving sends 0 to Exit. Unity raises these callbacks only for
 * objects with a collider.
 */
using UnityEngine;
using MessageDef;

namespace GameTool
{
    public class Rtool : MonoBehaviour
    {
        private void Awake()
        {
            OperateTool.AddDispatch(transform, new LisbaryData { toolType = OperateTool.ToolType.Rtool, InitColor = (Color32)GetComponent<Renderer>().material.color });

        }

        private void OnMouseEnter()
        {
            OperateTool.OnMouseEnter(transform);
        }

        private void OnMouseExit()
        {
            OperateTool.Exit(transform, 0);
        }

        private void OnMouseDown()
        {
            OperateTool.GameCtr(transform, 0);
        }

        private void OnMouseDrag()
        {
            OperateTool.GameCtr(transform, 1);

            // GameCtr is called before this check, so it runs even when nothing is selected; only
            // the state flag needs a selection.
            if(JieGouDrag.lastEelecObj==null) return;
            if (JieGouDrag.lastEelecObj.name.Contains("hengliang") && EnumList.viewMode == EnumList.ViewType.Free && !ShareFunction.CursorOnGUI)
            {
                ModelAttribute_Struc.runingEnd = ModelAttribute_Struc.RuningEnd.Runing;
            }
        }

        private void OnMouseUp()
        {
            OperateTool.GameCtr(transform, 2);

            if (JieGouDrag.lastEelecObj == null) return;
            if (JieGouDrag.lastEelecObj.name.Contains("hengliang") && EnumList.viewMode == EnumList.ViewType.Free && !ShareFunction.CursorOnGUI)
            {
                // On release, the same condition that marked the run as Runing during drag also
                // turns the JIEGOU group visible before marking it End.
                MBaseEvent.Instane.mVisibleCtr(MEventType.EngineType.JIEGOU, true);
                ModelAttribute_Struc.runingEnd = ModelAttribute_Struc.RuningEnd.End;
            }
        }


    }
}
