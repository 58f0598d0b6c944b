/*
 * Two data holders: a struct carrying the size, JSON data, texture and type string of one item,
 * and a struct whose only members are string constants, so its instances carry no data.
 */
using UnityEngine;

namespace script.common
{
    public struct CurrentGoodInfo
    {
        public Vector3 size;
        public LitJson.JsonData json;
        public Texture m_texture;
        public string type;
    }

    public struct BoxLayer
    {
        public const string closet = "Closet";
        public const string frame = "Frame";
        public const string board = "Board";
        public const string wallLayer = "WallLayer";
        public const string floorLayer = "FloorLayer";
        public const string wuyongLayer = "wuyongLayer";
    }
}
