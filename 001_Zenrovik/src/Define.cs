/*
 * Static editor state: the current goods category, the selection mode, the selected object and the
 * tag type, with their enums.
 */
using UnityEngine;

public class Define
{
	public static DefaultType defType;
	public static SelectStatus selectMode;
	public static GameObject selectedObj;
	public static TagType selectType;

	public enum DefaultType
	{
		none,
		YiGui,
		XiTong,
		Floor,
		Wall,
		ChuGui,
		MVR,
		YiGuiBanJian,
		ZuHe,
		ChuGuiZuHe,
		ChuGuiBanJian,
		YinZhuang,
		YinZhuangFangAn,
		YinZhuangSuCai,
	}

	public enum SelectStatus
	{
		Closet,
		Board,
	}

	public enum TagType
	{
		ChanPin,
	}
}
