using UnityEngine;
using UnityEngine.EventSystems;

public class ObjectDrag : MonoBehaviour {
	private JieGouCommandData upCom;
	//拖动类目前有三个层
	int[] layers = new int[]{31,21,13};
	//拖动位置偏移量
	Vector3 offset = Vector3.zero;
	/// <summary>
	/// 点击后创建拖动点
	/// </summary>
	void OnMouseDown(){
		//射线检测到UI时或者处于墙体模式下，则返回
		if (ShareFunction.CursorOnGUI || (EnumList.viewMode != EnumList.ViewType.Top && 
			EnumList.viewMode != EnumList.ViewType.Tourists)) {
			return;
		}
		// Freezes the camera so the mouse drag moves the object instead of the view.
		Cam.freezeCam = true;
		//判断点击的限定层的哪个游戏物体
		for(int i=0;i<layers.Length;i++){
			if(this.gameObject.layer == layers[i]){
				//如果是范围层的拖动
				if(this.gameObject.layer == LyMgr.L_EditRegion){
					MergeDrag.targetObject = this.gameObject;
					MergeDrag.CreateParentTran(EnumList.ClickModeType.ShuiMoDao);
					//如果是绣花层的拖动
				}else if(this.gameObject.layer == LayerMask.NameToLayer("JieGou")){
					// A JieGou collider sits on a child, so its parent is the box that gets the
					// handles.
					MergeDrag.targetObject = transform.parent.gameObject;
					MergeDrag.CreateParentTran(EnumList.ClickModeType.JieGou);
				}
				RaycastHit hit;
				// The grab offset: from the floor point under the pointer to the object dragged.
				if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 1<<LayerMask.NameToLayer("FloorLayer")))
					offset = MergeDrag.targetObject.transform.position - hit.point;
			}
		}
	}
	//拖动，更新节点的位置，和往小节点拖动的改变大小
	void OnMouseDrag(){
		// Only the object chosen in OnMouseDown (a structure face's part) reacts to the drag.
		if (MergeDrag.targetObject == null || !transform.IsChildOf(MergeDrag.targetObject.transform))
			return;
		//射线检测到UI时或者处于墙体模式下，则返回
		if (EventSystem.current.IsPointerOverGameObject() || (EnumList.viewMode != EnumList.ViewType.Top && 
			EnumList.viewMode != EnumList.ViewType.Tourists)) {
			return;
		}
		//根据拖动的层的类型，进行范围或绣花层拖动方法的调用
		if(this.gameObject.layer != LyMgr.L_Jiaju_roof){
			if(this.gameObject.layer == LyMgr.L_EditRegion){
				MergeDrag.DragCubeObj(this.transform.gameObject);
			}else if(this.gameObject.layer == LyMgr.L_JieGou){
				// The part goes with the pointer on the floor, as while it is placed.
				JieGouMgr.SetPosition(this.transform.parent.gameObject, offset);
				MergeDrag.DragCubeObj(this.transform.parent.gameObject);
			}
		}
	}
	//拖动完成，节点隐藏
	void OnMouseUp(){
		//射线检测到UI时或者处于墙体模式下，则返回
		if (EventSystem.current.IsPointerOverGameObject() || (EnumList.viewMode != EnumList.ViewType.Top && 
			EnumList.viewMode != EnumList.ViewType.Tourists)) {
			return;
		}
		//根据拖动的层的类型，进行范围或绣花层拖动方法的调用
		if(this.gameObject.layer != LyMgr.L_Jiaju_roof){
			if(this.gameObject.layer == LyMgr.L_EditRegion){
				// The handles are shown again and moved to the box's final position.
				MergeDrag.HideShowPoints(true);
				MergeDrag.DragCubeObj(this.transform.gameObject);
			}else if(this.gameObject.layer == LyMgr.L_JieGou){
				MergeDrag.HideShowPoints(true);
				MergeDrag.DragCubeObj(this.transform.parent.gameObject);
			}
		}
	}

	void OnDestroy(){
	}
}
