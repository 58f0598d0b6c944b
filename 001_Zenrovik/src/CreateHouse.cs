/*
 * Rebuilds the 3D and 2D house scene from DrawHouseUnit's edge and room data, and keeps a name and
 * area label for each room in step with it. RefreshHouses first destroys everything the last build
 * stored in the static dictionaries. It then extrudes each wall's six-point plan, adds top and
 * side cut pieces, builds walls for the edges in onlyEdges, and for each house creates outer
 * walls, room walls, a floor, a roof and a label. Rooms are keyed by a Point of (house index, room
 * index), shared by roomsInfos, floorObjs and roofObjs, so a room keeps its name across a rebuild
 * only while that pair is unchanged. OpenRoomPanel and CloseRoomPanel hook and unhook a rename
 * message that writes into the chosen room.
 */
using System;
using System.Collections.Generic;
using AnalyticGeometry2D;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;
using Vector3 = UnityEngine.Vector3;
using Vector2 = UnityEngine.Vector2;

public class CreateHouse : Singleton<CreateHouse>
{
   /// <summary>
   /// Built houses keyed by build order (0, 1, 2…). Each value is the parent of that house's outer
   /// walls, rooms and roofs, so destroying it removes the roofs too.
   /// </summary>
   public static Dictionary<int, Transform> houses = new Dictionary<int, Transform>();
   /// <summary>
   /// Floors and roofs keyed by (house index, room index), the same key used by roomsInfos. Floors
   /// live under HouseFL and so are destroyed one by one; roofs sit under their house, which is why
   /// roofObjs is only cleared.
   /// </summary>
   public static Dictionary<Point, GameObject> floorObjs = new Dictionary<Point, GameObject>();
   public static Dictionary<Point, GameObject> roofObjs = new Dictionary<Point, GameObject>();
   /// <summary>
   /// Per-room label state that outlives a rebuild: RefreshHouses replaces the UI object and
   /// geometry but keeps roomName for any key that still exists.
   /// </summary>
   public static Dictionary<Point, RoomInfo> roomsInfos = new Dictionary<Point, RoomInfo>();

   /// <summary>
   /// 顶层切块
   /// </summary>
   public static Dictionary<DHEdge, GameObject> topCutObjDic = new Dictionary<DHEdge, GameObject>();

   /// <summary>
   /// 侧面切块
   /// </summary>
   public static Dictionary<DHEdge, List<GameObject>> sideCutObjDic =
      new Dictionary<DHEdge, List<GameObject>>();

   /// <summary>
   /// 3D walls built from the wall edges of each edge listed in onlyEdges, several per edge.
   /// </summary>
   public static Dictionary<DHEdge, List<GameObject>> onlyWallObjDic = new Dictionary<DHEdge, List<GameObject>>();

   private Transform root;

   /// <summary>
   /// Lazily creates the scene root; Unity's null check also recreates it after it has been
   /// destroyed. Draft2D, House3D and HouseFL hang under it.
   /// </summary>
   public Transform Root
   {
      get
      {
         if (root == null)
            root = new GameObject("ROOT").transform;
         return root;
      }
   }

   private Transform draft2D;

   public Transform Draft2D
   {
      get
      {
         if (draft2D == null)
         {
            draft2D = new GameObject("Draft2D").transform;
            draft2D.SetParent(Root);
         }

         return draft2D;
      }
   }

   private Transform house3D;

   public Transform House3D
   {
      get
      {
         if (house3D == null)
         {
            house3D = new GameObject("House3D").transform;
            house3D.SetParent(Root);
         }

         return house3D;
      }
   }

   private Transform houseFL;
   public Transform HouseFL
   {
      get
      {
         if (houseFL == null)
         {
            houseFL = new GameObject("HouseFloor").transform;
            houseFL.SetParent(Root);
         }

         return houseFL;
      }
   }

   /// <summary>
   /// Room chosen by OpenRoomPanel; null while no panel is open, which makes On_Mess ignore rename
   /// messages.
   /// </summary>
   private Point roomIDX;

   /// <summary>
   /// Label and geometry of one room: the UI object, its anchor in plan coordinates (x, z stored as
   /// x, y), the display name, the polygon and the edges of its enclosing walls.
   /// </summary>
   public class RoomInfo
   {
      public GameObject uiObj;
      public Point uiPos;
      public string roomName;
      public List<Point> points = new List<Point>();
      public List<InOutDHEdge> inDHEdges = new List<InOutDHEdge>();

      public RoomInfo(GameObject ui, Point cener, string name, List<Point> _points, List<InOutDHEdge> _inDHEdges)
      {
         uiObj = ui;
         uiPos = cener;
         roomName = name;
         points = _points;
         inDHEdges = _inDHEdges;
      }
   }

   /// <summary>
   /// True only when the name flag is on and the view is 2D; in any other mode labels count as
   /// hidden whatever the flag says.
   /// </summary>
   public static bool ShowRoom
   {
      get => showRoom && EnumList.viewMode == EnumList.ViewType.TwoD;
      
   }

   public static bool ShouArea
   {
      get => shouArea && EnumList.viewMode == EnumList.ViewType.TwoD;
   }

   /// <summary>
   /// 先删除之前房间的UI元素
   /// 再返回之前房间的索引
   /// </summary>
   /// <returns></returns>
   private static HashSet<Point> RefreshRoomInfo()
   {
      // Returns the keys of every existing room so that RefreshHouses can strike off the ones it
      // rebuilds and delete the rest. Nulling uiPos makes every rebuilt room recompute its label
      // anchor from the new polygon.
      HashSet<Point> set = new HashSet<Point>();
      foreach (var item in roomsInfos)
      {
         set.Add(item.Key);
         Destroy(item.Value.uiObj);
         item.Value.uiPos = null;
      }

      return set;
   }

   /// <summary>
   /// Shows or hides every room label together with the dimension line labels held by
   /// DrawHouseUnit.
   /// </summary>
   public void SetRoomUIActive(bool b)
   {
      foreach (var item in roomsInfos)
      {
         item.Value.uiObj.SetActive(b);
      }
      foreach (var item in DrawHouseUnit.sizeLineUi)
      {
         item.Key.SetActive(b);
      }
   }

   /// <summary>
   /// Each call adds On_Mess once more to the message handler, so it should be paired with
   /// CloseRoomPanel to remove it again.
   /// </summary>
   public void OpenRoomPanel(Point index)
   {
      roomIDX = index;
      MessageInterface<MessageDef.OnRoomName>.msgHandler += On_Mess;
   }

   public void CloseRoomPanel()
   {
      roomIDX = null;

      MessageInterface<MessageDef.OnRoomName>.msgHandler -= On_Mess;
   }

   private static bool showRoom = true;

   private static bool shouArea = true;

   /// <summary>
   /// The early return skips the loop when nothing changes. Each label prefab is expected to have a
   /// child named "name"; "area" is expected by OnShowArea.
   /// </summary>
   public static void OnShowRoom(bool b)
   {
      if (showRoom == b) return;

      showRoom = b;
      foreach (var item in roomsInfos)
      {
         item.Value.uiObj.transform.Find("name").gameObject.SetActive(b);
      }
   }

   public static void OnShowArea(bool b)
   {
      if (shouArea == b) return;

      shouArea = b;
      foreach (var item in roomsInfos)
      {
         item.Value.uiObj.transform.Find("area").gameObject.SetActive(b);
      }
   }

   //处理房间名称数据
   private void On_Mess(MessageDef.OnRoomName info)
   {
      // The key check covers a room that disappeared in a rebuild while its panel was still open.
      if (roomIDX != null && roomsInfos.ContainsKey(roomIDX))
      {
         roomsInfos[roomIDX].roomName = info.arg_name;
         roomsInfos[roomIDX].uiObj.transform.Find("name").GetComponent<Text>().text = roomsInfos[roomIDX].roomName;
      }
   }

   /// <summary>
   /// 按绕中心的角度对顶点排序，得到平面多边形
   /// </summary>
   /// <param name="quad"></param>
   /// <returns></returns>
   public List<Vector2> CalcPlan(Vector3[] quad)
   {
      // Projects onto the ground plane: world x becomes plan x and world z becomes plan y; the
      // height is dropped.
      var planPoints = new Vector2[quad.Length];
      for (int i = 0; i < quad.Length; i++)
      {
         planPoints[i] = new Vector2(quad[i].x, quad[i].z);
      }

      var sorted = new SortedDictionary<float, Vector2>();
      Vector2 center = Polygon.CalcCenter(new List<Vector2>(planPoints));
      // Angles are measured counter-clockwise from the direction to the first point, over 0–360
      // degrees. The sign of the 2D cross product decides whether the angle is taken as is or as
      // 360 minus it.
      Vector2 baseDir = (planPoints[0] - center).normalized;
      for (int i = 0; i < planPoints.Length; i++)
      {
         Vector2 dir = (planPoints[i] - center).normalized;
         float cross = baseDir.x * dir.y - baseDir.y * dir.x;
         float angle = cross >= 0f
            ? Vector2.Angle(baseDir, dir)
            : 360f - Vector2.Angle(baseDir, dir);
         // Two points at the same angle would share one key, so only the first of them is kept and
         // the result can have fewer points than the input.
         if (!sorted.ContainsKey(angle))
         {
            sorted.Add(angle, planPoints[i]);
         }
      }

      var result = new List<Vector2>(planPoints.Length);
      result.AddRange(sorted.Values);
      // Reversal gives descending angles. With four points (1,1), (-1,1), (-1,-1), (1,-1) around
      // the origin, the angles are 0, 90, 180 and 270, and the result is (1,-1), (-1,-1), (-1,1),
      // (1,1).
      result.Reverse();
      return result;
   }

   /// <summary>
   /// 获取侧面物体
   /// </summary>
   /// <param name="points"></param>
   /// <param name="edge"></param>
   /// <returns></returns>
   private GameObject[] SideGameObject(List<Vector2> points, DHEdge edge)
   {
      // Works only on the six-point wall outline produced by CalcPlan; anything else yields null,
      // and RefreshHouses then stores no side pieces for the edge.
      if (points.Count != 6 || edge == null) return null;

      var p1 = new Vector2(edge.p1.x, edge.p1.y);
      var p2 = new Vector2(edge.p2.x, edge.p2.y);
      int p1Idx = 0, p2Idx = 0;
      // Matching uses Unity's approximate Vector2 equality. An endpoint that is not found leaves
      // its index at 0, so the corner at position 0 is used for it.
      for (int i = 0; i < points.Count; i++)
      {
         if ((points[i] == p1))
         {
            p1Idx = i;
            continue;
         }

         if ((points[i] == p2))
         {
            p2Idx = i;
            continue;
         }
      }

      var p1V2 = new Vector2[3];
      var p2V2 = new Vector2[3];
      // Takes the corner together with its two neighbours, wrapping around the six-point ring:
      // index 0 uses points 5, 0, 1 and index 5 uses points 4, 5, 0.
      if (p1Idx == 0)
      {
         p1V2[0] = points[p1Idx - 1 + 6];
         p1V2[1] = points[p1Idx];
         p1V2[2] = points[p1Idx + 1];
      }
      else if (p1Idx == 5)
      {
         p1V2[0] = points[p1Idx - 1];
         p1V2[1] = points[p1Idx];
         p1V2[2] = points[p1Idx - 5];
      }
      else
      {
         p1V2[0] = points[p1Idx - 1];
         p1V2[1] = points[p1Idx];
         p1V2[2] = points[p1Idx + 1];
      }

      if (p2Idx == 0)
      {
         p2V2[0] = points[p2Idx - 1 + 6];
         p2V2[1] = points[p2Idx];
         p2V2[2] = points[p2Idx + 1];
      }
      else if (p2Idx == 5)
      {
         p2V2[0] = points[p2Idx - 1];
         p2V2[1] = points[p2Idx];
         p2V2[2] = points[p2Idx - 5];
      }
      else
      {
         p2V2[0] = points[p2Idx - 1];
         p2V2[1] = points[p2Idx];
         p2V2[2] = points[p2Idx + 1];
      }

      return new GameObject[]
         {SideObj(p1V2, edge.height), SideObj(p2V2, edge.height)};
   }

   /// <summary>
   /// 获取侧边物体
   /// </summary>
   /// <param name="threeV2"></param>
   /// <returns></returns>
   private GameObject SideObj(Vector2[] threeV2, float height)
   {
      // Vertices 0–2 are the three corner points at wall height, and vertices 3–5 are the same
      // points at floor level.
      var points = new Vector3[6];
      for (int i = 0; i < threeV2.Length; i++)
      {
         points[i] = new Vector3(threeV2[i].x, height, threeV2[i].y);
         points[i + 3] = new Vector3(points[i].x, 0, points[i].z);
      }

      Vector3 center = Vector3.zero;
      for (int i = 0; i < points.Length; i++)
      {
         center += points[i];
      }

      // Vertices are made relative to their average, and the object is later placed at that
      // average, so the world position is unchanged while the pivot sits at the piece's center.
      center /= points.Length;

      for (int i = 0; i < points.Length; i++)
      {
         points[i] -= center;
      }

      GameObject bodi = new GameObject("sideObj");
      if (!bodi.GetComponent<MeshRenderer>())
      {
         bodi.AddComponent<MeshRenderer>().material = DHConfig.wallMat3DCut;
      }
      else
      {
         bodi.GetComponent<MeshRenderer>();
      }

      MeshFilter mf;
      if (!bodi.GetComponent<MeshFilter>())
      {
         mf = bodi.AddComponent<MeshFilter>();
      }
      else
      {
         mf = bodi.GetComponent<MeshFilter>();
      }

      // Vertices are assigned before triangles because Unity rejects triangle indices beyond the
      // current vertex count.
      mf.mesh.vertices = new Vector3[]
      {
         points[0],
         points[1],
         points[2],
         points[3],
         points[4],
         points[5]
      };
      // Two quads: 0-1 over 3-4 spans the first corner segment, and 1-2 over 4-5 spans the second,
      // so the piece forms a vertical strip that folds at the corner.
      mf.mesh.triangles = new int[]
      {
         0, 3, 4, 4, 1, 0,
         1, 4, 2, 2, 4, 5
      };
      mf.mesh.normals = new Vector3[]{
         Vector3.down, Vector3.down, Vector3.down, Vector3.down,
         Vector3.down, Vector3.down
      };
      mf.mesh.uv = new Vector2[]
      {
         new Vector2(0f, 0f),
         new Vector2(0f, 0f),
         new Vector2(0f, 0f),
         new Vector2(0f, 0f),
         new Vector2(0f, 0f),
         new Vector2(0f, 0f),
      };
      bodi.transform.position = center;
      bodi.transform.SetParent(House3D);
      return bodi;
   }

   public class Info
   {
      public string roomId;
      public string name;

      public Info(Point p, string name)
      {
         // Builds the saved room id from the key, for example Point(1, 2) gives "1_2".
         roomId = p.x + "_" + p.y;
         this.name = name;
      }
   }

   public List<CreateHouse.Info> SaveData()
   {
      List<Info> list = new List<Info>();
      foreach (var item in roomsInfos)
      {
         list.Add(new Info(item.Key, item.Value.roomName));
      }

      return list;
   }

   public void RefreshHouses()
   {
      // House3D is hidden before rebuilding, and this method does not show it again.
      House3D.gameObject.SetActive(false);

      foreach (var item in houses)
      {
         Destroy(item.Value.gameObject);
      }

      houses.Clear();
      
      foreach (var item in onlyWallObjDic)
      {
         for (int i = 0; i < item.Value.Count; i++)
         {
            // DestroyImmediate is used here and for the side and top cuts of each wall below,
            // whereas houses, labels and floors use Destroy, which only takes effect at the end of
            // the frame.
            DestroyImmediate(item.Value[i]);
         }
      }

      onlyWallObjDic.Clear();
      
      foreach (var item in DrawHouseUnit.sizeLineUi)
      {
         Destroy(item.Key);
      }

      DrawHouseUnit.sizeLineUi.Clear();
      foreach (var item in floorObjs)
      {
         Destroy(item.Value);
      }

      floorObjs.Clear();
      // Roofs are parented under their house, so the Destroy calls on houses above already remove
      // them.
      roofObjs.Clear();

      // 侧面墙壁
      foreach (var item in sideCutObjDic)
      {
         for (int i = 0; i < item.Value.Count; i++)
         {
            DestroyImmediate(item.Value[i]);
         }
      }

      sideCutObjDic.Clear();

      // 顶面墙壁
      foreach (var item in topCutObjDic)
      {
         Destroy(item.Value);
      }

      topCutObjDic.Clear();


      // This must run before the room loop: it destroys the old labels and returns the keys that
      // are still unclaimed.
      var oldRoomUIPos = RefreshRoomInfo();

      // 2. 创建房间样式
      // 对 volume 边生成外墙
      foreach (var item in DrawHouseUnit.Instance.allEdges)
      {
         DHEdge edge = item.Value as DHEdge;
         // Only edges that have both wall edges get a 2D wall and cut pieces; for the rest just a
         // log line is written.
         if (edge.wallEdges[0] != null && edge.wallEdges[1] != null)
         {
            // 生成对应的6个定点
            var points = new Vector3[6];
            // The six outline points are the edge's own endpoints plus those of both wall edges,
            // all at WallHeight. CalcPlan puts them in angular order, which
            // MeshGenerator.O_Extrude then extrudes to edge.height.
            var cEdge = edge.wallEdges[0] as InOutDHEdge;
            var outEdge = edge.wallEdges[1] as InOutDHEdge;
            points[0] = new Vector3(edge.p1.x, DHConfig.WallHeight, edge.p1.y);
            points[1] = new Vector3(outEdge.p1.x, DHConfig.WallHeight, outEdge.p1.y);
            points[2] = new Vector3(outEdge.p2.x, DHConfig.WallHeight, outEdge.p2.y);
            points[3] = new Vector3(edge.p2.x, DHConfig.WallHeight, edge.p2.y);
            points[4] = new Vector3(cEdge.p1.x, DHConfig.WallHeight, cEdge.p1.y);
            points[5] = new Vector3(cEdge.p2.x, DHConfig.WallHeight, cEdge.p2.y);

            List<Vector2> calcPoint = CalcPlan(points);
            // 生成原来的墙体
            GameObject wall = MeshGenerator.O_Extrude(calcPoint.ToArray(),
               edge.height,
               DHConfig.Get2DWallMat(edge.WallType),
               "Wall" + DrawHouseUnit.Instance.walls.Count);
            // The new wall takes over the name of the wall it replaces before that wall is
            // destroyed, and it takes that wall's slot in walls and in edge.instanceObj.
            if (DrawHouseUnit.Instance.walls[edge])
            {
               wall.name = DrawHouseUnit.Instance.walls[edge].name;
            }

            DestroyImmediate(DrawHouseUnit.Instance.walls[edge]);
            edge.instanceObj = wall;
            DrawHouseUnit.Instance.walls[edge] = wall;
            wall.layer = UnityEngine.LayerMask.NameToLayer("WallLayer");
            wall.tag = "WALL";
            wall.transform.SetParent(Draft2D);

            wall.AddComponent<EdgeUnit>().e = edge;
            wall.GetComponent<EdgeUnit>().dHUnit = DrawHouseUnit.Instance;

            // 生成顶部切割面
            List<Point> plast = new List<Point>(calcPoint.Count);
            for (int j = 0; j < calcPoint.Count; j++)
            {
               Point po = new Point(calcPoint[j].x, calcPoint[j].y);
               plast.Add(po);
            }

            // The cap lies 1 mm under the 2D wall's top, so in the plan a click meets the wall first.
            GameObject tPlane = MeshGenerator.T_Plane(plast, edge.height - 0.001f, false, "T_Plane", DHConfig.wallMat2D);
            tPlane.transform.SetParent(House3D);

            // 删除老的切面
            if (edge.topCutObj != null)
            {
               DestroyImmediate(edge.topCutObj);
            }

            // 保存新的切面
            edge.topCutObj = tPlane;
            // Add would throw if an edge reached this point twice; this relies on topCutObjDic
            // having been cleared above.
            topCutObjDic.Add(edge, tPlane);

            // 删除之前的侧面切割
            for (int i = 0; edge.sideCutObjs != null && i < edge.sideCutObjs.Length; i++)
            {
               GameObject item2 = edge.sideCutObjs[i];
               if (item2)
               {
                  DestroyImmediate(item2);
               }
            }

            // 生成侧面切面
            edge.sideCutObjs = SideGameObject(calcPoint, edge);
            if (edge.sideCutObjs != null)
            {
               sideCutObjDic.Add(edge, new List<GameObject>(edge.sideCutObjs));
            }
         }
         else
         {
            Debug.Log("没有生成内外墙边");
         }
      }

      
      foreach (var item in DrawHouseUnit.Instance.onlyEdges)
      {
         // Each value in onlyEdges is a key into allEdges. Every wall edge of that edge gets a 3D
         // wall, and all of them are grouped per edge in onlyWallObjDic.
         var edge = DrawHouseUnit.Instance.allEdges[item.Value] as DHEdge;
         for (int i = 0; i < edge.wallEdges.Length; i++)
         {
            GameObject wall =  edge.wallEdges[i].CreateWall("wall", DHConfig.wallMat3D);
           wall.transform.SetParent(House3D);
           wall.layer = LyMgr.L_WallLayer;
           wall.tag = "WALL";
           if (onlyWallObjDic.ContainsKey(edge))
           {
              onlyWallObjDic[edge].Add(wall);
           }
           else
           {
              onlyWallObjDic.Add(edge, new List<GameObject>{wall});
           }
         }
      }
      
      // 创建每个户型体
      foreach (var item in DrawHouseUnit.Instance.houseData)
      {
         // houses was cleared above, so the count before the Add gives indices 0, 1, 2… in
         // houseData order; this number is the first part of every room key.
         int houseLen = houses.Count;
         var house = new GameObject("House" + houseLen);
         houses.Add(houseLen, house.transform);
         house.transform.SetParent(House3D);

         // 创建外围墙体
         var outWalls = new GameObject("OutWalls");
         outWalls.transform.SetParent(house.transform);
         for (int j = 0; j < item.Key.Count; j++)
         {
            GameObject wall = item.Key[j]
               .CreateWall("House" + houseLen + "outWall" + j, DHConfig.wallMat3D);
            wall.transform.SetParent(outWalls.transform);
            wall.layer = LyMgr.L_WallLayer;
            wall.tag = "WALL";
         }

         // 所有房间
         for (int j = 0; j < item.Value.Count; j++)
         {
            List<Point> point = new List<Point>(item.Value[j].Count);
            for (int i = 0; i < item.Value[j].Count; i++)
            {
               // The room polygon is the start point of each enclosing edge in order, which
               // assumes the edges form a closed loop.
               point.Add(item.Value[j][i].p1);
            }

            // 每一个独立的房间
            var room = new GameObject("Room" + j);
            room.transform.SetParent(house.transform);

            // 更新房间信息的UI坐标        
            var index = new Point(houseLen, j);
            
            // A room that is rebuilt is removed from the stale set, so its entry survives the
            // cleanup at the end of this method.
            oldRoomUIPos.Remove(index);
            var roomUI = Instantiate(Resources.Load<GameObject>("Prefabs/WallLine2D/RoomInfo"));
            if (roomsInfos.ContainsKey(index))
            {
               roomsInfos[index].uiObj = roomUI;
               // RefreshRoomInfo nulled uiPos, so a surviving room gets its anchor recomputed from
               // the new polygon while keeping its name.
               if (roomsInfos[index].uiPos == null)
               {
                  roomsInfos[index].uiPos = Polygon.CalcCenter(point);
               }

               roomsInfos[index].inDHEdges.Clear();
               roomsInfos[index].points = point;
            }
            else
            {
               roomsInfos.Add(index, new RoomInfo(
                  roomUI, 
                  Polygon.CalcCenter(point),
                  "未命名",
                  point,
                  new List<InOutDHEdge>()));
            }


            roomUI.transform.SetParent(CommonUtils.IsImportObj());
            roomUI.transform.localScale = Vector3.one;
            // 房间中心的世界坐标转换为uGUI坐标
            roomUI.transform.localPosition =
               ShareFunction.TurnToUGUI(Camera.main.WorldToScreenPoint(new Vector3(
                  roomsInfos[index].uiPos.x, 0, roomsInfos[index].uiPos.y)));

            Text roomInfo = roomUI.transform.Find("name").GetComponent<Text>();
            // Overwrites the static flag with UFrame.nameB on every room, so the UI state read
            // there wins over earlier OnShowRoom calls; shouArea is taken from UFrame.areaB in the
            // same way.
            showRoom = UFrame.nameB;
            roomInfo.gameObject.SetActive(showRoom);
            if (EnumList.viewMode == EnumList.ViewType.TwoD)
            {
               roomUI.SetActive(true);
            }
            else
            {
               roomUI.SetActive(false);
            }

            roomInfo.text = roomsInfos[index].roomName;


            Text areaInfo = roomUI.transform.Find("area").GetComponent<Text>();
            shouArea = UFrame.areaB;
            areaInfo.gameObject.SetActive(shouArea);
            float area = Polygon.Area(point);
            string ss = area.ToString("f2");
            // The area is shown with two decimals, for example 12.5 becomes "12.50m²".
            areaInfo.text = ss + "m²";

            // 绘制封闭墙体
            GameObject wallsPar = new GameObject("walls");
            wallsPar.transform.SetParent(room.transform);
            for (int k = 0; k < item.Value[j].Count; k++)
            {
               string objName = houseLen + room.name + "wall" + k;
               var edge = item.Value[j][k];


               GameObject wall = edge.CreateWall(objName, DHConfig.wallMat3D);
               wall.layer = LyMgr.L_WallLayer;
               wall.tag = "WALL";
               wall.transform.SetParent(wallsPar.transform);

               // The stored material is looked up by the object name built from house index, room
               // name and wall number, so renaming these objects changes which material is found.
               Singleton<MatsUtil>.Instance.SetMat(
                  Singleton<MatsUtil>.Instance.Get(objName, 0), wall);

               roomsInfos[index].inDHEdges.Add(edge);
            }

            string floorName = "" + houseLen + room.name + "_Floor";
            GameObject floor = MeshGenerator.T_Plane(point, 0, false, floorName, DHConfig.floorMat);
            // 地板包含房间信息
            floor.AddComponent<ObjectMeta>().index = index;
            floor.layer = LyMgr.L_FloorLayer;
            floor.tag = "FLOOR";
            floor.AddComponent<FloorSelect>();
            // When no stored material applies, the configured default floor texture is used with
            // its default id, if one is set; otherwise the floor keeps floorMat.
            if (!Singleton<MatsUtil>.Instance.SetMat(
               Singleton<MatsUtil>.Instance.Get(floorName, 0), floor))
            {
               // 没有地板材质就默认
               if (Singleton<DHConfig>.Instance.floorTex != null)
               {
                  MatInfoEx matInfo = new MatInfoEx(
                     new List<Texture>() { Singleton<DHConfig>.Instance.floorTex },
                     floor,
                     EnumList.YZ_type.ProgramTex, EnumList.AlignmentType.LeftUp,
                     0, 0,
                     0, 1, 0.6f, 0.6f);
                  matInfo.matUVInfo.mainTexIds =
                     new List<string>() { Singleton<DHConfig>.Instance.defaultFloorID.ToString() };
                  matInfo.matUVInfo.programMapType = EnumList.ProgramMapType.WuFengZhiPu;
                  Singleton<MatsUtil>.Instance.SetMat(matInfo, floor);
               }
            }

            floor.transform.SetParent(HouseFL);

            // 数据保存
            floorObjs.Add(new Point(houseLen, j), floor);

            // 创建天花板
            string roofName = houseLen + "roof" + j;
            // The ceiling is a slab 0.01 thick at ground level, moved up to WallHeight, and it
            // casts no shadows.
            GameObject roof = MeshGenerator.T_Extrude(point, null, 0.01f, DHConfig.roofMat, roofName);
            roof.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            // 将天花板从地面升高
            roof.transform.Translate(0, DHConfig.WallHeight, 0);
            roof.layer = LyMgr.L_RoofLayer;
            roof.tag = "ROOF";

            roof.transform.SetParent(room.transform);

            // Unlike floorObjs.Add, this skips keys that already exist.
            if (!roofObjs.ContainsKey(new Point(houseLen, j)))
            {
               roofObjs.Add(new Point(houseLen, j), roof);
            }


            Singleton<MatsUtil>.Instance.SetMat(
               Singleton<MatsUtil>.Instance.Get(roofName, 0), roof);
         }
      }
      // 将无用的房间UIdle删除
      foreach (Point p in oldRoomUIPos)
      {
         roomsInfos.Remove(p);
      }
   }
}
