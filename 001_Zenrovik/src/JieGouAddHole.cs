/// <summary>
/// Helpers of the wall-hole tool: while shown, the openings cut with the tool (goods id "0") can
/// be picked to edit them.
/// </summary>
public static class JieGouAddHole
{
    public static void VisibleCtr(bool bl)
    {
        foreach (DWinfo dw in DWManager.dwObjs)
        {
            if (dw == null || dw.goodID != "0" || dw.holeFrame == null)
            {
                continue;
            }
            UnityEngine.BoxCollider box = dw.holeFrame.GetComponent<UnityEngine.BoxCollider>();
            if (box != null)
            {
                box.enabled = bl;
            }
        }
    }
}
