/*
 * Reads a DXF stream with netDxf and flattens it into the shared static points list, which is
 * cleared and returned on each load. Lines add their start point unscaled. Lightweight polyline
 * vertices become ground-plane points (x/1000, 0, y/1000): for example, (1500, 2000) gives (1.5,
 * 0, 2).
 */
using netDxf;
using netDxf.Entities;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ImportCAD
{
	public static List<Vector3> points = new List<Vector3>();

	public static List<Vector3> Import(Stream name)
	{
		DxfDocument dxfDocument = new DxfDocument();
		dxfDocument = DxfDocument.Load(name);
		if (dxfDocument != null)
		{
			points.Clear();

			//点
			foreach (Line item in dxfDocument.Lines)//line：dxfDocument里面封装的线段集合
			{
				Vector3 p = new Vector3(float.Parse(item.StartPoint.X.ToString()), float.Parse(item.StartPoint.Y.ToString()), float.Parse(item.StartPoint.Z.ToString()));

				points.Add(p);

			}

			//线
			foreach (LwPolyline item in dxfDocument.LwPolylines)
			{
				foreach (var item1 in item.Vertexes)
				{
					Vector3 p = new Vector3(float.Parse(item1.Position.X.ToString()) / 1000f, 0 , float.Parse(item1.Position.Y.ToString()) / 1000f);
					points.Add(p);
				}
			}
			return points;
		}
		else
			return null;
	}

}
