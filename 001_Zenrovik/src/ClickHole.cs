/*
 * Opens the hole-attribute panel on click and applies the arc height the panel sends back. The
 * click passes width, height and arc height, each times 1000, and points the static reply action
 * at this hole.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ClickHole : MonoBehaviour
{
	public float width;//孔的宽
	public float hight;//孔的高
	public float arcHight;//圆弧高
	public DWinfo dWinfo;
	public static Action<MessageDef.OnHoleAttr> action;

	private void Start()
	{
	}

	private void OnDestroy()
	{
		// The action is static, so destroying any hole clears the handler for all of them.
		action = null;
	}

	void OnMouseDown()
	{
		var data = new UIHoleData(width * 1000, hight * 1000, arcHight * 1000, dWinfo);
		action = On_Mess;
		CommInter.OnOpenWindow(EnumList.PanelName.UIHoleAtt, data);
	}

	private void On_Mess(MessageDef.OnHoleAttr onHoleAttr)
	{
		dWinfo.arcHigh = onHoleAttr.arg_arc;
		dWinfo.InitialHole(null, 12, dWinfo.arcHigh);
		dWinfo.CalcHole(dWinfo.curAttach, dWinfo.curAttach);
		arcHight = onHoleAttr.arg_arc;
	}

}
