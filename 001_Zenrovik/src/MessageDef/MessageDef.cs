/*
 * Message payload structs that hold public fields and no behavior. Being value types, they are
 * copied whenever passed or assigned, so a receiver that edits a field changes only its own copy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MessageDef
{
    public struct OnViewState
    {
        public EnumList.ViewType arg_viewTypee;
    }

    public struct OnTiHuanMaterialMat
    {
        public Material arg_mat;
    }

    public struct OnYZAttributeDrag
    {
        public bool arg_ison;
        public int arg_id;
    }

    public struct OnwallAttr
    {
        public int arg_legth;
        public int arg_hegiht;
        public int arg_depht;
        /// <summary>
        /// Unlike the other fields, this list is a reference type, so every copy of the struct
        /// shares the same list instance.
        /// </summary>
        public List<AnalyticGeometry2D.Edge> es;
    }

    public struct WriteInCountly
    {
        public CommData.CountlyType arg_type;
        public EnumList.CommIngType arg_commInyType;
    }
    public struct PartAttrStruct
    {
        public AttrData arg_attr;
        public PartType arg_partType;
        public AttrType arg_attrType;
    }
    public struct UnitNavIson
    {
        public bool arg_ison;
    }
}
