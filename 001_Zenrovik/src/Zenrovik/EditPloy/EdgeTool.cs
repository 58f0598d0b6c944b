namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Edge transform tool: the vertex tool's behaviour on edges.
    /// </summary>
    [Tool(EToolGroup.Transform, true, "",
        desc = "Selects and transforms edges. Drag an edge or the gizmo to move it; CTRL adds to the selection.",
        priority = 1)]
    public class EdgeTool : TransformTool
    {
        public EdgeTool() : base(EElementType.Edge)
        {
        }
    }
}
