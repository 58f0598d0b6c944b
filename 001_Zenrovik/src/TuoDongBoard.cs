/*
 * Lets a model be dragged along walls and the floor through this child, and gives it hover and
 * selection outlines. Dragging moves and turns the parent, not the child, and works only in Closet
 * select mode. Releasing the button selects the model and clears any multiple selection.
 * bFirstMouseDown, set by Selecte and cleared by UnSelecte, turns the hover outline off while the
 * model is selected.
 */
using UnityEngine;

public class TuoDongBoard:ModelSelect{
	public bool bFirstMouseDown=false;

	public void OnMouseEnter()
	{
		if (ShareFunction.CursorOnGUI)
			return ;
		// The hover outline appears only while the model is not selected and Shift is not held.
		if (!bFirstMouseDown && !IsShiftDown) {
			this.gameObject.GetComponent<OpenGLOutLine> ().MGLType = StrokeMgr.GLType.STROKE;
			this.gameObject.GetComponent<OpenGLOutLine> ().enabled = true;
		}
	}
	public void OnMouseExit()
	{
		if (ShareFunction.CursorOnGUI)
			return;
		if(!bFirstMouseDown && !IsShiftDown)
		{
			this.gameObject.GetComponent<OpenGLOutLine> ().enabled = false;
		}
	}


	public void OnMouseDrag()
	{
		if (Define.selectMode == Define.SelectStatus.Closet ) {
			Cam.freezeCam = true;
			// Size and position come from the parent's collider and transform, so this child only
			// catches the mouse.
			BoxCollider collder = this.transform.parent.gameObject.GetComponent<BoxCollider> ();
			Vector3 size = collder.size * 0.5f;
			Vector3 calcScaleDif = this.transform.parent.gameObject.transform.localScale;
			int layermask = (1 << LayerMask.NameToLayer ("WallLayer"));
			int layermaskfloor = (1 << LayerMask.NameToLayer ("FloorLayer"));

			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			//则射线能检测到碰撞器，获取射线碰撞信息
			if (Physics.Raycast (ray, out hit, Mathf.Infinity, layermask)) {
				//根据检测到的碰撞的面的法线向量和摄像机的前方向，计算出两个向量的夹角角度（摄像机坐标为正）
				//注意：碰撞面的法线的反方向才是碰撞面的“前方向”
				Vector3 modelNormal = -hit.normal;
				// A wall hit comes before the floor. The parent turns about the vertical by the
				// angle between its forward and the wall's inward normal, with the side given by
				// ShareFunction.AngleDir.
				Vector3 modelForward = this.transform.parent.forward;
				//利用法线的反方向和模型前方向计算出夹角角度
				//angle：为正值放反，则和摄像机角度同步转模型
				float angle = Vector3.Angle(modelNormal, modelForward);
				//通过碰撞墙面法线确定转换方向
				float direction = ShareFunction.AngleDir(modelNormal, modelForward, Camera.main.transform.up);
				//根据夹角角度和转换方向做差值，得到模型新方向
				this.transform.parent.rotation = Quaternion.Euler(this.transform.parent.rotation.x,this.transform.parent.eulerAngles.y 
					+ angle * direction,this.transform.parent.rotation.z);

				if (!Input.mousePosition.Equals (hit.point)) {
					Vector3 pareBPos = new Vector3 ();
					// With a negative z scale, the child a1 replaces a0 as the reference point.
					if (this.transform.parent.localScale.z >= 0) {
						pareBPos = this.transform.parent.Find ("a0").position;
					} else {
						pareBPos = this.transform.parent.Find ("a1").position;
					}

					// Shifts the parent horizontally by the gap between the reference point and
					// the wall hit, and sets its height to half the collider's y size, at least
					// 0.01.
					Vector3 offset = new Vector3 (this.transform.parent.position.x, collder.size.y / 2, this.transform.parent.position.z) + new Vector3 (hit.point.x, 0, hit.point.z) - new Vector3(pareBPos.x, 0, pareBPos.z);
					if (offset.y < 0.01f)
						offset.y = 0.01f;
					this.transform.parent.position = offset;
					TuoDongDIY.state = 1;
					// state is set to 1 before CornerAttach reads it as its last argument.
					TuoDongDIY.state = script.common.AttachMgr.CornerAttach(script.common.AttachMgr.LRBroderRecheck(this.transform.parent.gameObject, collder), this.transform.parent.gameObject,size,calcScaleDif,TuoDongDIY.state);
					Singleton<ModelAttachNew>.Instance.ModelAttachJiaju(this.transform.parent, 1<<LyMgr.L_Jiaju_floor,0.1f);
				}

				EnumList.model_M=EnumList.Model_m.YES;
			}else if (Physics.Raycast(ray, out hit, Mathf.Infinity, layermaskfloor)){
				// Without a wall hit, the parent centers on the floor point, raised by half its
				// collider height, and state goes to 0.
				this.transform.parent.position = hit.point + new Vector3(0f, collder.size.y / 2, 0f);
				Singleton<ModelAttachNew>.Instance.ModelAttachJiaju(this.transform.parent, 1<<LyMgr.L_Jiaju_floor,0.1f);
				TuoDongDIY.state = 0;
			}
		}
	}

	public override void Selecte ()
	{
		if (ShareFunction.CursorOnGUI)
			return;
		OverrideModelToolPlaneController.yigui = this.gameObject;
		SelecteUtil.UnSelecteAll ();
		base.Selecte();
		bFirstMouseDown = true;
		OpenUI ();
		this.gameObject.GetComponent<OpenGLOutLine> ().enabled = true;
		this.gameObject.GetComponent<OpenGLOutLine> ().MGLType = StrokeMgr.GLType.STROKE_RAY_INPUT;
	}

	public  override void UnSelecte ()
	{
		base.UnSelecte ();
		bFirstMouseDown = false;
		CloseUI ();
		this.gameObject.GetComponent<OpenGLOutLine> ().enabled = false;
	}

	private void OpenUI()
	{
		UIToolplaneNew (this.gameObject);
		PropertyUI (this.gameObject);
	}

	private void CloseUI()
	{
		UIToolplaneNew (null);
		CommInter.OnCloseWindow(EnumList.PanelName.UICommonAttribute, true);
	}

	private void OnMouseUp()
	{
		Cam.freezeCam = false;
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (EnumList.tihuan == EnumList.TiHuanMaterial.NO) {
			if (Physics.Raycast(ray,out hit,Mathf.Infinity)) {
				this.Selecte ();
			}
		}

		if (DataMgr.MultipleSelecteMgr.Count != 0) {
			for (int i = 0; i < DataMgr.MultipleSelecteMgr.Count; i++) {
				DataMgr.MultipleSelecteMgr [i].transform.GetComponent<OpenGLOutLine> ().enabled = false;
			}
		}
		// Outlines of the multiply selected objects are turned off before the list is emptied.
		DataMgr.MultipleSelecteMgr.Clear ();
		EnumList.model_M = EnumList.Model_m.NO;
	}
}
