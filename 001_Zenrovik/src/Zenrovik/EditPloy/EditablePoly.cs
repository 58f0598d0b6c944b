using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// The component that makes a GameObject editable: it holds the polygons and the materials
    /// they are drawn with. One object at a time is the active one being edited.
    /// </summary>
    public class EditablePoly : MonoBehaviour
    {
        public static EditablePoly ActiveObj { get; set; }

        private EditableMesh editableMesh_;
        private List<Material> materials_ = new List<Material>();

        /// <summary>
        /// When true the compiled mesh also carries every triangle turned round, so the surface
        /// shows from both sides.
        /// </summary>
        public bool Backfaces;

        public List<Material> materials
        {
            get { return materials_; }
            set { materials_ = value; }
        }

        public EditableMesh EditableMesh
        {
            get
            {
                if (editableMesh_ == null) editableMesh_ = new EditableMesh();
                return editableMesh_;
            }
        }

        /// <summary>
        /// Destroys the active object and leaves no object active.
        /// </summary>
        public static void Delete()
        {
            if (ActiveObj == null) return;
            GameObject go = ActiveObj.gameObject;
            ActiveObj = null;
            Destroy(go);
        }
    }
}
