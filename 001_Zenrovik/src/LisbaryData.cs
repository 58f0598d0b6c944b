using UnityEngine;

/// <summary>
/// What OperateTool keeps for each registered handle of the move/rotate tool: its role and the
/// colour it had when it registered.
/// </summary>
public class LisbaryData
{
    public OperateTool.ToolType toolType;
    public Color32 InitColor;
}
