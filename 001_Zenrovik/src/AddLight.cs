using System;
using System.Collections.Generic;
using AnalyticGeometry2D;
using UnityEngine;
using BRAMENIA;

/// <summary>
/// Places ceiling lights and render sun lights for the rooms drawn in DrawHouseUnit.
/// </summary>
public class AddLight : Singleton<AddLight>
{
	/// <summary>
	/// These lists are read once, when the singleton is built, so regions redrawn later need a
	/// fresh instance to be seen.
	/// </summary>
	private List<List<Point>> regions = DrawHouseUnit.Instance.regions;

	private List<List<Point>> outlineRegions = DrawHouseUnit.Instance.outlineRegions;

	private List<List<Edge>> allEdges = new List<List<Edge>>();

	private Vector2 spac = new Vector2(DHConfig.WallHeight, DHConfig.WallHeight);

	/// <summary>
	/// Returns one entry per outline region holding a grid of light positions and the region's
	/// centre; regions with no points are skipped.
	/// </summary>
	public List<HouseLightsPos> CreatLights()
	{
		List<HouseLightsPos> list = new List<HouseLightsPos>();
		for (int i = 0; i < outlineRegions.Count; i++)
		{
			List<Vector2> list2 = new List<Vector2>();
			List<Point> list3 = outlineRegions[i];
			List<Edge> list4 = new List<Edge>();
			for (int j = 0; j < list3.Count; j++)
			{
				// Closes the ring: the last point joins back to the first through the modulo.
				list4.Add(new DHEdge((DHPoint)list3[j], (DHPoint)list3[(j + 1) % list3.Count], DHConfig.wallWidth, DHConfig.WallHeight, EnumList.IsWall.commWall));
			}
			if (list4.Count <= 0)
			{
				continue;
			}
			// The longest edge becomes the grid's base axis; on ties the first one found wins.
			float num = 0f;
			Edge edge = list4[0];
			for (int k = 0; k < list4.Count; k++)
			{
				if (list4[k].Length > num)
				{
					num = list4[k].Length;
					edge = list4[k];
				}
			}
			Vector2 vector = new Vector2(edge.p1.x, edge.p1.y);
			Vector2 vector2 = new Vector2(edge.p2.x, edge.p2.y);
			// The farthest point from that edge gives the grid's depth across the room.
			float num2 = 0f;
			Point point = list3[0];
			for (int l = 0; l < list3.Count; l++)
			{
				float num3 = edge.DisToPoint(list3[l]);
				if (num3 > num2)
				{
					num2 = num3;
					point = list3[l];
				}
			}
			Point point2 = edge.FootPoint(point);
			// If the foot of the farthest point lies past the edge, the base is stretched to reach
			// it and the length is recomputed, so the grid spans the whole room.
			if (!edge.PointOnEdge(point2))
			{
				Vector2 vector3 = new Vector2(point2.x, point2.y);
				if (Vector2.Distance(vector3, vector) > Vector2.Distance(vector3, vector2))
				{
					vector2 = vector3;
					num = Vector2.Distance(vector, vector3);
				}
				else
				{
					vector = vector3;
					num = Vector2.Distance(vector2, vector3);
				}
			}
			// Probes one wall width off the edge midpoint and flips the normal if the probe falls
			// outside, so the grid always grows into the room.
			Vector2 normalized = edge.Normal().normalized;
			Vector2 vector4 = (vector + vector2) / 2f + normalized * DHConfig.wallWidth;
			if (!Polygon.Contains(list3, new Point(vector4.x, vector4.y)))
			{
				normalized = -normalized;
			}
			// Cells are half the wall height on each side, at least one per axis; for example a 6
			// m edge with a 3 m wall height gives 6 / 1.5 = 4 cells.
			int num4 = Mathf.Max(1, (int)Mathf.Round(num / (spac.x / 2f)));
			int num5 = Mathf.Max(1, (int)Mathf.Round(num2 / (spac.y / 2f)));
			float num6 = num / num4;
			float num7 = num2 / num5;
			Vector2 normalized2 = (vector2 - vector).normalized;
			// Only inner grid lines at odd indices get a light, so lights sit one cell apart and
			// none touch the walls; with 4 cells per axis only m = n = 1 and m = n = 3 qualify.
			for (int m = 1; m < num4; m++)
			{
				for (int n = 1; n < num5; n++)
				{
					if (m % 2 == 1 && n % 2 == 1)
					{
						list2.Add(vector + normalized * num7 * n + normalized2 * num6 * m);
					}
				}
			}
			Point point3 = Polygon.CalcCenter(list3);
			HouseLightsPos item = new HouseLightsPos(list2, new Vector2(point3.x, point3.y));
			list.Add(item);
		}
		return list;
	}

	/// <summary>
	/// Runs once per session; the addEdSunLights flag keeps a second call from stacking more
	/// lights.
	/// </summary>
	public void AddRenderSunLight()
	{
		if (Singleton<RenderLights>.Instance.addEdSunLights)
		{
			return;
		}
		Singleton<RenderLights>.Instance.addEdSunLights = true;
		foreach (KeyValuePair<List<InOutDHEdge>, List<List<InOutDHEdge>>> houseDatum in DrawHouseUnit.Instance.houseData)
		{
			List<InOutDHEdge> key = houseDatum.Key;
			for (int num = 0; num < key.Count; num++)
			{
				InOutDHEdge inOutDHEdge = key[num];
				HashSet<DWinfo> dws = inOutDHEdge.dws;
				Vector2 normal = inOutDHEdge.normal;
				foreach (DWinfo item in dws)
				{
					string name = item.name0;
					// Openings named "dkm" get no sun spot; "pw" openings are lit 10 degrees
					// flatter.
					if (!(name == "dkm"))
					{
						float num2 = Singleton<RenderSunLightData>.Instance.LightRot.x;
						if (item.name0 == "pw")
						{
							num2 -= 10f;
						}
						Vector3 position = item.dwOBJ.transform.position;
						float num3 = item.Height / 2f + item.heightFromGround;
						// Lifts the light by tan(pitch) times ToWdDis above the opening's middle,
						// so aiming back at the pitch angle points it at the opening.
						float num4 = Mathf.Tan(num2 * (float)Math.PI / 180f) * Singleton<RenderSunLightData>.Instance.ToWdDis;
						position = new Vector3(position.x, num3 + num4, position.z);
						Vector3 vector = new Vector3(normal.x, 0f, normal.y);
						GameObject gameObject = new GameObject("RendSunObj");
						Light light = gameObject.AddComponent<Light>();
						light.type = LightType.Spot;
						light.color = Singleton<RenderSunLightData>.Instance.LightColor;
						light.intensity = Singleton<RenderSunLightData>.Instance.LightIntensity * 3000f;
						gameObject.transform.localRotation = Quaternion.Euler(num2, Vector3.SignedAngle(Vector3.forward, -vector, Vector3.up), 0f);
						gameObject.transform.position = position + vector.normalized * Singleton<RenderSunLightData>.Instance.ToWdDis;
						// The cone is sized from the opening's diagonal: the half diagonal seen
						// from the slant distance, doubled, gives the full spot angle.
						float num5 = Mathf.Sqrt(item.Height * item.Height + item.HalfLentgh * 2f * (item.HalfLentgh * 2f));
						float num6 = num4 / Mathf.Sin(num2 * (float)Math.PI / 180f);
						float num7 = 90f - num2;
						float num8 = Mathf.Sin(num7 * (float)Math.PI / 180f) * num5 / 2f;
						float num9 = Mathf.Cos(num7 * (float)Math.PI / 180f) * num5 / 2f;
						float num10 = num6 - num9;
						float num11 = Mathf.Atan2(num8, num10) * 57.29578f * 2f;
						light.spotAngle = num11;
						light.range = (num3 + num4) / Mathf.Sin(num2 * (float)Math.PI / 180f) / 2.5f;
						light.shadows = LightShadows.Soft;
						// Mask 16 means only layer 4 is lit by these lights.
						light.cullingMask = 16;
						gameObject.AddComponent<BocsCyclesLight>().IxvoVikAddFunc();
						gameObject.transform.SetParent(Singleton<RenderLights>.Instance.OutRoomParent);
					}
				}
			}
		}
		// Three weak fill lights around the scene: with 120-degree steps, i = 3 repeats the yaw of
		// i = 0.
		for (int i = 0; i < 4; i++)
		{
			GameObject gameObject2 = new GameObject("RendSunObj");
			Light light2 = gameObject2.AddComponent<Light>();
			light2.type = LightType.Directional;
			light2.color = Singleton<RenderSunLightData>.Instance.LightColor;
			light2.intensity = Singleton<RenderSunLightData>.Instance.LightIntensity * 0.01f;
			gameObject2.transform.localRotation = Quaternion.Euler(0f, i * 120, 0f);
			gameObject2.transform.position = new Vector3(Singleton<RenderManager>.Instance.xCenter, DHConfig.WallHeight / 2f, Singleton<RenderManager>.Instance.yCenter);
			light2.shadows = LightShadows.Soft;
			light2.cullingMask = 16;
			gameObject2.AddComponent<BocsCyclesLight>().IxvoVikAddFunc();
			gameObject2.transform.SetParent(Singleton<RenderLights>.Instance.OutRoomParent);
		}
		GameObject gameObject3 = new GameObject("RendSunObj");
		Light light3 = gameObject3.AddComponent<Light>();
		light3.type = LightType.Directional;
		light3.color = Singleton<RenderSunLightData>.Instance.LightColor;
		light3.intensity = Singleton<RenderSunLightData>.Instance.LightIntensity * 0.01f;
		gameObject3.transform.localRotation = Quaternion.Euler(70f, 0f, 0f);
		gameObject3.transform.position = new Vector3(Singleton<RenderManager>.Instance.xCenter, DHConfig.WallHeight / 2f, Singleton<RenderManager>.Instance.yCenter);
		light3.shadows = LightShadows.Soft;
		light3.cullingMask = 16;
		gameObject3.AddComponent<BocsCyclesLight>().IxvoVikAddFunc();
		gameObject3.transform.SetParent(Singleton<RenderLights>.Instance.OutRoomParent);
		// Opposite pitch to the light above, so surfaces facing down also get some fill.
		GameObject gameObject4 = new GameObject("rendDownSunObj");
		Light light4 = gameObject4.AddComponent<Light>();
		light4.type = LightType.Directional;
		light4.color = Singleton<RenderSunLightData>.Instance.LightColor;
		light4.intensity = Singleton<RenderSunLightData>.Instance.LightIntensity * 0.01f;
		light4.transform.localRotation = Quaternion.Euler(-70f, 0f, 0f);
		light4.transform.position = new Vector3(Singleton<RenderManager>.Instance.xCenter, DHConfig.WallHeight / 2f, Singleton<RenderManager>.Instance.yCenter);
		light4.shadows = LightShadows.Soft;
		light4.cullingMask = 16;
		gameObject4.AddComponent<BocsCyclesLight>().IxvoVikAddFunc();
		gameObject4.transform.SetParent(Singleton<RenderLights>.Instance.OutRoomParent);
	}
}
