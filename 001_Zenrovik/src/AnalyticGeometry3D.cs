using System;
using UnityEngine;

public class AnalyticGeometry3D
{
    public class Plane
    {
        double a;
        double b;
        double c;
        double d;
        Vector3 _point;
        Vector3 _normal;
        public Plane(Vector3 point, Vector3 normal)
        {
            _point = point;
            _normal = normal;
            this.a = normal.x;
            this.b = normal.y;
            this.c = normal.z;
            // d makes the plane equation hold at point: n·point + d = 0.
            this.d = -(normal.x * point.x + normal.y * point.y + normal.z * point.z);
        }

        public Vector3 Point
        {
            get
            {
                return _point;
            }
        }
        public Vector3 Normal
        {
            get
            {
                return _normal;
            }
        }
    }

    /// <summary>
    /// 计算平面和直线的交点
    /// </summary>
    public static Vector3 CrossPointOfPlaneAndLine(Plane plane, Vector3 lineP1, Vector3 lineP2)
    {
        //平面方程Ax+By+Cz+D = 0, 于是 A(x1 + kXv) + B(y1 + kYv) + C(z1 + kZv) + D = 0, 其中（Xv, Yv, Zv） 为方向向量,
        //于是可以解得k = -(Ax1 + By1 +Cz1 +D) / (AXv + BYv + CZv) ，化简得k = -M / N 代入XYZ的表达式中得：

        //X = x1 - XvM / N; Y = y1 - YvM / N; Z = z1 - ZvM/ N; (Xv, Yv, Zv)是直线的方向向量
        Vector3 direction = lineP2 - lineP1;

        double x, y, z;

        // n·direction is zero when the line is parallel to the plane, or lies in it. There is then
        // no single crossing, and Vector3.zero is returned.
        var tempD = ((double)plane.Normal.x * direction.x) + ((double)plane.Normal.y * direction.y) + ((double)plane.Normal.z * direction.z);
        if (tempD == 0)
        {
            return Vector3.zero;
        }
        // m = n·(planePoint - lineP1) / (n·direction). The line is unbounded, so m may fall
        // outside 0..1. Example: plane through (0,0,5) with normal (0,0,1) and line
        // (0,0,0)->(0,0,2) give m = 5/2 = 2.5 and the point (0,0,5).
        var m = (((double)plane.Point.x - lineP1.x) * plane.Normal.x + ((double)plane.Point.y - lineP1.y) * plane.Normal.y + ((double)plane.Point.z - lineP1.z) * plane.Normal.z)/ tempD;

        x = lineP1.x + direction.x * m;
        y = lineP1.y + direction.y * m;
        z = lineP1.z + direction.z * m;

        return new Vector3((float)x, (float)y, (float)z);
    }

    public static Vector3 CrossPointOfPlaneAndLine(Vector3 planePoint,Vector3 planeNormal, Vector3 lineP1, Vector3 lineP2)
    {
        //平面方程Ax+By+Cz+D = 0, 于是 A(x1 + kXv) + B(y1 + kYv) + C(z1 + kZv) + D = 0, 其中（Xv, Yv, Zv） 为方向向量,
        //于是可以解得k = -(Ax1 + By1 +Cz1 +D) / (AXv + BYv + CZv) ，化简得k = -M / N 代入XYZ的表达式中得：

        //X = x1 - XvM / N; Y = y1 - YvM / N; Z = z1 - ZvM/ N; (Xv, Yv, Zv)是直线的方向向量
        Vector3 direction = lineP2 - lineP1;

        double x, y, z;

        var tempD = ((double)planeNormal.x * direction.x) + ((double)planeNormal.y * direction.y) + ((double)planeNormal.z * direction.z);
        if (tempD == 0)
        {
            // Unlike the Plane overload, a parallel line throws here.
            throw new Exception("直线与点平行，无法得到交点");
        }
        var m = (((double)planePoint.x - lineP1.x) * planeNormal.x + ((double)planePoint.y - lineP1.y) * planeNormal.y + ((double)planePoint.z - lineP1.z) * planeNormal.z) / tempD;

        x = lineP1.x + direction.x * m;
        y = lineP1.y + direction.y * m;
        z = lineP1.z + direction.z * m;

        return new Vector3((float)x, (float)y, (float)z);
    }
    /// <summary>
    /// Returns the centre of the axis-aligned bounding box, not the average, e.g. x values 0, 0, 10
    /// give 5. A null or empty array gives the origin.
    /// </summary>
    public static Vector3 CalcCenter(Vector3[] vector3s)
    {
        if(vector3s != null && vector3s.Length>0)
        {
            float maxX = vector3s[0].x;
            float minX = vector3s[0].x;
            float maxY = vector3s[0].y;
            float minY = vector3s[0].y;
            float maxZ = vector3s[0].z;
            float minZ = vector3s[0].z;

            for(int i = 1; i < vector3s.Length; i ++)
            {
                maxX = Mathf.Max(maxX, vector3s[i].x);
                minX = Mathf.Min(minX, vector3s[i].x);

                maxY = Mathf.Max(maxY, vector3s[i].y);
                minY = Mathf.Min(minY, vector3s[i].y);

                maxZ = Mathf.Max(maxZ, vector3s[i].z);
                minZ = Mathf.Min(minZ, vector3s[i].z);

            }

            return new Vector3((maxX + minX) / 2, (maxY + minY) / 2, (maxZ + minZ) / 2);
        }
        return new Vector3(0,0,0);
    }
}
