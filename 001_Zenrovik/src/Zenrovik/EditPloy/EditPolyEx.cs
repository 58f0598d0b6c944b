using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Editor state shared by the tools: the context of the active editable object, the selection,
    /// the mouse ray in the object's space and the current tool.
    /// </summary>
    public static class EditPolyEx
    {
        static EditPolyContext context_;
        static ElementSet selectedElements_;

        /// <summary>
        /// Follows EditablePoly.ActiveObj: a new active object gets a new context and an empty
        /// selection. Null while no object is active.
        /// </summary>
        public static EditPolyContext Context
        {
            get
            {
                EditablePoly active = EditablePoly.ActiveObj;
                if (active == null)
                    return null;
                if (context_ == null || context_.editablePoly != active)
                {
                    context_ = new EditPolyContext(active);
                    selectedElements_ = null;
                }
                return context_;
            }
        }

        public static ElementSet SelectedElements
        {
            get
            {
                if (selectedElements_ == null)
                    selectedElements_ = ElementSet.Create();
                return selectedElements_;
            }
        }

        /// <summary>
        /// The mouse ray in the active object's space; the world ray while none is active.
        /// </summary>
        public static Ray LocalRay
        {
            get { return Context != null ? Context.LocalRay : EditorUtil.WorldRay(); }
        }

        public static Camera CurrentCamera
        {
            get { return Camera.main; }
        }

        public static BaseTool CurrentTool { get; private set; }

        /// <summary>
        /// The default is no tool: the plain hard-decoration view, where clicks go to the
        /// surfaces (and the camera) rather than to the mesh.
        /// </summary>
        public static void SwitchToolToDefault()
        {
            SwitchTool(null, ESwitchOptions.None);
        }

        /// <summary>
        /// Ends the current tool (unless told to skip that) and starts the new one; switching to
        /// the current tool does nothing, and null leaves no tool.
        /// </summary>
        public static void SwitchTool(BaseTool tool, ESwitchOptions options)
        {
            if (tool == CurrentTool)
                return;

            // The old tool ends while it is still current, since its End may record undo steps
            // that depend on which tool made them.
            if (CurrentTool != null && (options & ESwitchOptions.Skip_Finish_Current_Tool) == 0)
                CurrentTool.End();
            CurrentTool = tool;
            if (tool != null)
                tool.Start();
        }

        /// <summary>
        /// Hands a typed value to the current tool.
        /// </summary>
        public static void OnPropertiesChanged(string str)
        {
            if (CurrentTool != null)
                CurrentTool.SetPropertie(str);
        }
    }
}
