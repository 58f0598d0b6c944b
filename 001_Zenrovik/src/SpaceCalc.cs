/*
 * Measures the free space around a point with rays and stretches a board to fill it. AxisCheck
 * casts four rays, GetSpace turns their end points into a size and a centre, and Resize scales an
 * object so that its BoxCollider spans that size on the axes a fit code picks. Each step takes the
 * previous step's result, so they run in that order.
 */
using UnityEngine;

public class SpaceCalc : Singleton<SpaceCalc>
{
	/// <summary>
	/// AxisCheck fills only the four side hits and rayPos.
	/// </summary>
	public class CheckData//每个轴向上射线返回的碰撞信息
	{
		public GameObject box;//碰撞盒
		public RaycastHit lHit;
		public RaycastHit rHit;
		public RaycastHit uHit;
		public RaycastHit dHit;
		public RaycastHit fHit;
		public RaycastHit bHit;
		public float minAxis;
		public Vector3 rayPos;
		public Collider bounds;// 获得碰撞体，方便拿取AABB包围盒
	}

	public struct SpaceAndSize
	{
		public Vector3 pos;
		public Vector3 space;
	}

	static SpaceAndSize _sas;
	//生成的方块用该属性拿数据
	public static SpaceAndSize SAS
	{
		get { return _sas; }
	}

	/// <summary>
	/// 射线检测
	/// </summary>
	/// <param name="fit"></param>
	/// <param name="position"></param>
	public void RayCheck(int fit, Vector3 position, GameObject checkObj)
	{
		int mask = 1 << LayerMask.NameToLayer("Jiaju_floor");
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

	}
	/// <summary>
	/// 轴向检测
	/// </summary>
	/// <param name="startPoint"></param>
	public CheckData AxisCheck(Vector3 startPoint, int mask, Vector3 size, Vector3 scale, Transform trans = null)
	{
		CheckData checkData = new CheckData();
		RaycastHit lHit, rHit, uHit, dHit;
		Ray lRay = new Ray(startPoint, -trans.right);
		Ray rRay = new Ray(startPoint, trans.right);
		Ray uRay = new Ray(startPoint, trans.up);
		Ray dRay = new Ray(startPoint, -trans.up);
		// A miss puts the point at the ray's full reach, so every end point is set: size.x 1 and
		// scale.x 0.5 give a point 0.5 from startPoint.
		if (!Physics.Raycast(lRay, out lHit, size.x * scale.x, mask)) lHit.point = lRay.GetPoint(size.x * scale.x);
		if (!Physics.Raycast(rRay, out rHit, size.x * scale.x, mask)) rHit.point = rRay.GetPoint(size.x * scale.x);
		if (!Physics.Raycast(uRay, out uHit, size.y * scale.y, mask)) uHit.point = uRay.GetPoint(size.y * scale.y);
		if (!Physics.Raycast(dRay, out dHit, size.y * scale.y, mask)) dHit.point = dRay.GetPoint(size.y * scale.y);
		Debug.DrawLine(startPoint, lHit.point);
		Debug.DrawLine(startPoint, rHit.point);
		Debug.DrawLine(startPoint, uHit.point);
		Debug.DrawLine(startPoint, dHit.point);
		checkData.lHit = lHit;
		checkData.rHit = rHit;
		checkData.uHit = uHit;
		checkData.dHit = dHit;
		checkData.rayPos = startPoint;
		return checkData;
	}





	/// <summary>
	/// Scale becomes space over collider size, so the scaled collider matches the space: space.x
	/// 0.9 over size.x 0.6 gives 1.5. Fit 53 sets the width, 55 the height, and 56 and 61 both; any
	/// other code changes nothing.
	/// </summary>
	public void Resize(int fit, CheckData cData, GameObject obj, BoxCollider dragbox, RaycastHit hit, SpaceAndSize ss)
	{
		Vector3 ls = obj.transform.localScale;
		//素材是板子
		switch (fit)
		{
			case 53:
				ls.x = ss.space.x / dragbox.size.x;
				obj.transform.localScale = ls;

				break;

			case 55:
				//拉长板子纵向长度
				ls.y = ss.space.y / dragbox.size.y;
				obj.transform.localScale = ls;

				break;
			case 56:
			case 61:
				//拉长板子横向宽度
				ls.x = ss.space.x / dragbox.size.x;
				//拉长板子纵向长度
				ls.y = ss.space.y / dragbox.size.y;
				obj.transform.localScale = ls;

				break;
		}

	}


	public SpaceAndSize GetSpace(CheckData cData)
	{
		SpaceAndSize sas = new SpaceAndSize();
		float spaceX = Vector3.Distance(cData.lHit.point, cData.rHit.point);
		// The centre is the left point's x plus half the gap: left at x -0.4 and right at 0.6 give
		// a space of 1.0 and a centre of 0.1.
		float spacePosX = cData.lHit.point.x + spaceX / 2;

		float spaceY = Vector3.Distance(cData.uHit.point, cData.dHit.point);
		float spacePosY = cData.dHit.point.y + spaceY / 2;
		sas.space = new Vector3(spaceX, spaceY, 0f);
		sas.pos = new Vector3(spacePosX, spacePosY, 0f);
		return sas;
	}
}
