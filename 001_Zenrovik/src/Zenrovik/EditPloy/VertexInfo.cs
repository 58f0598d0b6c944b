/*
 * Holds one shared vertex's position, UV and colour, and pushes each change out to every polygon
 * corner listed in tokens so that all those corners stay equal. The constructor only stores the
 * values; the corners receive them when a property is set after tokens has been filled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// A position shared by polygon corners. Setting pos, uv or colour writes it into every
    /// corner in tokens.
    /// </summary>
    public class VertexInfo
    {
        private Vector3 pos_;
        private Vector2 uv_;
        private Color color_ = Color.white;
        /// <summary>
        /// Each token names a polygon and a corner index in it, and carries its own position.
        /// </summary>
        public List<Token> tokens = new List<Token>();

        public VertexInfo(Vector3 pos, Vector2 uv, Color color)
        {
            pos_ = pos;
            uv_ = uv;
            color_ = color;
        }

        public Vector3 pos
        {
            get { return pos_; }
            set
            {
                pos_ = value;
                for (int i = 0; i < tokens.Count; ++i) tokens[i].position = value;
            }
        }

        public Vector2 uv
        {
            get { return uv_; }
            set
            {
                uv_ = value;
                for (int i = 0; i < tokens.Count; ++i)
                {
                    // UV and colour live on the polygon's own vertex, so the polygon's cached data
                    // is invalidated after each write.
                    tokens[i].polygon.GetVertex(tokens[i].vtxIndex).uv = value;
                    tokens[i].polygon.InvalidateCacheData();
                }
            }
        }

        public Color color
        {
            get { return color_; }
            set
            {
                color_ = value;
                for (int i = 0; i < tokens.Count; ++i)
                {
                    tokens[i].polygon.GetVertex(tokens[i].vtxIndex).color = value;
                    tokens[i].polygon.InvalidateCacheData();
                }
            }
        }
    }
}
