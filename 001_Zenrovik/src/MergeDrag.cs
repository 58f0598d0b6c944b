/*
 * Places eight drag handles on the top face of a box-collider object and turns handle drags into
 * resizing and moving that object. CreateEightPoints sets the parent for the mode, builds or
 * reuses the handle set and places it with SetPointPosition. DragPoint then runs OnDragPoint,
 * which reduces the pointer's floor hit to the dragged handle's allowed direction and passes it to
 * SetScale before the handles are placed again. All state is static and shared: one handle set,
 * one parent, one current mode, and the tag and layer names that SetLayer chooses. Handles are
 * named "0" to "7" in list order, and OnDragPoint finds each handle's role and its opposite (index
 * plus 4, modulo 8) by that name.
 */
using UnityEngine;
using System.Collections.Generic;

public class MergeDrag {
	//选中和未选中的材质
	public static Material SelectedMat, UnselctedMat;
	//包含全部8个小立方体的空物体
	public static GameObject pointsParent;
	//范围层的所有父级物体
	public static GameObject allParent;
	//范围层需要拖动的物体
	public static GameObject targetObject;
	//八个节点集合
	public static List<GameObject> dragPoints = new List<GameObject>();
	//当前节点所属的点击按钮类型
	public static EnumList.ClickModeType currClickType = EnumList.ClickModeType.None;
	/// <summary>
	/// Tag and layer names that SetLayer writes through SetLayerStr and that are then copied onto
	/// the handle parent and every handle; m_trans is scratch for the child loop in
	/// CreateEightPoints.
	/// </summary>
	private static string m_tag,m_layer;
	private static Transform m_trans;

	//范围控制物体拖动拉伸更新
	public static void MergeDragUpdate(){
		// A left click that hits any collider not tagged JieGou or Jiaju_roof, while the handles
		// are visible in the Tourists or Top view, hides the handles; a click on those tags or on
		// empty space leaves them as they are.
		if(Input.GetMouseButtonDown(0) && pointsParent !=null && pointsParent.activeSelf){
			if(EnumList.viewMode == EnumList.ViewType.Tourists || EnumList.viewMode == EnumList.ViewType.Top){
				RaycastHit hit;
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				if(Physics.Raycast(ray,out hit,Mathf.Infinity)){
					if(hit.collider.gameObject.CompareTag("JieGou") || hit.collider.gameObject.CompareTag("Jiaju_roof")){
					}else{
						HideShowPoints(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// 创建范围控制范围的空物体
	/// </summary>
	/// <param name="clickMode">Click mode.</param>
	public static void CreateParentTran(EnumList.ClickModeType clickMode){
		// The mode is recorded even when the switch leaves allParent unchanged, which happens for
		// any mode other than the three listed.
		currClickType = clickMode;
		switch(clickMode){
		case EnumList.ClickModeType.JieGou:
			allParent = JieGouMgr.JieGouParent;
			break;
		case EnumList.ClickModeType.DiaoDing:
		case EnumList.ClickModeType.ShuiMoDao:
			allParent = DownAssetController.Model;
			break;
		}
	}

	/// <summary>
	/// 显示操作节点（创建和销毁）
	/// </summary>
	/// <param name="clickMode">Click mode.</param>
	/// <param name="cubeObj">Cube object.</param>
	public static void CreateEightPoints(EnumList.ClickModeType clickMode, GameObject cubeObj){
		// CreateParentTran also sets currClickType to clickMode, so the mode-change check below
		// does not fire on this call.
		if(allParent == null)
			CreateParentTran(clickMode);
		//如果已经创建了节点
		if(pointsParent != null){
			// Reused handles are moved under the current parent and retagged, after SetLayer
			// refreshes m_tag and m_layer for this mode.
			SetLayer(clickMode);
			pointsParent.transform.SetParent(allParent.transform);
			pointsParent.tag = m_tag;
			pointsParent.layer = LayerMask.NameToLayer(m_layer);
			for(int i=0;i<pointsParent.transform.childCount;i++){
				m_trans = pointsParent.transform.GetChild(i);
				m_trans.gameObject.layer = LayerMask.NameToLayer(m_layer);
				m_trans.gameObject.tag = m_tag;
			}
		}
		//拖动节点的点击按钮不是当前按钮时，先销毁以前的节点
		if(currClickType != clickMode){
			// A mode switch throws the whole set away; clearing the list is what makes the Count
			// == 0 branch rebuild it with the components for the new mode.
			currClickType = clickMode;
			dragPoints.Clear();
			Object.Destroy(pointsParent);
			pointsParent = null;
		}

		//如果没有选中和未选中的材质球则进行加载
		if(SelectedMat == null || UnselctedMat == null){
			SelectedMat = Resources.Load("Materials/selectedMat") as Material;
			UnselctedMat = Resources.Load("Materials/UnselectMat") as Material;
			//UnLoad
			Resources.UnloadUnusedAssets();
		}
		//如果节点的集合列表中没有数据，则生成节点
		if(dragPoints.Count == 0){
			// SetLayer has to run before the parent and handles are created, because they take
			// m_tag and m_layer.
			SetLayer(clickMode);
			GameObject prefab = Resources.Load<GameObject>("Prefabs/Model/Anchor");
			//UnLoad
			Resources.UnloadUnusedAssets();
			//实例化所有节点的父物体
			if (pointsParent == null){
				pointsParent = new GameObject("PointsParent");
				pointsParent.transform.localPosition = Vector3.zero;
				pointsParent.transform.localScale = Vector3.one;
				pointsParent.transform.SetParent(allParent.transform);
				pointsParent.tag = m_tag;
				pointsParent.layer = LayerMask.NameToLayer(m_layer);
			}
			//实例化方格节点添加到List中，设置点击按钮
			for(int j = 0; j < 8; j++){
				// Exactly eight Anchor instances are made. Each gets PinHuaPointDrag, JieGou
				// handles also get JieGouDragPointMgr, and other modes get no drag component.
				GameObject instance = GameObject.Instantiate(prefab) as GameObject;
				instance.transform.localPosition = Vector3.zero;
				instance.transform.SetParent(pointsParent.transform);
				switch(clickMode){
				case EnumList.ClickModeType.JieGou:
					instance.AddComponent(typeof(JieGouDragPointMgr));
					instance.AddComponent(typeof(PinHuaPointDrag));
					break;
				case EnumList.ClickModeType.DiaoDing:
					instance.AddComponent(typeof(PinHuaPointDrag));
					break;
				case EnumList.ClickModeType.ShuiMoDao:
					instance.AddComponent(typeof(PinHuaPointDrag));
					break;
				}
				dragPoints.Add(instance);
				// The name is the handle's index in dragPoints and in SetPointPosition's layout,
				// and OnDragPoint reads it.
				instance.name = j.ToString();
				instance.tag = m_tag;
				instance.layer = LayerMask.NameToLayer(m_layer);
			}
		}
		//设置节点的位置
		SetPointPosition(cubeObj, dragPoints);
	}

	//设置物体显示在哪一层
	private static string SetLayerStr(string tag,string layer){
		m_tag = tag;
		m_layer = layer;
		return "";
	}

	private static string SetLayer(EnumList.ClickModeType clickMode){
		string tag = "Default";
		string layer = "";
		switch(clickMode){
		case EnumList.ClickModeType.JieGou:
			tag = "JieGou";
			layer = "JieGou";
			break;
		case EnumList.ClickModeType.DiaoDing:
			tag = "Jiaju_roof";
			layer = "Jiaju_roof";
			break;
		case EnumList.ClickModeType.ShuiMoDao:
			tag = "EditRegion";
			layer = "PinHua";
			break;
		}
		return SetLayerStr(layer,tag);
	}

	/// <summary>
	/// 拖动节点时，设置节点的拖动
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="targetPoint">Target point.</param>
	public static void DragPoint(GameObject target, GameObject targetPoint){
		//拖动节点的方法
		OnDragPoint(target, targetPoint);
		//设置节点的位置
		SetPointPosition(target, dragPoints);
	}

	/// <summary>
	/// 立方体方法物体拖动后节点跟随拖动
	/// </summary>
	/// <param name="cubeObj">Cube object.</param>
	public static void DragCubeObj(GameObject cubeObj){
		if(dragPoints.Count > 0 && cubeObj != null)
			SetPointPosition(cubeObj, dragPoints);
	}

	/// <summary>
	/// 设置节点的位置
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="points">Points.</param>
	private static void SetPointPosition(GameObject target, List<GameObject> points){
		if (target == null) {
			return;
		}
		//物体的中心点
		Vector3 centerPos = target.transform.GetComponent<BoxCollider>().center;
		//物体大小的一般
		Vector3 size = target.transform.GetComponent<BoxCollider>().size/2;
		// Handle slots in the target's local space sit on the collider's top face, lifted 0.001.
		// Even indices are corners and odd indices are edge midpoints, going round from the -x,+z
		// corner. Example: center (0,0,0) and size (2,1,4) give half size (1,0.5,2), so slot 0 is
		// (-1,0.501,2), slot 3 is (1,0.501,0) and slot 6 is (-1,0.501,-2).
		float offsetY = 0.001f;
		//编排层立方体规定方位
		List<Vector3> lp = new List<Vector3>{
			new Vector3(centerPos.x-size.x,centerPos.y+size.y+offsetY,centerPos.z+size.z),
			centerPos+new Vector3(0,size.y+offsetY,size.z),
			centerPos+new Vector3(size.x,size.y+offsetY,size.z),
			centerPos+new Vector3(size.x,size.y+offsetY,0),
			centerPos+new Vector3(size.x,size.y+offsetY,size.z*-1),
			centerPos+new Vector3(0,size.y+offsetY,size.z*-1),
			centerPos+new Vector3(size.x*-1,size.y+offsetY,size.z*-1),
			centerPos+new Vector3(size.x*-1,size.y+offsetY,0)
		};
		//相对方块位置变化
		for(int i = 0; i < lp.Count; i++){
			//设置节点坐标
			if(points.Count<=0)
				return;
			// Handles are matched to slots by list index, so dragPoints must hold them in creation
			// order.
			GameObject t = points[i];
			//相对坐标转换为世界坐标
			Vector3 wp = target.transform.TransformPoint(lp[i]);
			if(t != null){
				//设置节点的世界坐标
				t.transform.localPosition = wp;
				t.transform.eulerAngles = target.transform.eulerAngles;
				t.SetActive(true);
			}
		}
	}

	/// <summary>
	/// 拖动节点的方法
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="targetPoint">Target point.</param>
	private static void OnDragPoint(GameObject target, GameObject targetPoint){
		if (target == null || targetPoint == null)
			return;
		//定义目标的右点
		Vector3 rayPos = Vector3.zero;
		//首先做一道射线检测，获取点击的位置
		if(Input.GetMouseButton(0)){
			// rayPos stays at the world origin unless the button is held and the ray hits
			// FloorLayer. A hit is moved to the target's height, so the drag stays in the target's
			// horizontal plane.
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast(ray,out hit,Mathf.Infinity, 1<<LayerMask.NameToLayer("FloorLayer"))){
				rayPos = hit.point;
				rayPos.y = target.transform.position.y;

			}
		}
		//根据全局坐标，反求局部坐标
		if(target.transform.GetComponent<BoxCollider>() == null)
			return;
		Vector3 localClick = target.transform.InverseTransformPoint(rayPos);
		//变化差值，用于等比例拖动
		float deltaX0 = 0, deltaX1 = 0;
		//保证非对角线节点
		if(targetPoint.name == "1" || targetPoint.name == "3" || targetPoint.name == "5" 
			|| targetPoint.name == "7"){
			// Edge handles keep only the local axis that crosses their edge: 1 and 5 follow z, 3
			// and 7 follow x. The edge then moves straight out without sliding sideways.
			switch(targetPoint.name){
			case "1":
				localClick = new Vector3(0,0,localClick.z);
				break;
			case "3":
				localClick = new Vector3(localClick.x,0,0);
				break;
			case "5":
				localClick = new Vector3(0,0,localClick.z);
				break;
			case "7":
				localClick = new Vector3(localClick.x,0,0);
				break;
			}
			rayPos = target.transform.TransformPoint(localClick);
			//保证对角线节点
		}else if(targetPoint.name == "0" || targetPoint.name == "2" || targetPoint.name == "4" 
			|| targetPoint.name == "6"){
			//求出四个对角线的位置
			Vector3 pt0 = mGetWorldPos(target,0);
			// Corner drags use the diagonal through the dragged corner (0-4 or 2-6) and give width
			// and depth as fractions of it. For a box 3 wide and 4 deep the diagonal is 5, so
			// deltaX0 is 0.6 and deltaX1 is 0.8, and SetScale keeps that aspect.
			Vector3 pt4 = mGetWorldPos(target,4);
			Vector3 pt2 = mGetWorldPos(target,2);
			Vector3 pt6 = mGetWorldPos(target,6);
			//对角线长度
			float xLenth = Vector3.Distance(pt0,pt2);
			float zLenth = Vector3.Distance(pt0,pt6);
			float lenth = Vector3.Distance(pt0,pt4);
			//求出x轴，z轴的变化比
			deltaX0 = xLenth / lenth;
			deltaX1 = zLenth / lenth;
			//判断点击的是哪个
			if(targetPoint.name == "0" || targetPoint.name == "4"){
				//中垂线斜率
				float k0 = (pt0.z-pt4.z)/(pt0.x-pt4.x);
				//射线检测的垂线，点击点的坐标知道，则垂线的x，z坐标，和斜率可知，
				//求出垂线与对角线交点的
				float x1 =  (k0*k0*pt4.x + k0 * (rayPos.z-pt4.z) + rayPos.x)/(k0*k0 + 1);
				//求出垂点z的值
				float z1 = k0 * (x1 - pt4.x) + pt4.z;
				// The pointer is replaced by the foot of its perpendicular on the diagonal in the
				// x-z plane, where k0 is the diagonal's slope. Example: pt4 (0,0), k0 1 and
				// pointer (2,0) give x1 = 2/2 = 1 and z1 = 1.
				rayPos = new Vector3(x1, rayPos.y, z1);

			}else if(targetPoint.name == "2" || targetPoint.name == "6"){
				// This is the same projection onto the 2-6 diagonal, anchored at pt6.
				float k0 = (pt2.z-pt6.z)/(pt2.x-pt6.x);
				float x1 =  (k0*k0*pt6.x + k0 * (rayPos.z-pt6.z) + rayPos.x)/(k0*k0 + 1);
				float z1 = k0 * (x1 - pt6.x) + pt6.z;
				rayPos = new Vector3(x1, rayPos.y, z1);
			}
		}
		//往哪个方向拉伸拉伸
		switch(targetPoint.name){
		// Each handle is paired with the opposite one, which stays fixed. Edge handles change one
		// axis, and corner handles change both in proportion.
		case "1":
			SetScale(target, "5", rayPos, "forward", deltaX0, deltaX1);
			break;
		case "3":
			SetScale(target, "7", rayPos, "right", deltaX0, deltaX1);
			break;
		case "5":
			SetScale(target, "1", rayPos, "forward", deltaX0, deltaX1);
			break;
		case "7":
			SetScale(target, "3", rayPos, "right", deltaX0, deltaX1);
			break;
		case "0":
			SetScale(target, "4", rayPos, "dengbi", deltaX0, deltaX1);
			break;
		case "2":
			SetScale(target, "6", rayPos, "dengbi", deltaX0, deltaX1);
			break;
		case "4":
			SetScale(target, "0", rayPos, "dengbi", deltaX0, deltaX1);
			break;
		case "6":
			SetScale(target, "2", rayPos, "dengbi", deltaX0, deltaX1);
			break;
		}
	}

	/// <summary>
	/// 仅用于OnDragPont()方法，获取坐标点的世界坐标
	/// </summary>
	/// <returns>The world position.</returns>
	/// <param name="i">The index.</param>
	private static Vector3 mGetWorldPos(GameObject target, int i){
		// Computes a slot's world position straight from the collider, with the same layout as
		// SetPointPosition but without the 0.001 lift. Any other index returns the world origin.
		Vector3 wPos = Vector3.zero;
		Vector3 tempCenter = target.GetComponent<BoxCollider>().center;
		Vector3 tempSize = target.GetComponent<BoxCollider>().size / 2f;

		//根据索引提供立方体坐标
		switch (i) {
		case 0:
			wPos = target.transform.TransformPoint(new Vector3(tempCenter.x - tempSize.x, tempCenter.y + tempSize.y,
				tempCenter.z + tempSize.z));
			break;
		case 4:
			wPos = target.transform.TransformPoint(new Vector3(tempCenter.x + tempSize.x, tempCenter.y + tempSize.y,
				tempCenter.z - tempSize.z));
			break;
		case 2:
			wPos = target.transform.TransformPoint(new Vector3(tempCenter.x + tempSize.x, tempCenter.y + tempSize.y,
				tempCenter.z + tempSize.z));
			break;
		case 6:
			wPos = target.transform.TransformPoint(new Vector3(tempCenter.x - tempSize.x, tempCenter.y + tempSize.y,
				tempCenter.z - tempSize.z));
			break;
		case 1:
			wPos = target.transform.TransformPoint(new Vector3(tempCenter.x, tempCenter.y + tempSize.y,
				tempCenter.z + tempSize.z));
			break;
		case 3:
			wPos = target.transform.TransformPoint(new Vector3(tempCenter.x + tempSize.x, tempCenter.y + tempSize.y,
				tempCenter.z));
			break;
		case 5:
			wPos = target.transform.TransformPoint(new Vector3(tempCenter.x, tempCenter.y + tempSize.y,
				tempCenter.z - tempSize.z));
			break;
		case 7:
			wPos = target.transform.TransformPoint(new Vector3(tempCenter.x - tempSize.x, tempCenter.y + tempSize.y,
				tempCenter.z));
			break;
		}
		return wPos;
	}

	/// <summary>
	/// 设置缩放
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="name">Name.</param>
	/// <param name="pos">Position.</param>
	/// <param name="driction">Driction.</param>
	private static void SetScale(GameObject target, string name, Vector3 pos, 
		string driction, float db0, float db1){
		// The far side tp stays put. The new extent is the distance from the dragged point to tp,
		// and the object is recentred on their midpoint.
		Vector3 scale = target.transform.localScale;
		//目标的另一端
		Vector3 tp = mGetWorldPos(target, System.Int32.Parse(name));
		//对齐另一端Y轴
		tp.y = pos.y;
		//求出差值
		float dis = Vector3.Distance(pos, tp);
		//求出得到的中点
		Vector3 mid = (pos + tp) / 2f;

		// Collider size is in local units, so dividing the wanted extent by it gives the scale.
		// Example: size.z 2 and a dragged point 6 units from the opposite handle give scale.z 3.
		Vector3 tempSize =  target.GetComponent<BoxCollider>().size;
		//根据拖动点的方向，修改另一方向的缩放值
		switch(driction){
		case "forward":
			scale = new Vector3(scale.x, scale.y, dis / tempSize.z);
			break;
		case "right":
			scale = new Vector3(dis / tempSize.x, scale.y, scale.z);
			break;
		// A diagonal of 10 with ratios 0.6 and 0.8 on a unit-size collider gives scale x 6 and
		// scale z 8.
		case "dengbi":
			float real_d = Vector3.Distance(pos,tp);
			scale = new Vector3(db0 * real_d / tempSize.x, scale.y, db1 * real_d / tempSize.z);
			break;
		}

		// x and z never go below 0.1, and y is left unchanged.
		float minScale = 0.1f;
		if(scale.x <= minScale)
			scale.x = minScale;
		if(scale.z <=minScale)
			scale.z = minScale;
		//设置比例和位置
		target.transform.localScale = scale;
		target.transform.position = mid;
	}

	//隐藏显示八个节点隐藏显示
	public static void HideShowPoints(bool bl){
		// Shows or hides all handles at once through their common parent; it does nothing before
		// the handles exist.
		if(pointsParent != null)
			pointsParent.SetActive(bl);
	}

	/// <summary>
	/// Puts obj at the floor hit plus offset, with its center at half its bounds height times 1.1,
	/// so its base is 5% of its height above the floor. It then passes obj to AttachMgr.AttachCtr
	/// with the wall layer. Without a floor hit nothing changes.
	/// </summary>
	public static void SetPosition(GameObject obj, Vector3 offset){
		RaycastHit hit;
		if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),out hit,float.PositiveInfinity, 1<<LayerMask.NameToLayer("FloorLayer"))) {
			Vector3 tempSize = obj.GetComponent<BoxCollider>().bounds.size;
			Vector3 target = hit.point + offset;
			//主要是让桌子放在地上，0.01(桌子如果关联了移动轴，显示模式也是平面，只能调用垂直于xz的轴,就让桌子悬浮起来，方便选中桌子和点击
			target.y = hit.point.y + tempSize.y / 2.0f * 1.1f;
			obj.transform.position = target;
			script.common.AttachMgr.AttachCtr (obj, 1 << LayerMask.NameToLayer ("WallLayer"), obj.transform.forward, true, 0.3f);
		}
	}
}
