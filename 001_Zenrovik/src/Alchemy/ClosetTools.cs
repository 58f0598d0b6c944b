/*
 * Static lookup tables that link scene GameObjects to OneSubModels part trees, plus helpers that
 * walk and edit those trees. GetStringObj and SelectObjBySub read ClosetStringDic, and
 * GetDataString reads ClosetDicString. None of these methods add entries to the tables.
 * currentSelected is shared state that SelectObjBySub writes only while it is null.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Alchemy
{
    public class ClosetTools
    {
        public static Dictionary<GameObject, OneSubModels> ClosetDic = new Dictionary<GameObject, OneSubModels>();
        /// <summary>
        /// Maps a scene object to its part model; GetDataString reads it.
        /// </summary>
        public static Dictionary<GameObject, OneSubModels> ClosetDicString = new Dictionary<GameObject, OneSubModels>();
        /// <summary>
        /// Maps a part model back to its scene object; GetStringObj and SelectObjBySub read it.
        /// </summary>
        public static Dictionary<OneSubModels, GameObject> ClosetStringDic = new Dictionary<OneSubModels, GameObject>();

        public static GameObject currentSelected;
        /// <summary>
        /// 从组件Str里面去获取组件
        /// </summary>
        /// <param name="sub"></param>
        /// <returns></returns>
        public static GameObject GetStringObj(OneSubModels sub)
        {
            // A miss does not return null. It creates a new empty GameObject in the scene and
            // returns it, without adding it to the map.
            if (ClosetStringDic.ContainsKey(sub))
            {
                return ClosetStringDic[sub];
            }
            else
            {
                return new GameObject();
            }

        }
        /// <summary>
        /// 获取根目录Base模型
        /// </summary>
        /// <param name="subModel"></param>
        /// <returns></returns>
        public static OneSubModels RefreshZeroModel(OneSubModels subModel)
        {
            // Recursion ends at the first node whose parentModel is null. For a chain C→B→A it
            // recurses twice and returns A.
            if (subModel.parentModel == null)
            {
                return subModel;
            }
            else
            {
                return RefreshZeroModel(subModel.parentModel);
            }
        }

        /// <summary>
        /// 编辑替换部件模块
        /// </summary>
        /// <param name="subChange">原件</param>
        /// <param name="subNew">改件</param>
        /// <returns></returns>
        public static OneSubModels ChangePiece(OneSubModels subChange, OneSubModels subNew = null)
        {
            // A root part has no parent list to edit, so nothing changes and null is returned.
            // Otherwise subNew is appended at the end of the list, not at subChange's old index.
            if (subChange.parentModel != null)
            {
                subChange.parentModel.subModels.Remove(subChange);
                if (subNew != null)
                {
                    subChange.parentModel.subModels.Add(subNew);
                }
                return subChange.parentModel;
            }
            else
            {
                return null;
            }
        }

        public static GameObject SelectObjBySub(OneSubModels subName)
        {
            if (ClosetStringDic.ContainsKey(subName))
            {
                // The mapped object is returned in both branches. Only the first selection is
                // stored, and later calls leave it in place.
                if (currentSelected != null)
                {
                    return ClosetStringDic[subName];
                }
                else
                {
                    currentSelected = ClosetStringDic[subName];
                    return ClosetStringDic[subName];
                }
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 返回字符串丢的组件
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static OneSubModels GetDataString(GameObject obj)
        {
            // A miss returns a fresh OneSubModels, so a null check cannot detect it.
            if (ClosetDicString.ContainsKey(obj))
            {
                return ClosetDicString[obj];
            }
            else
            {
                return new OneSubModels();
            }
        }


    }
}
