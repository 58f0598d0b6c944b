/*
 * Builds a square line grid once, in the constructor, and draws it with immediate-mode GL whenever
 * DrawGrid is called. The points live in a static array, so a Grid must be constructed before
 * DrawGrid runs. The material is instantiated from a Resources asset when the class is first used.
 */
using System.Collections.Generic;
using UnityEngine;

public class Grid
{
    static Vector3[] gridPoint = null;

    public static Material gridMat = GameObject.Instantiate(Resources.Load<Material>("Materials/gridMat"));

    public Grid()
    {
        List<Vector3> tempArr = new List<Vector3>();

        float half = 60.0f;
        // 241 steps of 0.5 run from -60 to 60; each adds one line along Z and one along X at
        // height -0.1, so GL.LINES draws 482 segments.
        for (int i = 0; i < (int)(half) * 4 + 1; i++)
        {
            float temp = i * 0.5f - half;
            tempArr.Add(new Vector3(temp, -0.1f, half));
            tempArr.Add(new Vector3(temp, -0.1f, -half));

            tempArr.Add(new Vector3(half, -0.1f, temp));
            tempArr.Add(new Vector3(-half, -0.1f, temp));
        }

        gridPoint = tempArr.ToArray();
    }

    public static void DrawGrid()
    {
        gridMat.SetPass(0);
        GL.Begin(GL.LINES);
        for (int i = 0; i < gridPoint.Length; i++)
        {
            GL.Vertex(gridPoint[i]);
        }
        GL.End();
    }
}
