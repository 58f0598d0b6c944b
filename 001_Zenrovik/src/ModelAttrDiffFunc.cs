/*
 * Splits a model's parameters into basic and advanced attribute lists, clearing the caller's lists
 * and refilling them in place.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModelAttrDiffFunc:MonoBehaviour
{
    public static void SetAttrDiff(List<UIEditorAttrPanelDataItem> basic, List<UIEditorAttrPanelDataItem> advance, OneSubModels dataModels)
    {
        basic.Clear();
        advance.Clear();
        foreach (var item in dataModels.parameters.Values)
        {
            if (item.instanceGroupTypeId != null)
            {
                // Group "0" or the offGround parameter goes to basic; this is checked first, so
                // offGround lands there whatever its group. Group "2" goes to advance unless
                // displayName is "材质". Anything else, or a null group, is left out.
                if (item.instanceGroupTypeId.Trim() == "0" || item.name == "offGround")
                {
                    basic.Add(item);
                }
                else if (item.instanceGroupTypeId.Trim() == "2"&& item.displayName!= "材质")
                {

                    advance.Add(item);
                }
            }
        }
    }
}
