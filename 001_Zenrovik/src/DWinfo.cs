/*
 * Models a wall opening spanned between two end joints, p0 and p1. It builds a frame of quads
 * around the opening, keeps its place on the attached edge, and resizes joints, frame and model
 * when length, width or height change. Init must run first, because it finds the joints and corner
 * dummies and then calls InitialHole, which feeds GetHoulePointsV2 into ArcVector3 and then
 * CreateFrame. ArcVector3 stores segCout and arcHigh, and GetPoly later reads them to outline the
 * opening in edge coordinates. CalcHole uses ChecklLegal and EndChecklLegal to add the object to
 * or remove it from the edge's dws set and to re-mesh the edge's wall faces. Range and ChangeRange
 * find the free stretch of that edge, the part between other openings.
 */
using System;
using System.Collections.Generic;
using AnalyticGeometry2D;
using UnityEngine;
using UnityEngine.EventSystems;

public class DWinfo : MonoBehaviour
{
	/// <summary>
	/// Floor for heightFromGround in SetPos, and the clearance SetHeightDoor keeps below
	/// DHConfig.WallHeight.
	/// </summary>
	public static float dve = 0.01f;

	public string guid;

	public string name0;

	public string goodID;

	public float heightFromGround;

	public float width;

	/// <summary>
	/// Half the p0–p1 distance. Init, SetLength and InitLength set it; GetPoly, SetWidth and the
	/// overlap test in EndChecklLegal read it.
	/// </summary>
	public float HalfLentgh;

	public Transform holeFrame;

	/// <summary>
	/// Edge the opening is attached to, or null. The attachPoint setter, GetHoulePointsV2, GetPoly,
	/// SetLength, GetLength and Range all read it.
	/// </summary>
	public DHEdge curAttach;

	public GameObject dwOBJ;

	private Vector3 _attachPoint;

	public string attchDHEdgeName;

	public float rotY;

	/// <summary>
	/// End joints of the opening; their XZ positions define its length and direction everywhere in
	/// this class.
	/// </summary>
	public Transform p0;

	public Transform p1;

	public Transform p2;

	public Transform p3;

	/// <summary>
	/// Corner dummies under the joints; SetWidth snaps each of them to the nearest corner of the
	/// wall-thickness rectangle.
	/// </summary>
	private Transform v1;

	public Transform v2;

	private Transform v3;

	private Transform v4;

	public SkinnedMeshRenderer meshRenderer;

	/// <summary>
	/// Colour of material slot 1 captured at Init; it is restored when a placement passes the
	/// checks, after failures have painted it red.
	/// </summary>
	public Color32 oriCol;

	/// <summary>
	/// Height of the frame as built; SetHeight scales the frame by h / 2.4, which matches only
	/// while the frame was built at this default.
	/// </summary>
	public float Height = 2.4f;

	/// <summary>
	/// Extruded box created once on the first InitialHole, kept inactive under this transform, and
	/// rescaled together with holeFrame.
	/// </summary>
	private GameObject holeObj;

	/// <summary>
	/// Number of top segments used by the last ArcVector3 call; GetPoly uses it to decide between a
	/// rectangle and an arched outline.
	/// </summary>
	private int segCout;

	/// <summary>
	/// Arc height actually used by ArcVector3 after clamping or zeroing, not the value that was
	/// requested.
	/// </summary>
	public float arcHigh;

	public Vector3 holeFramePosi = Vector3.zero;

	/// <summary>
	/// Fraction of the attached edge from its p1 to the attach point. For example, an attach point
	/// 1.5 along a 6-long edge gives 0.25.
	/// </summary>
	public float ratio = 0.5f;

	public readonly float gap;

	public bool isAttchP;

	public LitJson.JsonData json;

	public Texture2D tex;

	/// <summary>
	/// Span of wall the opening must fit in. With null, ChecklLegal fails, PointOverWall returns
	/// false and OverWall returns true.
	/// </summary>
	public Segment2D segment2D;

	public Vector3 attachPoint
	{
		get
		{
			return _attachPoint;
		}
		set
		{
			// The ratio and edge name are refreshed only when attached; the point itself is stored
			// in every case.
			if (curAttach != null)
			{
				// The name is taken from the instance object of the edge's second wall face.
				attchDHEdgeName = ((UnityEngine.Object)(object)curAttach.wallEdges[1].instanceObj).name;
				// Only x and z matter; the point is projected onto the plan as (x, z).
				DHPoint newPoint = new DHPoint(value.x, value.z);
				float distanceFromP1 = Point.Distance(curAttach.p1, newPoint);
				float edgeLength = Point.Distance(curAttach.p1, curAttach.p2);
				// A zero-length edge makes this division yield infinity or NaN.
				ratio = distanceFromP1 / edgeLength;
			}
			_attachPoint = value;
		}
	}

	/// <summary>
	/// Fails with an exception if the joint paths are missing, because the Find result is
	/// dereferenced directly.
	/// </summary>
	public DWinfo Init(string _name, string _goodID, float _heightFromGround, string _holeName)
	{
		name0 = _name;
		goodID = _goodID;
		heightFromGround = _heightFromGround;
		p0 = base.transform.Find("joint_parent/p0").transform;
		p1 = base.transform.Find("joint_parent/p1").transform;
		// Only these two names have the extra Dummy011/Dummy012 joints; for every other name p2
		// and p3 stay unset.
		if (_name == "dkm" || _name == "skm")
		{
			p2 = p0.Find("CL0").Find("Dummy012");
			p3 = p1.Find("CL1").Find("Dummy011");
		}
		v1 = p0.Find("CL0/Dummy001");
		v2 = p1.Find("CL1/Dummy002");
		v3 = p1.Find("CL1/Dummy003");
		v4 = p0.Find("CL0/Dummy004");
		meshRenderer = base.transform.GetChild(0).gameObject.GetComponent<SkinnedMeshRenderer>();
		// Requires the first child's SkinnedMeshRenderer to have at least two materials.
		oriCol = meshRenderer.materials[1].color;
		HalfLentgh = Vector3.Distance(p0.position, p1.position) / 2f;
		// For "pw" the width is only the z difference of v2 and v3; for the others it is the full
		// 3D distance.
		if (name0 == "pw")
		{
			width = Math.Abs(v2.position.z - v3.position.z);
		}
		else
		{
			width = Vector3.Distance(v2.position, v3.position);
		}
		// One segment with zero arc height builds a flat-topped frame.
		InitialHole(_holeName, 1, 0f);
		// Registers the opening globally; _Destroy removes it again.
		DWManager.dwObjs.Add(this);
		return this;
	}

	public void InitialHole(string name = null, int segNumber = 1, float arcHight = 0f)
	{
		// Steps run in order: footprint rectangle, a one-time extrusion, then the point list that
		// CreateFrame turns into quads.
		Vector2[] houlePointsV = GetHoulePointsV2();
		if (holeObj == null)
		{
			holeObj = MeshGenerator.O_Extrude(houlePointsV, Height, DHConfig.wallMat3D, "holeBox");
			holeObj.SetActive(value: false);
			holeObj.transform.SetParent(base.transform);
		}
		Vector3[] points = ArcVector3(houlePointsV, segNumber, arcHight).ToArray();
		CreateFrame(points, name + "holeFrame");
		holeFrame.transform.position = new Vector3(0f, holeFrame.transform.position.y, 0f);
		if (holeFramePosi != Vector3.zero)
		{
			holeFrame.transform.position = holeFramePosi;
		}
		// With worldPositionStays false and a zero local position, the frame ends up at the origin
		// of this object's parent.
		holeFrame.transform.SetParent(base.transform.parent, worldPositionStays: false);
		holeFrame.transform.localPosition = Vector3.zero;
		holeFrame.gameObject.layer = LyMgr.L_WallLayer;
		// Without a name, every quad child is hidden and only the frame object with its box
		// collider remains.
		if (name == null)
		{
			holeFrame.transform.localPosition = Vector3.zero;
			for (int i = 0; i < holeFrame.transform.childCount; i++)
			{
				holeFrame.GetChild(i).gameObject.SetActive(value: false);
			}
		}
	}

	/// <summary>
	/// Takes the points in groups of four and makes one quad child per group. Each quad gets a
	/// mesh, a collider, a renderer and a PolygonInfo holding its four corners.
	/// </summary>
	private void CreateFrame(Vector3[] points, string name)
	{
		if (holeFrame == null)
		{
			holeFrame = new GameObject(name).transform;
		}
		else
		{
			// DestroyImmediate is needed, because deferred Destroy would not reduce childCount and
			// this loop would never end.
			while (holeFrame.childCount > 0)
			{
				UnityEngine.Object.DestroyImmediate(holeFrame.GetChild(0).gameObject);
			}
		}
		// A count that is not a multiple of four leaves the frame with no quads.
		if (points.Length % 4 != 0)
		{
			return;
		}
		int quadCount = points.Length / 4;
		// Vertices are recentred on their centroid; the frame is placed at that centroid's XZ at
		// heightFromGround, and each quad is then raised by centre.y minus heightFromGround.
		Vector3 center = AnalyticGeometry3D.CalcCenter(points);
		for (int i = 0; i < points.Length; i++)
		{
			points[i] -= center;
		}
		holeFrame.position = new Vector3(center.x, heightFromGround, center.z);
		// For a flat top, ArcVector3 yields four groups: bottom, top, and two end sides. They
		// become FLOOR, ROOF, WALL and WALL, because only the last two groups are tagged WALL.
		for (int j = 0; j < quadCount; j++)
		{
			GameObject quadObj = new GameObject(name + j);
			Mesh quadMesh;
			List<Vector3> quadPoints;
			// The first group keeps 0-1-2 / 0-2-3 winding, so the floor faces opposite to the roof
			// quads, which use reversed winding.
			if (j == 0)
			{
				Mesh mesh = new Mesh
				{
					vertices = new Vector3[4]
					{
						points[j],
						points[j + 1],
						points[j + 2],
						points[j + 3]
					},
					triangles = new int[6] { 0, 1, 2, 0, 2, 3 }
				};
				quadMesh = mesh;
				quadPoints = null;
				quadPoints = new List<Vector3>();
				quadPoints.Add(points[j]);
				quadPoints.Add(points[j + 1]);
				quadPoints.Add(points[j + 2]);
				quadPoints.Add(points[j + 3]);
				List<Vector3> polygon = quadPoints;
				quadMesh.RecalculateBounds();
				quadMesh.RecalculateNormals();
				quadMesh.RecalculateTangents();
				quadObj.AddComponent<MeshFilter>().sharedMesh = quadMesh;
				quadObj.AddComponent<MeshCollider>().sharedMesh = quadMesh;
				quadObj.AddComponent<MeshRenderer>().material = DHConfig.wallMat3D;
				quadObj.AddComponent<PolygonInfo>().polygon = polygon;
				quadObj.transform.SetParent(holeFrame, worldPositionStays: false);
				quadObj.transform.Translate(0f, center.y - heightFromGround, 0f);
				quadObj.tag = "FLOOR";
			}
			else if (j == quadCount - 1)
			{
				Mesh mesh = new Mesh
				{
					vertices = new Vector3[4]
					{
						points[points.Length - 4],
						points[points.Length - 3],
						points[points.Length - 2],
						points[points.Length - 1]
					},
					triangles = new int[6] { 2, 1, 0, 3, 2, 0 }
				};
				quadMesh = mesh;
				quadPoints = null;
				quadPoints = new List<Vector3>();
				quadPoints.Add(points[points.Length - 4]);
				quadPoints.Add(points[points.Length - 3]);
				quadPoints.Add(points[points.Length - 2]);
				quadPoints.Add(points[points.Length - 1]);
				List<Vector3> polygon = quadPoints;
				quadMesh.RecalculateBounds();
				quadMesh.RecalculateNormals();
				quadMesh.RecalculateTangents();
				quadObj.AddComponent<MeshFilter>().sharedMesh = quadMesh;
				quadObj.AddComponent<MeshCollider>().sharedMesh = quadMesh;
				quadObj.AddComponent<MeshRenderer>().material = DHConfig.wallMat3D;
				quadObj.AddComponent<PolygonInfo>().polygon = polygon;
				quadObj.transform.SetParent(holeFrame, worldPositionStays: false);
				quadObj.transform.Translate(0f, center.y - heightFromGround, 0f);
				quadObj.tag = "WALL";
			}
			else if (j == quadCount - 2)
			{
				// This group is the same as points[j * 4…], because j equals quadCount - 2; its
				// winding matches the floor rather than the other end wall.
				quadMesh = new Mesh
				{
					vertices = new Vector3[4]
					{
						points[points.Length - 8],
						points[points.Length - 7],
						points[points.Length - 6],
						points[points.Length - 5]
					},
					triangles = new int[6] { 0, 1, 2, 0, 2, 3 }
				};
				List<Vector3> polygon = null;
				polygon = new List<Vector3>();
				polygon.Add(points[points.Length - 8]);
				polygon.Add(points[points.Length - 7]);
				polygon.Add(points[points.Length - 6]);
				polygon.Add(points[points.Length - 5]);
				quadMesh.RecalculateBounds();
				quadMesh.RecalculateNormals();
				quadMesh.RecalculateTangents();
				quadObj.AddComponent<MeshFilter>().sharedMesh = quadMesh;
				quadObj.AddComponent<MeshCollider>().sharedMesh = quadMesh;
				quadObj.AddComponent<MeshRenderer>().material = DHConfig.wallMat3D;
				quadObj.AddComponent<PolygonInfo>().polygon = polygon;
				quadObj.transform.SetParent(holeFrame, worldPositionStays: false);
				quadObj.transform.Translate(0f, center.y - heightFromGround, 0f);
				quadObj.tag = "WALL";
			}
			else
			{
				quadMesh = new Mesh
				{
					vertices = new Vector3[4]
					{
						points[j * 4],
						points[j * 4 + 1],
						points[j * 4 + 2],
						points[j * 4 + 3]
					},
					triangles = new int[6] { 2, 1, 0, 3, 2, 0 }
				};
				List<Vector3> polygon = null;
				polygon = new List<Vector3>();
				polygon.Add(points[j * 4]);
				polygon.Add(points[j * 4 + 1]);
				polygon.Add(points[j * 4 + 2]);
				polygon.Add(points[j * 4 + 3]);
				quadMesh.RecalculateBounds();
				quadMesh.RecalculateNormals();
				quadMesh.RecalculateTangents();
				quadObj.AddComponent<MeshFilter>().sharedMesh = quadMesh;
				quadObj.AddComponent<MeshCollider>().sharedMesh = quadMesh;
				quadObj.AddComponent<MeshRenderer>().material = DHConfig.wallMat3D;
				quadObj.AddComponent<PolygonInfo>().polygon = polygon;
				quadObj.transform.SetParent(holeFrame, worldPositionStays: false);
				quadObj.transform.Translate(0f, center.y - heightFromGround, 0f);
				quadObj.tag = "ROOF";
			}
		}
		// Added only once. Its size comes from the first quad: points[0]–points[1] is the opening
		// length and points[1]–points[2] the wall thickness, with y set to Height. SetLength,
		// SetWidth and SetHeight later treat this size as the unscaled reference.
		if (holeFrame.gameObject.GetComponent<BoxCollider>() == null)
		{
			BoxCollider boxCollider = holeFrame.gameObject.AddComponent<BoxCollider>();
			boxCollider.center = new Vector3(0f, Height / 2f, 0f);
			boxCollider.size = new Vector3(Vector3.Distance(points[0], points[1]), Height, Vector3.Distance(points[1], points[2]));
			boxCollider.enabled = false;
		}
		// ClickHole is attached at most once and only when goodID is "0". The box collider is
		// switched on only while it is added.
		if (goodID == "0" && holeFrame.GetComponent<ClickHole>() == null)
		{
			holeFrame.GetComponent<BoxCollider>().enabled = true;
			ClickHole clickHole = holeFrame.gameObject.AddComponent<ClickHole>();
			clickHole.width = Vector3.Distance(p0.position, p1.position);
			clickHole.hight = Height;
			clickHole.arcHight = 0f;
			clickHole.dWinfo = this;
			holeFrame.GetComponent<BoxCollider>().enabled = false;
		}
	}

	/// <summary>
	/// Builds the plan rectangle around the p0→p1 line. Rotating the direction by 90° in the XY
	/// plane gives the perpendicular, scaled to half the wall thickness. Example: p0 (0,0), p1
	/// (2,0) and thickness 0.2 give the corners (0,0.1), (2,0.1), (2,-0.1) and (0,-0.1), in order
	/// around the rectangle.
	/// </summary>
	private Vector2[] GetHoulePointsV2()
	{
		Vector2 p0XZ = new Vector2(p0.position.x, p0.position.z);
		Vector2 p1XZ = new Vector2(p1.position.x, p1.position.z);
		Vector2 normalOffset;
		if (curAttach == null)
		{
			normalOffset = (Quaternion.Euler(0f, 0f, 90f) * (p1XZ - p0XZ)).normalized * DHConfig.wallWidth / 2f;
		}
		else
		{
			normalOffset = (Quaternion.Euler(0f, 0f, 90f) * (p1XZ - p0XZ)).normalized * curAttach.width / 2f;
		}
		return new Vector2[4]
		{
			p0XZ + normalOffset,
			p1XZ + normalOffset,
			p1XZ - normalOffset,
			p0XZ - normalOffset
		};
	}

	/// <summary>
	/// Returns the quads in a fixed order: bottom; then either one flat top quad or four points per
	/// arc segment; then the end side at corners 0/3 and the end side at corners 1/2. Side tops sit
	/// at Height minus the arc height.
	/// </summary>
	private List<Vector3> ArcVector3(Vector2[] v2s, int segNumber = 1, float arcHight = 0f)
	{
		if (segNumber <= 0)
		{
			segNumber = 1;
		}
		List<Vector3> points = new List<Vector3>();
		Vector3 bottom0 = new Vector3(v2s[0].x, heightFromGround, v2s[0].y);
		Vector3 bottom1 = new Vector3(v2s[1].x, heightFromGround, v2s[1].y);
		Vector3 bottom2 = new Vector3(v2s[2].x, heightFromGround, v2s[2].y);
		Vector3 bottom3 = new Vector3(v2s[3].x, heightFromGround, v2s[3].y);
		points.Add(bottom0);
		points.Add(bottom1);
		points.Add(bottom2);
		points.Add(bottom3);
		Vector3 top0 = new Vector3(v2s[0].x, heightFromGround + Height - arcHight, v2s[0].y);
		Vector3 top1 = new Vector3(v2s[1].x, heightFromGround + Height - arcHight, v2s[1].y);
		Vector3 top2 = new Vector3(v2s[2].x, heightFromGround + Height - arcHight, v2s[2].y);
		// With segNumber > 1 and arcHight <= 0, neither branch runs and no top quads are emitted.
		// With segNumber 1, any arc height is dropped to 0.
		if (segNumber > 1 && arcHight > 0f)
		{
			// Clamping to half the span keeps the arc at most a semicircle.
			if (arcHight > Vector3.Distance(top0, top1) / 2f)
			{
				arcHight = Vector3.Distance(top0, top1) / 2f;
			}
			float halfSpan = Vector3.Distance(top0, top1) / 2f;
			// Example: halfSpan 0.5 and arcHight 0.25 give r = 0.625, so the arc centre sits 0.375
			// below the top midpoint.
			float r = GetR(arcHight, halfSpan);
			Vector3 topMid = (top0 + top1) / 2f;
			Vector3 arcCenter = new Vector3(topMid.x, topMid.y - (r - arcHight), topMid.z);
			// A temporary "center" object is parented here only to turn top1 into local
			// coordinates.
			GameObject centerObj = new GameObject("center")
			{
				transform = 
				{
					position = arcCenter
				}
			};
			centerObj.transform.SetParent(base.transform);
			Vector3 localTop1 = centerObj.transform.InverseTransformPoint(top1);
			UnityEngine.Object.Destroy(centerObj);
			// arcAngle is the full arc angle and curAngle starts at the angle of the arc's end
			// point; each step advances by arcAngle/segNumber.
			float arcAngle = Mathf.Atan(localTop1.x / localTop1.y) * 2f;
			// With the numbers above, asin(0.375 / 0.625) = asin(0.6) ≈ 0.644 rad. Arc points are
			// laid out in the world X–Y plane around arcCenter.
			float curAngle = Mathf.Asin((r - arcHight) / r);
			float depth = (top2 - top1).magnitude;
			Vector3 depthOffset = (top2 - top1).normalized * depth;
			// Each segment contributes front, back, next back, next front, giving one quad between
			// consecutive arc angles. The depth offset equals top2 - top1.
			for (int i = 0; i < segNumber; i++)
			{
				Vector3 arcPoint = arcCenter + new Vector3(r * Mathf.Cos(curAngle), r * Mathf.Sin(curAngle), 0f);
				Vector3 arcPointBack = arcPoint + depthOffset;
				points.Add(arcPoint);
				points.Add(arcPointBack);
				curAngle += arcAngle / (float)segNumber;
				Vector3 nextArcPoint = arcCenter + new Vector3(r * Mathf.Cos(curAngle), r * Mathf.Sin(curAngle), 0f);
				Vector3 nextArcPointBack = nextArcPoint + depthOffset;
				points.Add(nextArcPointBack);
				points.Add(nextArcPoint);
			}
		}
		else if (segNumber == 1)
		{
			arcHight = 0f;
			points.Add(new Vector3(v2s[0].x, heightFromGround + Height, v2s[0].y));
			points.Add(new Vector3(v2s[1].x, heightFromGround + Height, v2s[1].y));
			points.Add(new Vector3(v2s[2].x, heightFromGround + Height, v2s[2].y));
			points.Add(new Vector3(v2s[3].x, heightFromGround + Height, v2s[3].y));
		}
		// End walls run from the floor up to the arc springing height, so for a flat top they
		// reach the full Height.
		points.Add(new Vector3(v2s[0].x, heightFromGround, v2s[0].y));
		points.Add(new Vector3(v2s[3].x, heightFromGround, v2s[3].y));
		points.Add(new Vector3(v2s[3].x, heightFromGround + Height - arcHight, v2s[3].y));
		points.Add(new Vector3(v2s[0].x, heightFromGround + Height - arcHight, v2s[0].y));
		points.Add(new Vector3(v2s[1].x, heightFromGround, v2s[1].y));
		points.Add(new Vector3(v2s[2].x, heightFromGround, v2s[2].y));
		points.Add(new Vector3(v2s[2].x, heightFromGround + Height - arcHight, v2s[2].y));
		points.Add(new Vector3(v2s[1].x, heightFromGround + Height - arcHight, v2s[1].y));
		// Stored for GetPoly, which needs the segment count and the arc height that was actually
		// used.
		segCout = segNumber;
		arcHigh = arcHight;
		return points;
	}

	/// <summary>
	/// Radius of a circle through a chord of half-length L with sagitta H, from r² = L² + (r - H)².
	/// H = 0 divides by zero.
	/// </summary>
	private float GetR(float H, float L)
	{
		return (L * L + H * H) / (2f * H);
	}

	/// <summary>
	/// Outline in the edge's local frame: XZ is shifted by the edge centre and along the normal by
	/// half the wall thickness, and y is shifted down by half the wall height. Points run from the
	/// bottom start, up and across the top, to the bottom end.
	/// </summary>
	public Vector3[] GetPoly(InOutDHEdge edge)
	{
		float halfThickness = 0f;
		halfThickness = ((curAttach != null) ? (curAttach.width / 2f) : (width / 2f));
		Vector3 attachPos = attachPoint;
		Vector3 bottomCenter = new Vector3(attachPos.x + edge.normal.normalized.x * halfThickness - edge.xCenter, 0f - DHConfig.WallHeight / 2f + heightFromGround, attachPos.z + edge.normal.normalized.y * halfThickness - edge.zCenter);
		Vector3 topCenter = new Vector3(attachPos.x + edge.normal.normalized.x * halfThickness - edge.xCenter, Height - DHConfig.WallHeight / 2f + heightFromGround, attachPos.z + edge.normal.normalized.y * halfThickness - edge.zCenter);
		Vector3 edgeVector = new Vector3(edge.p2.x - edge.p1.x, 0f, edge.p2.y - edge.p1.y);
		// A rectangle is returned for a single segment, a zero arc, or any goodID other than "0".
		if (segCout == 1 || arcHigh == 0f || goodID != "0")
		{
			return new Vector3[4]
			{
				bottomCenter + edgeVector.normalized * HalfLentgh,
				topCenter + edgeVector.normalized * HalfLentgh,
				topCenter - edgeVector.normalized * HalfLentgh,
				bottomCenter - edgeVector.normalized * HalfLentgh
			};
		}
		List<Vector3> outline = new List<Vector3>();
		outline.Add(bottomCenter + edgeVector.normalized * HalfLentgh);
		float halfSpan = Vector3.Distance(p1.position, p0.position) / 2f;
		float r = GetR(arcHigh, halfSpan);
		// The arc centre lies r below the opening top, so the highest arc point is exactly at the
		// top.
		Vector3 arcCenter = new Vector3(bottomCenter.x, bottomCenter.y + Height - r, bottomCenter.z);
		Vector3 topStart = topCenter + edgeVector.normalized * HalfLentgh;
		Vector3 arcStart = new Vector3(topStart.x, topStart.y - arcHigh, topStart.z);
		outline.Add(arcStart);
		Vector3 topEnd = topCenter - edgeVector.normalized * HalfLentgh;
		Vector3 arcEnd = new Vector3(topEnd.x, topEnd.y - arcHigh, topEnd.z);
		// Interior top points are spaced evenly along the edge, and each y comes from the circle
		// equation. Example: segCout 4 and halfSpan 0.5 give a step of 0.25, with points 0.25, 0.5
		// and 0.75 from the start.
		float step = 2f * halfSpan / (float)segCout;
		for (int i = 1; i < segCout; i++)
		{
			Vector3 arcPoint = arcStart - edgeVector.normalized * step * i;
			float arcY = Mathf.Pow(r * r - (arcPoint.x - arcCenter.x) * (arcPoint.x - arcCenter.x) - (arcPoint.z - arcCenter.z) * (arcPoint.z - arcCenter.z), 0.5f) + arcCenter.y;
			arcPoint = new Vector3(arcPoint.x, arcY, arcPoint.z);
			outline.Add(arcPoint);
		}
		outline.Add(arcEnd);
		outline.Add(bottomCenter - edgeVector.normalized * HalfLentgh);
		return outline.ToArray();
	}

	/// <summary>
	/// lastEdge must be non-null. A null or different curEdge detaches the opening from lastEdge
	/// and still returns true. Otherwise the legality check decides between attach (true) and
	/// detach (false); in both cases every wall face of lastEdge is re-meshed.
	/// </summary>
	public bool CalcHole(DHEdge lastEdge, DHEdge curEdge)
	{
		if (curEdge == null || lastEdge != curEdge)
		{
			for (int i = 0; i < lastEdge.wallEdges.Length; i++)
			{
				lastEdge.wallEdges[i].ReMesh(this, isAdd: false);
			}
			lastEdge.dws.Remove(this);
			return true;
		}
		if (ChecklLegal(lastEdge))
		{
			lastEdge.dws.Add(this);
			for (int j = 0; j < lastEdge.wallEdges.Length; j++)
			{
				lastEdge.wallEdges[j].ReMesh(this, isAdd: true);
			}
			return true;
		}
		lastEdge.dws.Remove(this);
		for (int k = 0; k < lastEdge.wallEdges.Length; k++)
		{
			lastEdge.wallEdges[k].ReMesh(this, isAdd: false);
		}
		return false;
	}

	/// <summary>
	/// If the opening is at least as long as segment2D, it is snapped into the span instead of
	/// being rejected. The drag UI is stopped, the parent is centred, and the joints are set to the
	/// span ends. Example: a 1.5 opening in a 1.2 span becomes 1.2 long.
	/// </summary>
	private bool ChecklLegal(DHEdge e)
	{
		if (segment2D != null)
		{
			float segmentLength = Vector2.Distance(segment2D.startP, segment2D.endP);
			Vector2 segmentMid = (segment2D.startP + segment2D.endP) / 2f;
			float openingLength = Vector2.Distance(new Vector2(p0.position.x, p0.position.z), new Vector2(p1.position.x, p1.position.z));
			if (openingLength >= segmentLength)
			{
				Singleton<DWManager>.Instance.StopMoveDwUi();
				base.transform.parent.position = new Vector3(segmentMid.x, base.transform.parent.position.y, segmentMid.y);
				// Assigning the property also recomputes ratio against curAttach.
				attachPoint = new Vector3(segmentMid.x, DHConfig.WallHeight, segmentMid.y);
				p0.position = new Vector3(segment2D.startP.x, p0.position.y, segment2D.startP.y);
				p1.position = new Vector3(segment2D.endP.x, p1.position.y, segment2D.endP.y);
				SetLength(Vector2.Distance(new Vector2(p0.position.x, p0.position.z), new Vector2(p1.position.x, p1.position.z)));
				meshRenderer.materials[1].color = oriCol;
				return true;
			}
			if (EndChecklLegal(e))
			{
				SetLength(openingLength);
				meshRenderer.materials[1].color = oriCol;
				return true;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// The test fails if either joint is farther from the opposite edge end than the edge is long,
	/// or if the opening overlaps any other opening on the edge. Both failures paint material slot
	/// 1 red.
	/// </summary>
	private bool EndChecklLegal(DHEdge e)
	{
		if (e.p1.Distance(new Point(p1.position.x, p1.position.z)) > Point.Distance(e.p1, e.p2) || e.p2.Distance(new Point(p0.position.x, p0.position.z)) > Point.Distance(e.p1, e.p2))
		{
			meshRenderer.materials[1].color = new Color32(250, 0, 0, byte.MaxValue);
			return false;
		}
		HashSet<DWinfo>.Enumerator enumerator = e.dws.GetEnumerator();
		while (enumerator.MoveNext())
		{
			// Overlap means the centres are closer than the sum of the half lengths. Example:
			// halves 0.5 and 0.4 with centres 0.8 apart fail, because 0.8 < 0.9.
			if (!enumerator.Current.Equals(this) && Vector3.Distance(base.transform.position, enumerator.Current.transform.position) < HalfLentgh + enumerator.Current.HalfLentgh)
			{
				meshRenderer.materials[1].color = new Color32(250, 0, 0, byte.MaxValue);
				return false;
			}
		}
		meshRenderer.materials[1].color = oriCol;
		return true;
	}

	public void SetLength(float l)
	{
		// A zero length only logs a message; nothing is resized.
		if (l == 0f)
		{
			Debug.Log("模型错误");
			return;
		}
		Vector3 size = GetComponent<BoxCollider>().size;
		GetComponent<BoxCollider>().size = new Vector3(l, size.y, size.z);
		if (dwOBJ != null)
		{
			Vector3 localScale = dwOBJ.transform.localScale;
			Vector3 dwSize = dwOBJ.GetComponent<BoxCollider>().size;
			// Scales the model so its collider width times its x scale equals l.
			dwOBJ.transform.localScale = new Vector3(l / dwSize.x, localScale.y, localScale.z);
		}
		HalfLentgh = l / 2f;
		float y = p0.position.y;
		Point attachPt = new Point(attachPoint.x, attachPoint.z);
		Point attachFootPt = curAttach.FootPoint(attachPt);
		Vector2 attachFoot = new Vector2(attachFootPt.x, attachFootPt.y);
		Point p0Pt = new Point(p0.position.x, p0.position.z);
		Point p0FootPt = curAttach.FootPoint(p0Pt);
		Vector2 p0Foot = new Vector2(p0FootPt.x, p0FootPt.y);
		Point p1Pt = new Point(p1.position.x, p1.position.z);
		Point p1FootPt = curAttach.FootPoint(p1Pt);
		Vector2 p1Foot = new Vector2(p1FootPt.x, p1FootPt.y);
		// The joints are rebuilt on the attached edge at HalfLentgh either side of the attach
		// point's foot, each toward its old side. Example: attach foot (3,0), p0 foot (2.4,0) and
		// l = 1.6 give a new p0 at (2.2,0).
		Vector2 newP0 = attachFoot + (p0Foot - attachFoot).normalized * HalfLentgh;
		Vector2 newP1 = attachFoot + (p1Foot - attachFoot).normalized * HalfLentgh;
		p0.position = new Vector3(newP0.x, y, newP0.y);
		p1.position = new Vector3(newP1.x, y, newP1.y);
		if (holeFrame != null)
		{
			Vector3 frameSize = holeFrame.GetComponent<BoxCollider>().size;
			// The scale is taken from the collider's original size, so repeated calls set the
			// scale outright instead of compounding it.
			float scaleX = l / frameSize.x * base.transform.localScale.x;
			holeFrame.transform.localScale = new Vector3(scaleX, holeFrame.transform.localScale.y, holeFrame.transform.localScale.z);
			if (holeObj)
			{
				holeObj.transform.localScale = new Vector3(scaleX, holeObj.transform.localScale.y, holeObj.transform.localScale.z);
			}
		}
		Polygon.DengBiLi(this, name0, l);
		// When exactly one joint lies outside the span, the centre moves toward the inside joint
		// by that joint's distance to the nearer span end. With both outside or both inside,
		// nothing moves.
		if (!PointOverWall(new Vector2(p0.position.x, p0.position.z), segment2D) || !PointOverWall(new Vector2(p1.position.x, p1.position.z), segment2D))
		{
			if (PointOverWall(new Vector2(p0.position.x, p0.position.z), segment2D) && !PointOverWall(new Vector2(p1.position.x, p1.position.z), segment2D))
			{
				float overhang = Mathf.Min(Vector2.Distance(new Vector2(p1.position.x, p1.position.z), segment2D.startP), Vector2.Distance(new Vector2(p1.position.x, p1.position.z), segment2D.endP));
				Vector2 newCenter = attachFoot + (p0Foot - attachFoot).normalized * overhang;
				base.transform.parent.position = new Vector3(newCenter.x, base.transform.parent.position.y, newCenter.y);
				attachPoint = new Vector3(newCenter.x, DHConfig.WallHeight, newCenter.y);
			}
			else if (!PointOverWall(new Vector2(p0.position.x, p0.position.z), segment2D) && PointOverWall(new Vector2(p1.position.x, p1.position.z), segment2D))
			{
				float overhang = Mathf.Min(Vector2.Distance(new Vector2(p0.position.x, p0.position.z), segment2D.startP), Vector2.Distance(new Vector2(p0.position.x, p0.position.z), segment2D.endP));
				Vector2 newCenter = attachFoot + (p1Foot - attachFoot).normalized * overhang;
				base.transform.parent.position = new Vector3(newCenter.x, base.transform.parent.position.y, newCenter.y);
				attachPoint = new Vector3(newCenter.x, DHConfig.WallHeight, newCenter.y);
			}
		}
	}

	/// <summary>
	/// Builds the thickness rectangle of edge e around the attach point and moves each of v1–v4 to
	/// whichever corner is nearest, keeping its height. Two dummies can land on the same corner.
	/// </summary>
	public void SetWidth(DHEdge e)
	{
		Vector2 attachXZ = new Vector2(attachPoint.x, attachPoint.z);
		Vector2 halfAlong = (new Vector2(e.p1.x, e.p1.y) - new Vector2(e.p2.x, e.p2.y)).normalized * HalfLentgh;
		Vector2 end0 = attachXZ + halfAlong;
		Vector2 end1 = attachXZ - halfAlong;
		Vector2 halfNormal = new Vector2(e.normal.normalized.x, e.normal.normalized.y) * e.width / 2f;
		List<Vector2> corners = new List<Vector2>();
		corners.Add(end0 + halfNormal);
		corners.Add(end0 - halfNormal);
		corners.Add(end1 - halfNormal);
		corners.Add(end1 + halfNormal);
		Transform[] dummies = new Transform[4] { v1, v2, v3, v4 };
		Dictionary<Transform, Vector2> nearestCorners = new Dictionary<Transform, Vector2>();
		Transform[] loopDummies = dummies;
		for (int i = 0; i < loopDummies.Length; i++)
		{
			float bestDistance = float.PositiveInfinity;
			Vector2 nearest = corners[0];
			for (int j = 0; j < corners.Count; j++)
			{
				float distance = Vector2.Distance(corners[j], new Vector2(loopDummies[i].transform.position.x, loopDummies[i].transform.position.z));
				if (distance < bestDistance)
				{
					bestDistance = distance;
					nearest = corners[j];
				}
			}
			// The guard keeps the first entry if the same Transform appears twice in the dummy
			// list.
			if (!nearestCorners.ContainsKey(loopDummies[i]))
			{
				nearestCorners.Add(loopDummies[i], nearest);
			}
		}
		Dictionary<Transform, Vector2>.Enumerator enumerator = nearestCorners.GetEnumerator();
		while (enumerator.MoveNext())
		{
			enumerator.Current.Key.position = new Vector3(enumerator.Current.Value.x, enumerator.Current.Key.position.y, enumerator.Current.Value.y);
		}
		width = e.width;
		if (holeFrame != null)
		{
			Vector3 frameSize = holeFrame.GetComponent<BoxCollider>().size;
			// The z scale is again relative to the collider's original depth, so it reflects the
			// new width directly.
			float scaleZ = width / frameSize.z * base.transform.localScale.z;
			holeFrame.transform.localScale = new Vector3(holeFrame.transform.localScale.x, holeFrame.transform.localScale.y, scaleZ);
			if (holeObj)
			{
				holeObj.transform.localScale = new Vector3(holeFrame.transform.localScale.x, holeObj.transform.localScale.y, scaleZ);
			}
		}
		// For any model other than "pw", the z scale works out to width / collider depth. Example:
		// width 0.24 and depth 0.12 give 2.
		if (dwOBJ != null && !(name0 == "pw"))
		{
			Vector3 colliderSize = GetComponent<BoxCollider>().size;
			dwOBJ.transform.localScale = new Vector3(dwOBJ.transform.localScale.x, dwOBJ.transform.localScale.y, dwOBJ.transform.localScale.z * width / (dwOBJ.transform.localScale.z * colliderSize.z));
		}
	}

	/// <summary>
	/// This is the attached edge's length times 1000, not the opening's length. It requires
	/// curAttach.
	/// </summary>
	public float GetLength()
	{
		return Point.Distance(curAttach.p1, curAttach.p2) * 1000f;
	}

	/// <summary>
	/// Unregisters the opening, detaches it from its edge with a re-mesh, and then destroys the
	/// parent object, which owns this component.
	/// </summary>
	public void _Destroy()
	{
		DWManager.dwObjs.Remove(this);
		if (curAttach != null)
		{
			curAttach.dws.Remove(this);
			CalcHole(curAttach, null);
		}
		UnityEngine.Object.Destroy(base.transform.parent.gameObject);
	}

	/// <summary>
	/// The joints are moved symmetrically about their midpoint. Example: joints 2 apart with l = 1
	/// end 0.5 either side of the middle. Coincident joints collapse onto the midpoint.
	/// </summary>
	public void InitLength(float l)
	{
		HalfLentgh = l / 2f;
		Vector3 mid = (p0.position + p1.position) / 2f;
		p0.position = mid + (p0.position - mid).normalized * HalfLentgh;
		p1.position = mid + (p1.position - mid).normalized * HalfLentgh;
		if (holeFrame != null)
		{
			Vector3 size = holeFrame.GetComponent<BoxCollider>().size;
			float scaleX = l / size.x * base.transform.localScale.x;
			holeFrame.transform.localScale = new Vector3(scaleX, holeFrame.transform.localScale.y, holeFrame.transform.localScale.z);
			if (holeObj)
			{
				holeObj.transform.localScale = new Vector3(scaleX, holeObj.transform.localScale.y, holeObj.transform.localScale.z);
			}
		}
		// Once attached, the placement is re-validated on the same edge and the dummies are
		// snapped to its thickness.
		if (curAttach != null)
		{
			CalcHole(curAttach, curAttach);
			SetWidth(curAttach);
		}
	}

	public void SetHeight(float h)
	{
		if (holeFrame != null)
		{
			Vector3 size = holeFrame.GetComponent<BoxCollider>().size;
			float scaleY = h / size.y * base.transform.localScale.y;
			// Frame height is scaled against the 2.4 default Height; holeObj gets scaleY on its y axis.
			holeFrame.transform.localScale = new Vector3(holeFrame.transform.localScale.x, h / 2.4f, holeFrame.transform.localScale.z);
			if (holeObj)
			{
				holeObj.transform.localScale = new Vector3(holeObj.transform.localScale.x, scaleY, holeObj.transform.localScale.z);
			}
		}
		// Height is updated only after scaling; the frame collider keeps its built size.
		Height = h;
	}

	public void SetPos(float h, string name)
	{
		// Heights at or below dve are raised to dve.
		if (h <= dve)
		{
			h = dve;
		}
		Vector3 position = base.transform.parent.position;
		base.transform.parent.position = new Vector3(position.x, h, position.z);
		heightFromGround = h;
	}

	public void SetHeightDoor(float y, string name)
	{
		if (dwOBJ == null)
		{
			return;
		}
		// Names with and without Unity's "(Clone)" suffix are treated alike. Each listed model is
		// scaled on y so that collider height times scale equals y. Unlisted names are not scaled,
		// but SetHeight still runs.
		float colliderHeight = dwOBJ.GetComponent<BoxCollider>().size.y;
		switch (name)
		{
		case "dkm(Clone)":
		case "dkm":
		case "skm(Clone)":
		case "skm":
		case "ym(Clone)":
		case "ym":
		case "ld(Clone)":
		case "ld":
		case "wallHole(Clone)":
		case "wallHole":
		case "pw(Clone)":
		case "pw":
			dwOBJ.transform.localScale = new Vector3(dwOBJ.transform.localScale.x, y / colliderHeight, dwOBJ.transform.localScale.z);
			break;
		case "nw(Clone)":
		case "nw":
			// For "nw", the z scale is copied from the parent's local z scale.
			dwOBJ.transform.localScale = new Vector3(dwOBJ.transform.localScale.x, y / colliderHeight, base.transform.parent.localScale.z);
			break;
		}
		SetHeight(y);
		// Keeps the top below WallHeight - dve by lowering the base. Example: WallHeight 2.8, dve
		// 0.01, height 2.2 and base 0.7 give a top of 2.9 > 2.79, so the base moves to 0.59.
		if (dwOBJ.GetComponent<BoxCollider>().size.y * dwOBJ.transform.localScale.y + heightFromGround > DHConfig.WallHeight - dve)
		{
			SetPos(DHConfig.WallHeight - dve - dwOBJ.GetComponent<BoxCollider>().size.y * dwOBJ.transform.localScale.y, name);
		}
		dwOBJ.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Shrinks the free span from Range inward by one wall width at each end. Example: a span of
	/// length 3 with wallWidth 0.2 becomes 0.2 to 2.8. Range rejects spans of twice the wall width
	/// or less, so the ends never cross.
	/// </summary>
	public Vector2[] ChangeRange(Point foot)
	{
		Vector2[] range = Range(foot);
		if (range == null)
		{
			return null;
		}
		Vector2 start = range[0] + (range[1] - range[0]).normalized * DHConfig.wallWidth;
		Vector2 end = range[1] + (range[0] - range[1]).normalized * DHConfig.wallWidth;
		return new Vector2[2] { start, end };
	}

	/// <summary>
	/// Fails only when the foot is within half the opening's length of either span end. Example: an
	/// opening of 1.0 whose foot is 0.4 from the start fails.
	/// </summary>
	public bool OverWall(Point foot, Segment2D sgment2D)
	{
		if (sgment2D == null)
		{
			return true;
		}
		Vector2 footXZ = new Vector2(foot.x, foot.y);
		Vector2 p0XZ = new Vector2(p0.position.x, p0.position.z);
		Vector2 p1XZ = new Vector2(p1.position.x, p1.position.z);
		float openingLength = Vector2.Distance(p0XZ, p1XZ);
		Vector2 segStart = sgment2D.startP;
		Vector2 segEnd = sgment2D.endP;
		if (Vector2.Distance(footXZ, segStart) < openingLength / 2f || Vector2.Distance(footXZ, segEnd) < openingLength / 2f)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// A point counts as between the span ends when the directions to them are nearly opposite: a
	/// dot below -0.95, about 162°. A point exactly on an end normalises to zero and gives false.
	/// </summary>
	public bool PointOverWall(Vector2 dragDwP, Segment2D sgment2D)
	{
		if (sgment2D == null)
		{
			return false;
		}
		Vector2 toStart = (sgment2D.startP - dragDwP).normalized;
		Vector2 toEnd = (sgment2D.endP - dragDwP).normalized;
		if (Vector2.Dot(toStart, toEnd) < -0.95f)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the free stretch of the attached edge that contains the foot. The bounds are the
	/// shorter wall face's ends projected onto the edge. The stretch is null when nothing contains
	/// the foot or when the stretch is no longer than twice the wall width.
	/// </summary>
	private Vector2[] Range(Point foot)
	{
		if (curAttach == null)
		{
			return null;
		}
		DHEdge edge = (DHEdge)DrawHouseUnit.Instance.allEdges[curAttach];
		InOutDHEdge shorterFace;
		if (edge.wallEdges[0].Length > edge.wallEdges[1].Length)
		{
			shorterFace = edge.wallEdges[1];
		}
		else
		{
			shorterFace = edge.wallEdges[0];
		}
		Point faceStartFoot = edge.FootPoint(shorterFace.p1);
		Point faceEndFoot = edge.FootPoint(shorterFace.p2);
		List<Vector2> edgePoints = new List<Vector2>();
		edgePoints.Add(new Vector2(faceStartFoot.x, faceStartFoot.y));
		// Each other opening's span is recorded in both directions, so the covered test below is
		// independent of the direction its joints point.
		HashSet<Segment2D> coveredSpans = new HashSet<Segment2D>();
		HashSet<DWinfo> dws = curAttach.dws;
		HashSet<DWinfo>.Enumerator dwEnumerator = dws.GetEnumerator();
		while (dwEnumerator.MoveNext())
		{
			if (!dwEnumerator.Current.Equals(this))
			{
				Vector3 otherP0 = dwEnumerator.Current.p0.position;
				Vector3 otherP1 = dwEnumerator.Current.p1.position;
				edgePoints.Add(new Vector2(otherP0.x, otherP0.z));
				edgePoints.Add(new Vector2(otherP1.x, otherP1.z));
				coveredSpans.Add(new Segment2D(new Vector2(otherP0.x, otherP0.z), new Vector2(otherP1.x, otherP1.z)));
				coveredSpans.Add(new Segment2D(new Vector2(otherP1.x, otherP1.z), new Vector2(otherP0.x, otherP0.z)));
			}
		}
		edgePoints.Add(new Vector2(faceEndFoot.x, faceEndFoot.y));
		// Points are ordered by distance from the first bound. Points at exactly the same distance
		// are dropped, and the first one seen is kept.
		SortedDictionary<float, Vector2> byDistance = new SortedDictionary<float, Vector2>();
		for (int i = 1; i < edgePoints.Count; i++)
		{
			float key = Vector2.Distance(edgePoints[i], edgePoints[0]);
			if (!byDistance.ContainsKey(key))
			{
				byDistance.Add(key, edgePoints[i]);
			}
		}
		List<Vector2> sortedPoints = new List<Vector2>();
		sortedPoints.Add(edgePoints[0]);
		SortedDictionary<float, Vector2>.Enumerator sortedEnumerator = byDistance.GetEnumerator();
		while (sortedEnumerator.MoveNext())
		{
			sortedPoints.Add(sortedEnumerator.Current.Value);
		}
		int count = sortedPoints.Count;
		List<Segment2D> freeSpans = new List<Segment2D>();
		// Each point is paired with its nearest later point. Pairs that match another opening's
		// span are skipped. Example: bounds 0 and 6 with one opening at 2–3 give the free spans
		// 0–2 and 3–6.
		for (int j = 0; j < count - 1; j++)
		{
			float nearestDistance = float.PositiveInfinity;
			Vector2 start = sortedPoints[j];
			Vector2 end = start;
			for (int k = j + 1; k < sortedPoints.Count; k++)
			{
				float distance = Vector2.Distance(sortedPoints[k], start);
				if (distance < nearestDistance)
				{
					nearestDistance = distance;
					end = sortedPoints[k];
				}
			}
			HashSet<Segment2D>.Enumerator spanEnumerator = coveredSpans.GetEnumerator();
			bool covered = false;
			while (spanEnumerator.MoveNext())
			{
				Segment2D current = spanEnumerator.Current;
				// Vector2 == in Unity allows a tiny tolerance, so joints that differ only by
				// rounding still match.
				if (current.startP == start && current.endP == end)
				{
					covered = true;
				}
			}
			if (!covered)
			{
				freeSpans.Add(new Segment2D(start, end));
			}
		}
		Segment2D sgment2D = null;
		for (int l = 0; l < freeSpans.Count; l++)
		{
			Vector2 footXZ = new Vector2(foot.x, foot.y);
			Vector2 spanStart = freeSpans[l].startP;
			Vector2 spanEnd = freeSpans[l].endP;
			Vector2 toStart = (spanStart - footXZ).normalized;
			Vector2 toEnd = (spanEnd - footXZ).normalized;
			// The foot must lie almost on the segment between the ends: a dot below -0.99, about
			// 172°.
			if (Vector2.Dot(toStart, toEnd) < -0.99f)
			{
				sgment2D = freeSpans[l];
				break;
			}
		}
		if (sgment2D == null)
		{
			return null;
		}
		if (Vector2.Distance(sgment2D.startP, sgment2D.endP) <= DHConfig.wallWidth * 2f)
		{
			return null;
		}
		Vector2 p0XZ = new Vector2(p0.position.x, p0.position.z);
		Vector2 openingDir = (new Vector2(p1.position.x, p1.position.z) - p0XZ).normalized;
		Vector2 spanDir = (sgment2D.endP - sgment2D.startP).normalized;
		// The result is oriented to run the same way as p0→p1; if the directions differ, the ends
		// are swapped.
		if (Vector2.Dot(openingDir, spanDir) > 0.96f)
		{
			return new Vector2[2] { sgment2D.startP, sgment2D.endP };
		}
		return new Vector2[2] { sgment2D.endP, sgment2D.startP };
	}
}
