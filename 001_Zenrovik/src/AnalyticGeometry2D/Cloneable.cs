/*
 * Copies a list of lists into new outer and inner lists that hold the same elements, so adding or
 * removing items on the copy leaves the source lists unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AnalyticGeometry2D
{
    public class Cloneable<T>
    {
        public List<List<T>> Clone(List<List<T>> list)
        {
            List<List<T>> rt = new List<List<T>>();
            foreach (List<T> points in list)
            {
                List<T> gonVertex = new List<T>();
                foreach (var v in points)
                {
                    gonVertex.Add(v);
                }
                rt.Add(gonVertex);
            }
            return rt;
        }
    }
}
