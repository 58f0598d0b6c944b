using UnityEngine;

/// <summary>
/// Caches a surface's tile settings before an edit so a command can restore them.
/// </summary>
public class URMatRecord : MonoBehaviour
{
    bool isLine;

    private MatInfoEx info;
    /// <summary>
    /// 修改之前的参数
    /// </summary>
    public float linewidth;
    public float x_move;
    public float y_move;
    public float angle_move;
    public EnumList.AlignmentType _alitype;
    // Start is called before the first frame update
    public void Start()
    {
        // The registry is looked up by object name once; the SetOrigin methods throw if it had no
        // entry at Start.
        info = Singleton<MatsUtil>.Instance.Get(gameObject.name);
    }

    /// <summary>
    /// 保存修改之前的参数
    /// </summary>
    public void SetPreInfo()
    {
        SetOriginX();
        SetOriginY();
        SetOriginAngle();
        SetOriginAliType();
        SetOriginLineWidth();
    }

    /// <summary>
    /// 缓存X坐标
    /// </summary>
    public void SetOriginX()
    {
        x_move = info.matUVInfo.ofstX;
    }

    /// <summary>
    /// 缓存y方向的信息
    /// </summary>
    public void SetOriginY()
    {
        y_move = info.matUVInfo.ofstY;
    }

    /// <summary>
    /// //缓存倾斜角度
    /// </summary>
    public void SetOriginAngle()
    {
        angle_move = info.matUVInfo.angle;
    }

    /// <summary>
    /// //缓存调整方式
    /// </summary>
    public void SetOriginAliType()
    {
        _alitype = info.matUVInfo.aliType;
    }

    /// <summary>
    /// 缓存线框宽度
    /// </summary>
    public void SetOriginLineWidth()
    {
        linewidth = info.matUVInfo.lineWidth;
    }

    /// <summary>
    /// 撤销与恢复组件
    /// </summary>
    /// <returns></returns>
    public MaterialInfo MatsUndoComm()
    {
        // MaterialInfo is a MonoBehaviour, and Unity does not support creating it with new; it
        // expects AddComponent.
        MaterialInfo undomat = gameObject.AddComponent<MaterialInfo>();
        return undomat;
    }

    /// <summary>
    /// 能否更改材质的属性
    /// </summary>
    /// <returns></returns>
    public bool CanAttriChangeComm()
    {
        return true;
    }
    public bool CanWidthChangeComm()
    {
        return true;
    }

}
