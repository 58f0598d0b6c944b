/*
 * Places a newly built closet in the scene. InitCreateSuccess creates a DowningMoveCtr helper that
 * shares a HitInfo with the model. It sizes a BoxCollider from the closet's recorded box size,
 * lifts the model so its base sits offGround above zero, and moves it to the hit point when one is
 * set. It then loads a preview image and registers components using the item's fitrule.
 * RestoreModel does no placement.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Alchemy;
public class InitDiyModel : BaseInitGood
{

    public override IEnumerator InitCreateSuccess(object _obj, JsonData json)
    {
        GameObject obj = _obj as GameObject;
        HitInfo hitinfo = new HitInfo();
        downingMoveCtrObj = new GameObject("DowningMoveCtr");
        downingMoveCtrObj.AddComponent<DowningMoveCtr>().hitInfo = hitinfo;
        downingMoveCtrObj.GetComponent<DowningMoveCtr>().layer = this.layerType;
        obj.tag = "ClosetFloor"; //衣柜的tag
        // The recorded size is divided by 1000, and its Z becomes the collider height. Example:
        // boxSize (800, 600, 2000) gives a collider of (0.8, 2, 0.6) and a Y position of 1 +
        // offGround.
        Vector3 offsetSize = ClosetTools.ClosetDic[obj].boxSize / 1000;
        var boxCollider = obj.AddComponent<BoxCollider>();
        boxCollider.size = new Vector3(offsetSize.x, offsetSize.z, offsetSize.y);
        obj.transform.position = new Vector3(boxCollider.center.x, offsetSize.z / 2 + RegainModel.offGround, boxCollider.center.z);
        DowningMoveCtr.obj = hitinfo.model = obj;

        // A hit position of Vector3.zero counts as "no drop point", so the model keeps its
        // computed position.
        if (hitinfo.hitPosition != Vector3.zero)  //放下物品时位置信息
        {
            obj.transform.position = new Vector3(hitinfo.hitPosition.x, DowningMoveCtr.obj.transform.position.y, hitinfo.hitPosition.z);
        }


        script.common.CurrentGoodInfo currentInfo = new script.common.CurrentGoodInfo();
        currentInfo.size = obj.GetComponent<BoxCollider>().size;
        currentInfo.json = json["data"];
        currentInfo.type = this.layerType;

        yield return LoadProfileImage(json["data"]["img"].ToString(), currentInfo, obj);

        ModelUndoRedo MUR = new ModelUndoRedo();
        MUR.info = currentInfo;
        // fitrule goes through int.Parse, so a non-integer value throws here, after the image has
        // loaded.
        ReceiveMessage.SetCompont(obj, this.layerType,int.Parse(json["data"]["fitrule"].ToString()));
        yield return null;
    }
    public override IEnumerator RestoreModel(object _obj, JsonData json, BaseStorageGood storageModelData)
    {
        // Returns at once whether or not a record is given; no model state is restored.
        if (storageModelData == null) yield break;
    }

}
