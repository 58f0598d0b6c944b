/*
 * Draws the outline of one GameObject's box collider as a wireframe box, using immediate-mode GL
 * lines. The static DrawLine method records the object and its colour in the shared dicPrepare
 * table. On first use it creates a single BoundsLine, whose constructor subscribes OnPostREvtHdl
 * to UFrame.OnPostREvt. Each time that event fires, the handler redraws every entry in the table.
 * DrawLine clears the table before adding, so entries made through it leave only the latest
 * object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BoundsLine
{
    /// <summary>
    /// Object from the most recent DrawLine call. CancelLastDraw and CancelAllDraw act on it, and
    /// its OpenGLOutLine component is switched on and off through it.
    /// </summary>
    private static GameObject lastObj;
    private static BoundsLine instance;
    /// <summary>
    /// A copy of the loaded material, so changing its colour for each entry leaves the shared asset
    /// unchanged.
    /// </summary>
    private Material lineMat = UnityEngine.Object.Instantiate<Material>(Resources.Load<Material>("Materials/Bounds"));
    /// <summary>
    /// Entries whose object was destroyed are collected here during the walk. They are removed
    /// after the loop, because changing dicPrepare inside its own foreach would break the
    /// enumeration.
    /// </summary>
    private List<GameObject> removedList = new List<GameObject>();

    public BoundsLine()
    {
        UFrame.OnPostREvt += new Action(this.OnPostREvtHdl);
    }

    /// <summary>
    /// For each entry, reads the box collider's local center and size and turns them into eight
    /// world-space corners. It then draws the bottom and top rectangles and the four upright edges
    /// with lineMat.
    /// </summary>
    private void OnPostREvtHdl()
    {
        foreach (DrawData data in dicPrepare.Values)
        {
            // Unity's bool test on a destroyed GameObject gives false, so a destroyed key ends up
            // here instead of being drawn.
            if (!data.prepareObj)
            {
                this.removedList.Add(data.prepareObj);
            }
            else
            {
                this.lineMat.color = data.usedColor;
                // A BoxCollider is added only to objects that already have a MeshCollider; the
                // BoxCollider's center and size give the box drawn below.
                if (!data.prepareObj.GetComponent<BoxCollider>() && data.prepareObj.GetComponent<MeshCollider>())
                {
                    data.prepareObj.AddComponent<BoxCollider>();
                }
                BoxCollider boxCollider = data.prepareObj.GetComponent<BoxCollider>();
                Vector3 center = boxCollider.center;
                // Width, height and depth are public statics, so after a redraw they hold the
                // collider size of the last object drawn.
                width = boxCollider.size.x;
                height = boxCollider.size.y;
                depth = boxCollider.size.z;
                // Corners are built in collider-local space as center ± half size, then mapped by
                // TransformPoint, so the box follows the object's position, rotation and scale.
                // Example: center (0,1,0) and size (2,2,2) give bottom0 at local (-1,0,-1) and
                // top2 at (1,2,1).
                Vector3 bottom0 = data.prepareObj.transform.TransformPoint(new Vector3(center.x - (width / 2f), center.y - (height / 2f), center.z - (depth / 2f)));
                Vector3 bottom1 = data.prepareObj.transform.TransformPoint(new Vector3(center.x + (width / 2f), center.y - (height / 2f), center.z - (depth / 2f)));
                Vector3 bottom2 = data.prepareObj.transform.TransformPoint(new Vector3(center.x + (width / 2f), center.y - (height / 2f), center.z + (depth / 2f)));
                Vector3 bottom3 = data.prepareObj.transform.TransformPoint(new Vector3(center.x - (width / 2f), center.y - (height / 2f), center.z + (depth / 2f)));
                Vector3 top0 = data.prepareObj.transform.TransformPoint(new Vector3(center.x - (width / 2f), center.y + (height / 2f), center.z - (depth / 2f)));
                Vector3 top1 = data.prepareObj.transform.TransformPoint(new Vector3(center.x + (width / 2f), center.y + (height / 2f), center.z - (depth / 2f)));
                Vector3 top2 = data.prepareObj.transform.TransformPoint(new Vector3(center.x + (width / 2f), center.y + (height / 2f), center.z + (depth / 2f)));
                Vector3 top3 = data.prepareObj.transform.TransformPoint(new Vector3(center.x - (width / 2f), center.y + (height / 2f), center.z + (depth / 2f)));
                GL.PushMatrix();
                // SetPass must run before GL.Begin so the lines use lineMat with the colour set
                // just above.
                this.lineMat.SetPass(0);
                // The bottom face, closed by repeating the first corner.
                // The second strip is the top face.
                GL.Begin(GL.LINE_STRIP);
                GL.Vertex(bottom0);
                GL.Vertex(bottom1);
                GL.Vertex(bottom2);
                GL.Vertex(bottom3);
                GL.Vertex(bottom0);
                GL.End();
                GL.Begin(GL.LINE_STRIP);
                GL.Vertex(top0);
                GL.Vertex(top1);
                GL.Vertex(top2);
                GL.Vertex(top3);
                GL.Vertex(top0);
                GL.End();
                GL.End();
                // The four vertical edges join the bottom and top corners.
                GL.Begin(GL.LINES);
                GL.Vertex(bottom0);
                GL.Vertex(top0);
                GL.End();
                GL.Begin(GL.LINES);
                GL.Vertex(bottom1);
                GL.Vertex(top1);
                GL.End();
                GL.Begin(GL.LINES);
                GL.Vertex(bottom2);
                GL.Vertex(top2);
                GL.End();
                GL.Begin(GL.LINES);
                GL.Vertex(bottom3);
                GL.Vertex(top3);
                GL.End();
                GL.PopMatrix();
            }
        }
        foreach (GameObject removed in this.removedList)
        {
            CancelDraw(removed);
        }
    }

    /// <summary>
    /// Shows the bounds of obj in the given colour and replaces whatever was drawn before.
    /// </summary>
    public static void DrawLine(GameObject obj, Color color)
    {
        // One drawer is made on first use; its constructor hooks the post-render event.
        if (instance == null) instance = new BoundsLine();
        // Clears all earlier entries and turns off the previous object's OpenGLOutLine before this
        // object is registered.
        CancelAllDraw();
        if (dicPrepare.ContainsKey(obj))
        {
            dicPrepare[obj].usedColor = color;
        }
        else
        {
            dicPrepare.Add(obj, new DrawData()
            {
                prepareObj = obj,
                usedColor = color
            });
        }
        lastObj = obj;
        // A destroyed obj still gets a table entry above but no OpenGLOutLine; the next redraw
        // queues that entry for removal.
        if (lastObj)
        {
            if (!lastObj.GetComponent<OpenGLOutLine>())
            {
                lastObj.AddComponent<OpenGLOutLine>();
            }
            lastObj.GetComponent<OpenGLOutLine>().enabled = true;
        }
    }

    /// <summary>
    /// Removing a key that is not in the table does nothing.
    /// </summary>
    public static void CancelDraw(GameObject obj)
    {
        dicPrepare.Remove(obj);
    }

    /// <summary>
    /// Removes only the last object's entry and, unlike CancelAllDraw, leaves its OpenGLOutLine
    /// enabled.
    /// </summary>
    public static void CancelLastDraw()
    {
        if (lastObj)
        {
            dicPrepare.Remove(lastObj);
        }
    }

    /// <summary>
    /// Empties the whole table and disables the last object's OpenGLOutLine if it has one; lastObj
    /// itself keeps its value.
    /// </summary>
    public static void CancelAllDraw()
    {
        dicPrepare.Clear();
        if ((lastObj != null) && (lastObj.GetComponent<OpenGLOutLine>() != null))
        {
            lastObj.GetComponent<OpenGLOutLine>().enabled = false;
        }
    }

    public static float depth = 0f;
    /// <summary>
    /// Keyed by GameObject, so each object has one colour; every redraw walks all entries.
    /// </summary>
    public static Dictionary<GameObject, DrawData> dicPrepare = new Dictionary<GameObject, DrawData>();
    public static float height = 0f;
    public static float width = 0f;

    public class DrawData
    {
        public GameObject prepareObj;
        public Color usedColor;
    }
}
