/*
 * Computes ceiling light positions for each room outline and builds the outdoor sun lights for the
 * Cycles render. CreatLights turns each outline polygon into edges and takes the longest edge as a
 * base. It measures the room's depth as the farthest vertex from that base and lays a grid over
 * the base-by-depth rectangle, placing a light at interior nodes. AddRenderSunLight runs once,
 * guarded by a flag on RenderLights. It adds a spot light outside each qualifying opening of the
 * outer walls, then directional fill, top and bottom lights, all parented under
 * RenderLights.OutRoomParent.
 */
using System;
using System.Collections.Generic;
using AnalyticGeometry2D;
using UnityEngine;
using BRAMENIA;

public class AddLight : Singleton<AddLight>
{
	private List<List<Point>> regions = DrawHouseUnit.Instance.regions;

	/// <summary>
	/// These initializers read DrawHouseUnit.Instance when this singleton is constructed, so
	/// DrawHouseUnit must already exist by then.
	/// </summary>
	private List<List<Point>> outlineRegions = DrawHouseUnit.Instance.outlineRegions;

	private List<List<Edge>> allEdges = new List<List<Edge>>();

	/// <summary>
	/// Grid spacing equals the wall height on both axes, and each cell is half of it; see the cell
	/// counts below.
	/// </summary>
	private Vector2 spac = new Vector2(DHConfig.WallHeight, DHConfig.WallHeight);

	public List<HouseLightsPos> CreatLights()
	{
		List<HouseLightsPos> houseLights = new List<HouseLightsPos>();
		for (int i = 0; i < outlineRegions.Count; i++)
		{
			List<Vector2> lightPoints = new List<Vector2>();
			List<Point> outline = outlineRegions[i];
			List<Edge> outlineEdges = new List<Edge>();
			for (int j = 0; j < outline.Count; j++)
			{
				// The modulo closes the polygon, so the last vertex joins back to the first.
				outlineEdges.Add(new DHEdge((DHPoint)outline[j], (DHPoint)outline[(j + 1) % outline.Count], DHConfig.wallWidth, DHConfig.WallHeight, EnumList.IsWall.commWall));
			}
			// An empty outline gives no edges; that room is skipped and gets no entry in the
			// result.
			if (outlineEdges.Count <= 0)
			{
				continue;
			}
			float baseLength = 0f;
			Edge edge = outlineEdges[0];
			// The longest edge becomes the base; on equal lengths the earlier edge wins because
			// the test is strict.
			for (int k = 0; k < outlineEdges.Count; k++)
			{
				if (outlineEdges[k].Length > baseLength)
				{
					baseLength = outlineEdges[k].Length;
					edge = outlineEdges[k];
				}
			}
			Vector2 baseStart = new Vector2(edge.p1.x, edge.p1.y);
			Vector2 baseEnd = new Vector2(edge.p2.x, edge.p2.y);
			float depth = 0f;
			Point farthestPoint = outline[0];
			// Depth is the largest distance from any vertex to the base edge, which gives the
			// rectangle's height.
			for (int l = 0; l < outline.Count; l++)
			{
				float distance = edge.DisToPoint(outline[l]);
				if (distance > depth)
				{
					depth = distance;
					farthestPoint = outline[l];
				}
			}
			Point footPoint = edge.FootPoint(farthestPoint);
			// If the farthest vertex's foot lies outside the base segment, the base is stretched
			// to reach it by moving the nearer end. For example, with a base from (0,0) to (4,0)
			// and a foot at (6,0), the foot is 6 from the start and 2 from the end, so the end
			// becomes (6,0) and the length 6.
			if (!edge.PointOnEdge(footPoint))
			{
				Vector2 foot = new Vector2(footPoint.x, footPoint.y);
				if (Vector2.Distance(foot, baseStart) > Vector2.Distance(foot, baseEnd))
				{
					baseEnd = foot;
					baseLength = Vector2.Distance(baseStart, foot);
				}
				else
				{
					baseStart = foot;
					baseLength = Vector2.Distance(baseEnd, foot);
				}
			}
			// The normal's side is not known in advance, so a probe one wall width off the base
			// midpoint is tested, and the normal is flipped if the probe falls outside the
			// polygon.
			Vector2 inwardNormal = edge.Normal().normalized;
			Vector2 probe = (baseStart + baseEnd) / 2f + inwardNormal * DHConfig.wallWidth;
			if (!Polygon.Contains(outline, new Point(probe.x, probe.y)))
			{
				inwardNormal = -inwardNormal;
			}
			// Cell counts are rounded and kept at least 1. With a WallHeight of 2.8 (cell 1.4), a
			// base of 7 gives 5 cells and a depth of 4.2 gives 3 cells.
			int lengthCells = Mathf.Max(1, (int)Mathf.Round(baseLength / (spac.x / 2f)));
			int depthCells = Mathf.Max(1, (int)Mathf.Round(depth / (spac.y / 2f)));
			float cellLength = baseLength / lengthCells;
			float cellDepth = depth / depthCells;
			Vector2 baseDirection = (baseEnd - baseStart).normalized;
			// Only interior nodes with odd m and odd n get a light, one cell in from the walls and
			// two cells apart. With 5×3 cells that means m=1,3 and n=1, so two lights. With fewer
			// than 2 cells on either axis, the room still gets an entry, but with no lights.
			for (int m = 1; m < lengthCells; m++)
			{
				for (int n = 1; n < depthCells; n++)
				{
					if (m % 2 == 1 && n % 2 == 1)
					{
						lightPoints.Add(baseStart + inwardNormal * cellDepth * n + baseDirection * cellLength * m);
					}
				}
			}
			Point center = Polygon.CalcCenter(outline);
			HouseLightsPos item = new HouseLightsPos(lightPoints, new Vector2(center.x, center.y));
			houseLights.Add(item);
		}
		return houseLights;
	}

	public void AddRenderSunLight()
	{
		// The flag makes repeated calls add nothing until RenderLights clears it.
		if (Singleton<RenderLights>.Instance.addEdSunLights)
		{
			return;
		}
		Singleton<RenderLights>.Instance.addEdSunLights = true;
		// Each key is one house's list of outer wall faces; only the keys are used here.
		foreach (KeyValuePair<List<InOutDHEdge>, List<List<InOutDHEdge>>> houseDatum in DrawHouseUnit.Instance.houseData)
		{
			List<InOutDHEdge> outlineFaces = houseDatum.Key;
			for (int edgeIndex = 0; edgeIndex < outlineFaces.Count; edgeIndex++)
			{
				InOutDHEdge inOutDHEdge = outlineFaces[edgeIndex];
				HashSet<DWinfo> dws = inOutDHEdge.dws;
				Vector2 normal = inOutDHEdge.normal;
				foreach (DWinfo item in dws)
				{
					string name = item.name0;
					// Openings named "dkm" get no sun light. Openings named "pw" are aimed 10
					// degrees flatter.
					if (!(name == "dkm"))
					{
						float pitch = Singleton<RenderSunLightData>.Instance.LightRot.x;
						if (item.name0 == "pw")
						{
							pitch -= 10f;
						}
						Vector3 position = item.dwOBJ.transform.position;
						float middleHeight = item.Height / 2f + item.heightFromGround;
						// The light sits ToWdDis out from the wall, and lift raises it so the
						// pitch angle points at the opening's middle height. For example, pitch 45
						// and ToWdDis 3 give a lift of 3.
						float lift = Mathf.Tan(pitch * (float)Math.PI / 180f) * Singleton<RenderSunLightData>.Instance.ToWdDis;
						position = new Vector3(position.x, middleHeight + lift, position.z);
						Vector3 normal3D = new Vector3(normal.x, 0f, normal.y);
						GameObject sunObject = new GameObject("RendSunObj");
						Light light = sunObject.AddComponent<Light>();
						light.type = LightType.Spot;
						light.color = Singleton<RenderSunLightData>.Instance.LightColor;
						light.intensity = Singleton<RenderSunLightData>.Instance.LightIntensity * 3000f;
						// The yaw turns the light's forward direction to -normal, so it looks back
						// at the opening from the normal's side.
						sunObject.transform.localRotation = Quaternion.Euler(pitch, Vector3.SignedAngle(Vector3.forward, -normal3D, Vector3.up), 0f);
						sunObject.transform.position = position + normal3D.normalized * Singleton<RenderSunLightData>.Instance.ToWdDis;
						// The diagonal spans the opening's height and its full width (twice
						// HalfLentgh).
						float diagonal = Mathf.Sqrt(item.Height * item.Height + item.HalfLentgh * 2f * (item.HalfLentgh * 2f));
						// The slant distance is the straight line from the light to the opening
						// centre: the vertical lift over the sine of the pitch.
						float slantDistance = lift / Mathf.Sin(pitch * (float)Math.PI / 180f);
						float complementAngle = 90f - pitch;
						float halfDiagonalAcross = Mathf.Sin(complementAngle * (float)Math.PI / 180f) * diagonal / 2f;
						float halfDiagonalAlong = Mathf.Cos(complementAngle * (float)Math.PI / 180f) * diagonal / 2f;
						float nearDistance = slantDistance - halfDiagonalAlong;
						// The diagonal is split into parts across and along the beam. The cone is
						// twice the angle that the across half subtends at the near distance. With
						// pitch 45, lift 3 and diagonal 2, the slant is 4.243, both halves are
						// 0.707, near is 3.536, and the spot angle is about 22.6 degrees.
						float spotAngle = Mathf.Atan2(halfDiagonalAcross, nearDistance) * 57.29578f * 2f;
						light.spotAngle = spotAngle;
						// Range is the light's height over the sine of the pitch, divided by 2.5.
						light.range = (middleHeight + lift) / Mathf.Sin(pitch * (float)Math.PI / 180f) / 2.5f;
						light.shadows = LightShadows.Soft;
						light.cullingMask = 16;
						sunObject.AddComponent<BocsCyclesLight>().IxvoVikAddFunc();
						sunObject.transform.SetParent(Singleton<RenderLights>.Instance.OutRoomParent);
					}
				}
			}
		}
		// Four weak directional fill lights at the house centre, with yaw i×120, which gives 0,
		// 120, 240 and 360 degrees.
		for (int i = 0; i < 4; i++)
		{
			GameObject fillObject = new GameObject("RendSunObj");
			Light fillLight = fillObject.AddComponent<Light>();
			fillLight.type = LightType.Directional;
			fillLight.color = Singleton<RenderSunLightData>.Instance.LightColor;
			fillLight.intensity = Singleton<RenderSunLightData>.Instance.LightIntensity * 0.01f;
			fillObject.transform.localRotation = Quaternion.Euler(0f, i * 120, 0f);
			fillObject.transform.position = new Vector3(Singleton<RenderManager>.Instance.xCenter, DHConfig.WallHeight / 2f, Singleton<RenderManager>.Instance.yCenter);
			fillLight.shadows = LightShadows.Soft;
			fillLight.cullingMask = 16;
			fillObject.AddComponent<BocsCyclesLight>().IxvoVikAddFunc();
			fillObject.transform.SetParent(Singleton<RenderLights>.Instance.OutRoomParent);
		}
		// A weak light tilted 70 degrees down, followed by one tilted 70 degrees up.
		GameObject topSunObject = new GameObject("RendSunObj");
		Light topSunLight = topSunObject.AddComponent<Light>();
		topSunLight.type = LightType.Directional;
		topSunLight.color = Singleton<RenderSunLightData>.Instance.LightColor;
		topSunLight.intensity = Singleton<RenderSunLightData>.Instance.LightIntensity * 0.01f;
		topSunObject.transform.localRotation = Quaternion.Euler(70f, 0f, 0f);
		topSunObject.transform.position = new Vector3(Singleton<RenderManager>.Instance.xCenter, DHConfig.WallHeight / 2f, Singleton<RenderManager>.Instance.yCenter);
		topSunLight.shadows = LightShadows.Soft;
		topSunLight.cullingMask = 16;
		topSunObject.AddComponent<BocsCyclesLight>().IxvoVikAddFunc();
		topSunObject.transform.SetParent(Singleton<RenderLights>.Instance.OutRoomParent);
		GameObject downSunObject = new GameObject("rendDownSunObj");
		Light downSunLight = downSunObject.AddComponent<Light>();
		downSunLight.type = LightType.Directional;
		downSunLight.color = Singleton<RenderSunLightData>.Instance.LightColor;
		downSunLight.intensity = Singleton<RenderSunLightData>.Instance.LightIntensity * 0.01f;
		downSunLight.transform.localRotation = Quaternion.Euler(-70f, 0f, 0f);
		downSunLight.transform.position = new Vector3(Singleton<RenderManager>.Instance.xCenter, DHConfig.WallHeight / 2f, Singleton<RenderManager>.Instance.yCenter);
		downSunLight.shadows = LightShadows.Soft;
		downSunLight.cullingMask = 16;
		downSunObject.AddComponent<BocsCyclesLight>().IxvoVikAddFunc();
		downSunObject.transform.SetParent(Singleton<RenderLights>.Instance.OutRoomParent);
	}
}
