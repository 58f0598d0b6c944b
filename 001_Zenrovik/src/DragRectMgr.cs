using UnityEngine;

/// <summary>
/// Bounds of a dragged object.
/// </summary>
public static class DragRectMgr
{
    /// <summary>
    /// The lowest and the highest corner of the box around all renderers under obj (its own
    /// position twice when it has none).
    /// </summary>
    public static Vector3[] GetTwoBoundPos(GameObject obj)
    {
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
        if (renderers.Length == 0)
        {
            return new Vector3[] { obj.transform.position, obj.transform.position };
        }
        Bounds bounds = renderers[0].bounds;
        for (int i = 1; i < renderers.Length; i++)
        {
            bounds.Encapsulate(renderers[i].bounds);
        }
        return new Vector3[] { bounds.min, bounds.max };
    }
}
