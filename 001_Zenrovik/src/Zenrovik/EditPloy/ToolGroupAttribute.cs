using System;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Layout of one toolbar group, set on the EToolGroup members: buttons per row and whether
    /// the group is shown at all.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ToolGroupAttribute : Attribute
    {
        public int itemCountOfRow = 1;
        public bool visible = true;
    }
}
