/*
 * Undo command for the line tool. The constructor snapshots the tool's spots and a clone of the
 * editable mesh, and Recovery puts both back. Revoke first recovers the command that was current
 * in CollectCommandManager when this one was built. Only when there is none does it fall back to
 * an explicitly chained earlier LineUndo.
 */
using System.Collections.Generic;
using Zenrovik.EditPloy;
using UnityEngine;
using UnityEngine.UI;

namespace Zenrovik.EditPloy
{
    public class LineUndo : BaseCommand
    {
        #region variables  
        List<SSpot> spots_ = new List<SSpot>();
        EditableMesh EdMesh_;
        BaseCommand prevCommand;
        public LineTool _parentCtrl { get; set; }
        public int nodeCount;
        LineUndo _prevState;
        #endregion

        #region constructor
        public LineUndo(List<SSpot> spots, LineTool parentCtrl, LineUndo prevState = null)
        {
            _prevState = prevState;
            if (spots_ == null)
                spots_ = new List<SSpot>();

            // Spots are cloned here and again on restore, so later edits to the tool's spots never
            // alter the snapshot.
            foreach (var spot in spots)
            {
                spots_.Add(spot.Clone());
            }
            EdMesh_ = EditPolyEx.Context.EditableMesh.PolyClone();
            _parentCtrl = parentCtrl;

            // prevCommand is whatever was current before this command is added. nodeCount assumes
            // this command becomes the next node.
            if (CollectCommandManager.linkedListCommand.Count > 0 && CollectCommandManager.CurNode != null)
            {
                prevCommand = CollectCommandManager.CurNode.Value;
            }
            nodeCount = CollectCommandManager.linkedListCommand.Count + 1;
        }
        #endregion


        #region methods 
        public void Forward()
        {
        }
        public void Revoke()
        {
            if (prevCommand != null)
            {
                prevCommand.Recovery();

                // If the earlier command is not a LineUndo, the tool's spots are cleared after its
                // recovery and _prevState is never consulted.
                if (prevCommand.GetType() != typeof(LineUndo))
                {
                    _parentCtrl.Spots.Clear();
                    return;
                }

            }
            else if (_prevState != null)
            {
                _prevState.Recovery();
            }
        }
        public void Recovery()
        {
            // Order matters: spots are refilled before the mesh is swapped and compiled.
            // OnMouseMove then runs against the restored spots.
            UModelerEditor.Instance.OnToggFreeDraw();
            _parentCtrl.Spots.Clear();
            foreach (var spot in spots_)
            {
                _parentCtrl.Spots.Add(spot.Clone());
            }
            EditPolyEx.Context.EditableMesh.ReplaceWith(EdMesh_);
            EditPolyEx.Context.CompileAll();
            _parentCtrl.OnMouseMove();

        }
        #endregion

    }
}
