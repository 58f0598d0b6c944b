using Zenrovik.EditPloy;  
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Undo entry for shape tools, keeping a mesh clone from creation time and the command that was
    /// current then.
    /// </summary>
    public class ShapeUndo<T> :  BaseCommand where T : BaseTool
    {
        EditableMesh EdMesh_;
        BaseCommand prevCommand;
        public int nodeCount;
        public ShapeType nodeType;

        T _parentCtrl;
        ShapeUndo<T> _prevState;
        public ShapeUndo(ShapeType type, T parentCtrl = null, ShapeUndo<T> prevState = null)
        {
            _prevState = prevState;
            EdMesh_ = EditPolyEx.Context.EditableMesh.PolyClone();
            if (CollectCommandManager.linkedListCommand.Count > 0
                && CollectCommandManager.CurNode != null)
            {
                prevCommand = CollectCommandManager.CurNode.Value;
            }
            nodeCount = CollectCommandManager.linkedListCommand.Count + 1;
            nodeType = type;
            _parentCtrl = parentCtrl;
        }
        #region method 
        public void Forward()
        { 
        }
        /// <summary>
        /// Restores the chained earlier state (the mesh a tool recorded before its change) or else
        /// the previous command, then lets the owning tool redo its own post-undo work.
        /// </summary>
        public void Revoke()
        { 
            if (_prevState != null)
            {
                _prevState.Recovery();
                if (_parentCtrl != null)
                {
                    _parentCtrl.JobsAfterUndo();
                }
            }
            else if (prevCommand != null)
            {
                prevCommand.Recovery();

                if (_parentCtrl != null)
                {
                    _parentCtrl.JobsAfterUndo();
                }
            }
        }
        /// <summary>
        /// The tool is switched to the default and the selection dropped before the mesh is
        /// replaced, so that no active tool or selected element holds on to the old mesh.
        /// </summary>
        public void Recovery()
        {
            EditPolyEx.SwitchToolToDefault();
            EditPolyEx.SelectedElements.Clear();
            EditPolyEx.Context.EditableMesh.ReplaceWith(EdMesh_);
            EditPolyEx.Context.CompileAll();
        }

        #endregion
    }
}
