/*
 * Turns the house's rooms into CAD outline data and gathers top-facing vertices of model meshes.
 * CalCAD builds a floor outline, a roof outline and one outline per wall object for each room in
 * CreateHouse.roomsInfos, all in world space. It groups them per room in cadData and hands that
 * dictionary to the plan-drawing UI panel. ModelTopDataCAD walks a GameObject hierarchy for
 * MeshFilters and keeps the vertices whose normals point toward a given axis.
 */
using netDxf;
using netDxf.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class DrawCADManager : Singleton<DrawCADManager>
{
    /// <summary>
    /// Holds one wall object's world-space outline and hole polygons, together with the edge they
    /// came from, until they are turned into a Wall entry.
    /// </summary>
    public class InWallPointList
    {
        public List<Vector3> outPoints;
        public List<List<Vector3>> holdsPoints;
        public InOutDHEdge inOutDHEdge;
        public InWallPointList(List<Vector3> _outPoints, List<List<Vector3>> _holdsPoints, InOutDHEdge _inOutDHEdge)
        {
            this.outPoints = _outPoints;
            this.holdsPoints = _holdsPoints;
            this.inOutDHEdge = _inOutDHEdge;
        }
    }

    /// <summary>
    /// Maps each room key to its outlines. The inner keys are List&lt;Vector3&gt; instances, which
    /// compare by reference, so every list built in CalCAD becomes its own key even when it holds
    /// the same points as another.
    /// </summary>
    Dictionary<AnalyticGeometry2D.Point, Dictionary<List<Vector3>, CADDataWallRoofFloor>> cadData = new Dictionary<AnalyticGeometry2D.Point, Dictionary<List<Vector3>, CADDataWallRoofFloor>>();

    /// <summary>
    /// Rebuilds cadData from scratch on each call, so entries from rooms that no longer exist do
    /// not survive.
    /// </summary>
    public void CalCAD()
    {
        cadData.Clear();
        foreach (var point in CreateHouse.roomsInfos.Keys)
        {
            CreateHouse.RoomInfo roomInfo = CreateHouse.roomsInfos[point];
            List<Vector3> outPoints = new List<Vector3>();
            List<Vector3> roofoutPoints = new List<Vector3>();
            Dictionary<Transform,InWallPointList> inOutDHEdgesPoints = new Dictionary<Transform, InWallPointList>();
            for (int i = 0; i < roomInfo.points.Count; i++)
            {
                // Room points are 2D and their y becomes world z. For example, (3,5) gives a floor
                // point (3,0,5) and a roof point (3,WallHeight,5).
                Vector3 roomPoint = new Vector3(roomInfo.points[i].x, 0, roomInfo.points[i].y);
                outPoints.Add(roomPoint);
                Vector3 roomRoofPoint = new Vector3(roomInfo.points[i].x, DHConfig.WallHeight, roomInfo.points[i].y);
                roofoutPoints.Add(roomRoofPoint);
            }
            for (int i = 0; i < roomInfo.inDHEdges.Count; i++)
            {
                InOutDHEdge inOutDHEdge = roomInfo.inDHEdges[i];
                PolygonInfo polygonInfo = inOutDHEdge.instanceObj.GetComponent<PolygonInfo>();
                List<Vector3> wallOutPoints = new List<Vector3>();
                List<List<Vector3>> wallholdPoints = new List<List<Vector3>>();
                for (int j = 0; j < polygonInfo.outPolygon.Count; j++)
                {
                    // Only the object's position is added. Rotation and scale of the wall object
                    // are not applied to the polygon points.
                    wallOutPoints.Add(polygonInfo.outPolygon[j] + inOutDHEdge.instanceObj.transform.position);
                }
                for (int j = 0; j < polygonInfo.holdPolygons.Count; j++)
                {
                    // The hole is copied into a new list before it is offset, so the PolygonInfo's
                    // own hole points stay unchanged.
                    List<Vector3> wallHoldPoints = new List<Vector3>(polygonInfo.holdPolygons[j]);
                    for (int k = 0; k < wallHoldPoints.Count; k++)
                    {
                        wallHoldPoints[k] = wallHoldPoints[k] + inOutDHEdge.instanceObj.transform.position;
                    }
                    wallholdPoints.Add(wallHoldPoints);
                }
                // Several inner edges can share one instance object. Keying by its transform keeps
                // only the first edge's data, so each wall object gives one Wall entry.
                if (!inOutDHEdgesPoints.ContainsKey(inOutDHEdge.instanceObj.transform))
                {
                    inOutDHEdgesPoints.Add(inOutDHEdge.instanceObj.transform,new InWallPointList(wallOutPoints,wallholdPoints, inOutDHEdge));
                }
            }
            if (!cadData.ContainsKey(point))
            {
                cadData.Add(point, new Dictionary<List<Vector3>, CADDataWallRoofFloor>());

            }
            Dictionary<List<Vector3>, CADDataWallRoofFloor> cADDatas = cadData[point];
            // Floor and roof entries carry no holes, an empty model list and a null edge. Only
            // wall entries keep their InOutDHEdge.
            if (!cADDatas.ContainsKey(outPoints))
                cADDatas.Add(outPoints, new CADDataWallRoofFloor(new List<Transform>() { CreateHouse.floorObjs[point].transform }, CADDataType.Floor, outPoints, new List<List<Vector3>>(), new List<CADModelData>(),null));
            if (!cADDatas.ContainsKey(roofoutPoints))
                cADDatas.Add(roofoutPoints, new CADDataWallRoofFloor(new List<Transform>() { CreateHouse.roofObjs[point].transform }, CADDataType.Roof, roofoutPoints, new List<List<Vector3>>(), new List<CADModelData>(), null));

            foreach (InWallPointList wallPointList in inOutDHEdgesPoints.Values)
            {
                // Add is used without a check. Each outline list here is a distinct instance, so
                // no key repeats.
                cADDatas.Add(wallPointList.outPoints, new CADDataWallRoofFloor(new List<Transform>() { wallPointList.inOutDHEdge.instanceObj.transform},CADDataType.Wall, wallPointList.outPoints, wallPointList.holdsPoints, new List<CADModelData>(),wallPointList.inOutDHEdge));
            }

        }
        // Passes the whole per-room dictionary to the drawing panel once, after every room has
        // been processed.
        CommInter.OnOpenTopPanelData(EnumList.PanelName.UICalPlanDrawing, cadData, UIManager.UITrasType.TopUI);

    }

    private void Export()
    {
        Dictionary<GameObject, CADDataBase> pointsDict = new Dictionary<GameObject, CADDataBase>();

        Debug.LogError(pointsDict.Values.Count);
        foreach (var item in pointsDict.Values)
        {
            for (int i = 0; i < item.outLinePoints.Count; i++)
            {
                vector3s.Add(item.outLinePoints[i]);
            }
        }
        for (int i = 0; i < pointsDict.Values.Count; i++)
        {
            if (i == 0)
            {
                Singleton<CADExport>.Instance.GetFace(vector3s[0], vector3s[1], vector3s[2], vector3s[3]);
            }
            else
            {
                // Reads four consecutive points per face, starting at index 4i. For example, i = 2
                // uses points 8, 9, 10 and 11.
                Singleton<CADExport>.Instance.GetFace(vector3s[i + 3 * i], vector3s[i + 1 + 3 * i], vector3s[i + 2 + 3 * i], vector3s[i + 3 + 3 * i]);
            }
        }
    }

    /// <summary>
    /// Shared buffer that Export appends outline points to. It is never cleared, so points add up
    /// across calls.
    /// </summary>
    List<Vector3> vector3s = new List<Vector3>();
}
/// <summary>
/// CAD entry for a floor, roof or wall: the outline from the base class, plus hole polygons,
/// attached model data and, for walls only, the source edge.
/// </summary>
public class CADDataWallRoofFloor : CADDataBase
{
    public InOutDHEdge inDHEdge;
    public List<List<Vector3>> holdsPoints = new List<List<Vector3>>();
    public List<CADModelData> modelData = new List<CADModelData>();
    public CADDataWallRoofFloor(List<Transform> _objTrans, CADDataType _cADDataType, List<Vector3> _outLinePoints, List<List<Vector3>> _holdsPoints, List<CADModelData> _modelData , InOutDHEdge _inDHEdge) : base(_objTrans, _cADDataType, _outLinePoints)
    {
        holdsPoints = _holdsPoints;
        modelData = _modelData;
        inDHEdge = _inDHEdge;
    }

}

public class CADModelData : CADDataBase
{
    public CADModelData(List<Transform> _objTrans, CADDataType _cADDataType, List<Vector3> _outLinePoints) : base(_objTrans, _cADDataType, _outLinePoints)
    {
    }
}

/// <summary>
/// Stores the inputs by reference, so later changes to the passed lists show up in the entry.
/// </summary>
public class CADDataBase
{
    public List<Transform> objTrans;
    public CADDataType cADDataType;
    public List<Vector3> outLinePoints = new List<Vector3>();
    public CADDataBase(List<Transform> _objTrans, CADDataType _cADDataType, List<Vector3> _outLinePoints)
    {
        objTrans = _objTrans;
        cADDataType = _cADDataType;
        this.outLinePoints = _outLinePoints;
    }
}
public class ModelTopDataCAD : Singleton<ModelTopDataCAD>
{
    List<MeshFilter> meshFilters = new List<MeshFilter>();

    /// <summary>
    /// Returns every vertex, from all meshes under obj, whose normal is within 90 degrees of axis.
    /// For example, with axis (0,1,0), a normal (1,0,0) gives a dot product of 0 and is kept, while
    /// (0,-1,0) is dropped.
    /// </summary>
    public List<Vector3> CalModelData(GameObject obj, Vector3 axis)
    {
        List<Vector3[]> vectors = new List<Vector3[]>();
        List<Vector3[]> normals = new List<Vector3[]>();

        // meshFilters is shared state filled by GetMeshs, so it must be cleared before each
        // traversal.
        meshFilters.Clear();
        GetMeshs(obj);
        for (int i = 0; i < meshFilters.Count; i++)
        {
            Transform transform = meshFilters[i].transform;
            Vector3[] points1 = meshFilters[i].mesh.vertices;
            for (int j = 0; j < points1.Length; j++)
            {
                // Vertices are scaled by the world scale only. No rotation or position is applied,
                // so results stay relative to each mesh's pivot.
                points1[j] = new Vector3(points1[j].x * transform.lossyScale.x, points1[j].y * transform.lossyScale.y, points1[j].z * transform.lossyScale.z);
            }
            vectors.Add(points1);
            normals.Add(meshFilters[i].mesh.normals);
        }

        Dictionary<int, List<int>> cadModelDataDic = new Dictionary<int, List<int>>();

        for (int i = 0; i < normals.Count; i++)
        {
            Vector3[] tempNormals = normals[i];
            for (int j = 0; j < tempNormals.Length; j++)
            {
                // Normals are indexed in parallel with the vertices, so j selects the matching
                // vertex in vectors[i].
                if (Vector3.Dot(tempNormals[j].normalized, axis.normalized) >= 0)
                {
                    if (!cadModelDataDic.ContainsKey(i))
                    {
                        cadModelDataDic.Add(i, new List<int> { j });
                    }
                    else
                    {
                        cadModelDataDic[i].Add(j);
                    }
                }
            }
        }
        List<Vector3> cadModelDatas = new List<Vector3>();
        // Output is grouped by mesh in traversal order, with vertex order kept within each mesh.
        // Meshes with no qualifying vertex add nothing.
        foreach (var item in cadModelDataDic)
        {
            for (int i = 0; i < item.Value.Count; i++)
            {
                cadModelDatas.Add(vectors[item.Key][item.Value[i]]);
            }
        }
        return cadModelDatas;


    }

    /// <summary>
    /// Depth-first and recursive: it adds the object's own MeshFilter before visiting its children
    /// in sibling order.
    /// </summary>
    void GetMeshs(GameObject obj)
    {
        if (obj.GetComponent<MeshFilter>())
        {
            meshFilters.Add(obj.GetComponent<MeshFilter>());
        }
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            GameObject childObj = obj.transform.GetChild(i).gameObject;
            GetMeshs(childObj);
        }
    }
}
