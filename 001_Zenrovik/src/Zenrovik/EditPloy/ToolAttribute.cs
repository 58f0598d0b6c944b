using System;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Describes a tool class: its toolbar group, whether it is offered, its icon name, and the
    /// text, help page, order and shortcut key shown for it. Written as [Tool] or [ToolAttribute].
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ToolAttribute : Attribute
    {
        public EToolGroup group;
        public bool visible;
        public string icon;

        public string desc = "";
        public string docwebsite = "";
        /// <summary>
        /// Lower numbers come first inside a group.
        /// </summary>
        public int priority;
        public KeyCode shortcutKeycode = KeyCode.None;

        public ToolAttribute(EToolGroup group, bool visible, string icon)
        {
            this.group = group;
            this.visible = visible;
            this.icon = icon;
        }
    }
}
