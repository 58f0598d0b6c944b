using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// A modelling tool. UModelerEditor starts and ends it through EditPolyEx.SwitchTool and feeds
    /// it the mouse, keys and typed values; the hooks do nothing unless a tool overrides them.
    /// Tools are ScriptableObjects made by ToolFactory, so their OnEnable sets up their
    /// properties.
    /// </summary>
    public abstract class BaseTool : ScriptableObject
    {
        protected BaseToolProperties properties_;
        protected object propertiesNoValidate_;

        public virtual void Start()
        {
        }

        public virtual void End()
        {
        }

        /// <summary>
        /// Runs after an undo step restored the mesh, so the tool can drop state that refers to
        /// the replaced polygons.
        /// </summary>
        public virtual void JobsAfterUndo()
        {
        }

        public virtual void OnPropertiesChanged()
        {
        }

        /// <summary>
        /// ESC: by default leaves the tool for the default one.
        /// </summary>
        protected virtual void Cancel()
        {
            EditPolyEx.SwitchToolToDefault();
        }

        /// <summary>
        /// SPACE: commits the tool's current job.
        /// </summary>
        protected virtual void Done()
        {
        }

        public virtual void OnLMBDown()
        {
        }

        public virtual void OnLMBUp()
        {
        }

        public virtual void OnMouseDrag()
        {
        }

        public virtual void OnMouseMove()
        {
        }

        /// <summary>
        /// A value typed in the input bar, the fields joined with commas.
        /// </summary>
        public virtual void SetPropertie(string str)
        {
        }

        /// <summary>
        /// Draws the tool's preview after the camera has rendered.
        /// </summary>
        public virtual void Display()
        {
        }

        /// <summary>
        /// Dimension lines to show with the preview; null for none.
        /// </summary>
        public virtual List<RulerEdge> GetRulerEdges()
        {
            return null;
        }

        public virtual bool ShouldUpdatePivot()
        {
            return true;
        }

        public virtual ToolMode GetToolMode()
        {
            return ToolMode.EditMode;
        }

        /// <summary>
        /// True when the tool used the wheel, so the camera must not zoom.
        /// </summary>
        public virtual bool OnMouseScrollWheel(float delta)
        {
            return false;
        }

        /// <summary>
        /// Immediate-mode controls of the tool; display false only asks whether it has any.
        /// </summary>
        public virtual bool OnInspectorGUI(bool display = true)
        {
            return false;
        }

        /// <summary>
        /// Called when the input bar's fields were set, so the tool can react to the new values.
        /// </summary>
        public virtual void OnInputRefresh()
        {
        }

        /// <summary>
        /// ESC cancels and SPACE commits; the editor passes the keys here because Cancel and Done
        /// belong to the tool.
        /// </summary>
        public void OnKeyDown(KeyCode key)
        {
            if (key == KeyCode.Escape)
                Cancel();
            else if (key == KeyCode.Space)
                Done();
        }

        public T Properties<T>() where T : BaseToolProperties
        {
            return properties_ as T;
        }

        public T PropertiesNoValidate<T>() where T : class
        {
            return propertiesNoValidate_ as T;
        }

        public void SetProperties(Type propertiesType)
        {
            properties_ = (BaseToolProperties)Activator.CreateInstance(propertiesType);
        }

        /// <summary>
        /// The second set holds values that are taken as they are; it may be a ScriptableObject.
        /// </summary>
        public void SetProperties(Type propertiesType, Type noValidateType)
        {
            SetProperties(propertiesType);
            propertiesNoValidate_ = typeof(ScriptableObject).IsAssignableFrom(noValidateType)
                ? ScriptableObject.CreateInstance(noValidateType)
                : Activator.CreateInstance(noValidateType);
        }
    }
}
