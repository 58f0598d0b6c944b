/*
 * Undo command that snapshots the current EditRegion and a clone of the editable mesh when
 * constructed. Revoke restores the region, or activates EdgeTool if there was none, and then
 * restores the mesh. Recovery deletes the poly when no region is active and otherwise clears the
 * region.
 */
using Zenrovik.EditPloy;  
using UnityEngine;
using UnityEngine.UI;

namespace Zenrovik.EditPloy
{
    public class WipeUndo : BaseCommand
    {
        #region variables 
        EditableMesh EdMesh_;
        EditRegion _curEditRg;
        #endregion
        #region constructor
        public WipeUndo()
        {
            _curEditRg = EditRegion.curEditRg;
            EdMesh_ = EditPolyEx.Context.EditableMesh.PolyClone();
        }
        #endregion
        #region method 
        public void Forward()
        { 
        }
        public void Revoke()
        {
            if (_curEditRg == null)
            {
                UModelerEditor.Instance.SetActive(typeof(EdgeTool));
            }
            else
            {
                EditRegion.curEditRg = _curEditRg;
                
            }
            // The mesh is restored in both branches, after the region or tool has been set.
            EditPolyEx.Context.EditableMesh.ReplaceWith(EdMesh_);
            EditPolyEx.Context.CompileAll();
        }
        public void Recovery()
        {
            if (EditRegion.curEditRg == null)
            {
                EditablePoly.Delete();
            }
            else
            {
                EditRegion.curEditRg?.Clear();
                return;
            }
        }
        #endregion
         
    }
}
