/*
 * Draws an outline through StrokeMgr on every render pass, either around this object or around its
 * whole group in DataMgr.GroupGos; disabling it hides the stroke display.
 */
using UnityEngine;

public class OpenGLOutLine : MonoBehaviour {
	private StrokeMgr.GLType mGLType;
	public StrokeMgr.GLType MGLType{
		set{ mGLType = value;}
		get{ return mGLType;}
	}
	private StrokeMgr.CabinetType cabinetType;
	public StrokeMgr.CabinetType CabinetType{
		set{cabinetType = value;}
		get{return cabinetType;}
	}

	private StrokeMgr.DrawLineWay drwaLineWay;
	public StrokeMgr.DrawLineWay DrawLineWay{
		set{drwaLineWay = value;}
		get{return drwaLineWay;}
	}

	public bool m_type;
	public bool IsCommbinary;
	public string commbinaryguid = "";
	
	void OnEnable(){
	}

	void OnDisable(){
		StrokeMgr.Display(false);
	}

	void OnDestroy(){
		StrokeMgr.Destroy();
	}

	public void OnRenderObject () {

		// The group outline needs at least two members. Otherwise only this transform is stroked,
		// in black when m_type is set and in the stroke color when it is not.
		if (IsCommbinary && DataMgr.GroupGos.ContainsKey(commbinaryguid) && DataMgr.GroupGos[commbinaryguid].Count > 1) {
			StrokeMgr.MStrokeCommbinaryCube(DataMgr.GroupGos [commbinaryguid],drwaLineWay,ColorMgr.strokeColor,cabinetType,mGLType);
		}else {
			if(m_type)
				StrokeMgr.MStrokeCube(transform,mGLType,cabinetType,drwaLineWay,ColorMgr.blackColor);
			else
				StrokeMgr.MStrokeCube(transform,mGLType,cabinetType,drwaLineWay,ColorMgr.strokeColor);
		}
	}

	public void SetCommbinary(bool binary,string guid = "")
	{
		IsCommbinary = binary;
		commbinaryguid = guid;
	}
}
