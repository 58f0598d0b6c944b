/// <summary>
/// UI基础脚本
/// </summary>
public class UIData
{
    /// <summary>
    /// 获取数据
    /// </summary>
    /// <param name="data"></param>
    public virtual void OnGetServerData(byte[] data)
    { }
}
