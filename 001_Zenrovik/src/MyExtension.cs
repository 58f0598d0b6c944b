using System.Collections.Generic;
using UnityEngine;

public static class MyExtension
{
	/// <summary>
	/// Drops the first result if it is go's own component; fails on an empty result.
	/// </summary>
	public static T[] GetComponentsInRealChildren<T>(this GameObject go)// Unity在 GameObject.GetComponentsInChildren(); 中加入了本身对象
	{
		var outList = new List<T>();
		var list = go.GetComponentsInChildren<T>();
		outList.AddRange(list);
		var first = list[0] as Component;
		if (first == null || first.gameObject == go)
			outList.RemoveAt(0);
		return outList.ToArray();
	}



	/// <summary>
	/// 禁用双击事件
	/// </summary>
	public static bool DoubleClick(Transform trans)
	{


		return false;

	}

	/// <summary>
	/// 按钮文字加颜色标签：高亮的按钮（mFlag 为 true）白字，其余深色字
	/// </summary>
	public static string GetString(this string _strname, bool mFlag = false)
	{
		return CommonUtils.GetString(_strname, mFlag);
	}
}
