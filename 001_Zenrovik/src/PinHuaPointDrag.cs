/*
 * Handle that the user drags to reshape a part. Pressing it freezes the camera and highlights it,
 * and in JieGou mode records the selected part. Dragging forwards each move to MergeDrag.DragPoint
 * with the target chosen by MergeDrag.currClickType. Releasing records the result in JieGou mode
 * and restores the unselected material.
 */
using UnityEngine;

public class PinHuaPointDrag : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GetComponent<MeshRenderer>().material = MergeDrag.UnselctedMat;
    }
	public void OnMouseDown()
    {
        Cam.freezeCam = true;
        GetComponent<MeshRenderer>().material = MergeDrag.SelectedMat;
        // The press is recorded only when a structural part is currently selected.
        if (ModelAttribute_Struc.curObj != null)
        {

            var trans = ModelAttribute_Struc.curObj.transform;
            var jieGouInfo = ModelAttribute_Struc.curObj.GetComponent<JieGouInfo>();
            var guid = jieGouInfo.guid;
            // Snapshot of the selected part before the drag; OnMouseUp pushes the undo step.
            Singleton<DWJieGouShareFunc>.Instance.DownRecordJG(gameObject);


        }
    }

    public void OnMouseDrag()
    {
        // JieGou mode drags the part selected in ModelAttribute_Struc, while DiaoDing and
        // ShuiMoDao drag MergeDrag.targetObject; any other mode ignores the drag.
        switch (MergeDrag.currClickType)
        {
            case EnumList.ClickModeType.JieGou:
                {
                        MergeDrag.DragPoint(ModelAttribute_Struc.curObj, gameObject);

                    break;
                }
            case EnumList.ClickModeType.DiaoDing:
                {
                    MergeDrag.DragPoint(MergeDrag.targetObject, gameObject);
                    break;
                }
            case EnumList.ClickModeType.ShuiMoDao:
                {
                    MergeDrag.DragPoint(MergeDrag.targetObject, gameObject);
                    break;
                }
        }
    }

    public void OnMouseUp()
    {
        switch(MergeDrag.currClickType)
        {
            // Only JieGou mode records the finished drag, pairing with DownRecordJG on press.
            case EnumList.ClickModeType.JieGou:
                {

                    var trans = ModelAttribute_Struc.curObj.transform;
                    var jieGouInfo = ModelAttribute_Struc.curObj.GetComponent<JieGouInfo>();
                    var guid = jieGouInfo.guid;
                    Singleton<DWJieGouShareFunc>.Instance.UpRecordJG(gameObject);

                    break;
                }
        }
        GetComponent<MeshRenderer>().material = MergeDrag.UnselctedMat;
    }
}
