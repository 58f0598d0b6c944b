/*
 * Holds a surface's tile settings before and after an edit: UV records, X and Y offsets, angles
 * and alignments in pre and new pairs.
 */
using UnityEngine;
public class MaterialInfo :MonoBehaviour
{
    /// <summary>
    /// 修改之前的参数
    /// </summary>
    public MatUVInfo PreInfo;
    public MatUVInfo NewInfo;
    public float preX;
    public float preY;
    public float preAngle;

    /// <summary>
    /// /修改之后的参数
    /// </summary>
    public float newX;
    public float newY;
    public float newAngle;

    public EnumList.AlignmentType preAlitype;
    public EnumList.AlignmentType newAliType;

}
