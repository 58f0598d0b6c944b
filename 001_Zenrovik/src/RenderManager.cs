/*
 * Runs the render pass over the scene. RendValue sets up the render camera, then the lights, then
 * the model materials, and swaps wall and roof materials by layer. EndRend reverses the camera,
 * the model materials and the wall and roof swap; XEndRend restores the camera, returns to the 3D
 * view and clears isRendeding. InitialRooms turns room outlines into Polygons and stores their
 * combined bounds.
 */
using System.Collections.Generic;
using UnityEngine;

public class RenderManager : Singleton<RenderManager>
{
    public List<Polygon> rooms;
    public bool isRendeding = false;

    public float xMin, xMax, yMin, yMax,xMaxWidth,yMaxWidth,xyMaxWidth,xCenter,yCenter;

    public EnumList.RenderType _renderType;
  
    public void Clear()
    {
        // Drops the render camera reference and the textures-read flag held by other singletons.
        RendCamera.Instance.rendCamera = null;
        RendedTexturesList.Instance.readedTextures = false;
    }
    public void RendValue()
    {
        RendCamera.Instance.RdCamera();

        RenderLights.Instance.RendLightsValue();

        RenderMaterials.Instance.RendModelMats();
        // Walls and roofs get their render colours, picked by layer; EndRend puts them back.
        foreach (var meshRenderer in UnityEngine.Object.FindObjectsOfType<MeshRenderer>())
        {
            if (meshRenderer.gameObject.layer == LyMgr.L_WallLayer)
            {
                RenderMaterials.Instance.RendResWall(meshRenderer.gameObject, true);
            }
            else if (meshRenderer.gameObject.layer == LyMgr.L_RoofLayer)
            {
                RenderMaterials.Instance.RendResRoof(meshRenderer.gameObject, true);
            }
        }
    }

    public void EndRend()
    {
        RendCamera.Instance.EndRdCamera();

        RenderMaterials.Instance.EndRendModelMats();
        var allMeshRenderer = UnityEngine.Object.FindObjectsOfType<MeshRenderer>();
        foreach (var meshRenderer in allMeshRenderer)
        {
            if (meshRenderer.gameObject.layer == LyMgr.L_WallLayer)
            {
                RenderMaterials.Instance.RendResWall(meshRenderer.gameObject, false);
            }
            else if (meshRenderer.gameObject.layer == LyMgr.L_RoofLayer)
            {
                RenderMaterials.Instance.RendResRoof(meshRenderer.gameObject, false);
            }
        }
    }
    public void InitialRooms(List<List<AnalyticGeometry2D.Point>> huiluList)
    {
        // Replaces any earlier room list; huiluList must hold at least one outline, since CalcSize
        // reads rooms[0].
        rooms= new List<Polygon>();
        for (int i = 0; i < huiluList.Count; i++)
        {
            rooms.Add(new Polygon(huiluList[i]));
        }

        CalcSize();
    }

    private void CalcSize()
    {
        xMin = rooms[0].XMin;
        xMax = rooms[0].XMax;
        yMin = rooms[0].YMin;
        yMax = rooms[0].YMax;
        xMaxWidth=rooms[0].XMaxWidth;
        yMaxWidth=rooms[0].YMaxWidth;
        xyMaxWidth = rooms[0].XyMaxWidth;
        xCenter = (xMax + xMin) / 2;
        yCenter = (yMax + yMin) / 2;
        // A single room keeps its own Polygon widths instead of recomputing them from the bounds.
        if (rooms.Count==1)
        {
            return;
        }
        // Several rooms widen the bounds to their union: rooms spanning x 0..4 and 3..10 give xMin
        // 0, xMax 10, xMaxWidth 10 and xCenter 5, and xyMaxWidth is the larger of the x and y
        // widths.
        for (int i = 1; i < rooms.Count; i++)
        {
            xMin = Mathf.Min(rooms[i].XMin, xMin);
            xMax = Mathf.Max(rooms[i].XMax, xMax);

            yMin = Mathf.Min(rooms[i].YMin, yMin);
            yMax = Mathf.Max(rooms[i].YMax, yMax);
        }

        xMaxWidth = xMax - xMin;
        yMaxWidth = yMax - yMin;
        xCenter = (xMax + xMin) / 2;
        yCenter = (yMax + yMin) / 2;
        xyMaxWidth = Mathf.Max(xMaxWidth, yMaxWidth);
    }
    public void XEndRend()
    {
        RendCamera.Instance.RestoreCamera();
        ViewState.OnViewState(EnumList.ViewType.ThreeD);
        this.isRendeding = false;
    }
}
