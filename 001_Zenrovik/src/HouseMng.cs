using System.Collections.Generic;
using AnalyticGeometry2D;
using UnityEngine;

/// <summary>
/// Front of the house for panels and exports: the plan's name and total area, and the
/// visibility of room labels, size labels and floors. The objects themselves live in CreateHouse.
/// </summary>
public static class HouseMng
{
    private static bool uiActive = true;

    /// <summary>
    /// Name of the plan being edited.
    /// </summary>
    public static string CurHuxingName { get; set; }

    public static Transform Root
    {
        get { return CreateHouse.Instance.Root; }
    }

    public static Transform House3D
    {
        get { return CreateHouse.Instance.House3D; }
    }

    public static Dictionary<Point, GameObject> floorObjs
    {
        get { return CreateHouse.floorObjs; }
    }

    /// <summary>
    /// Whether the room labels were last switched on through SetRoomUIActive.
    /// </summary>
    public static bool UIactive
    {
        get { return uiActive; }
    }

    public static bool ShowRoom
    {
        get { return CreateHouse.ShowRoom; }
    }

    public static bool ShouArea
    {
        get { return CreateHouse.ShouArea; }
    }

    /// <summary>
    /// Sum of the room floor areas in m².
    /// </summary>
    public static float GetTotalArea()
    {
        float area = 0;
        foreach (var item in CreateHouse.roomsInfos)
        {
            area += Mathf.Abs(Polygon.Area(item.Value.points));
        }
        return area;
    }

    /// <summary>
    /// Shows or hides the room labels and the size labels.
    /// </summary>
    public static void SetRoomUIActive(bool b)
    {
        uiActive = b;
        CreateHouse.Instance.SetRoomUIActive(b);
    }

    /// <summary>
    /// Shows or hides the size labels only.
    /// </summary>
    public static void SetRoomChiCunActive(bool b)
    {
        foreach (var item in DrawHouseUnit.sizeLineUi)
        {
            item.Key.SetActive(b);
        }
    }

    public static void SetHouseFLActive(bool b)
    {
        CreateHouse.Instance.HouseFL.gameObject.SetActive(b);
    }
}
