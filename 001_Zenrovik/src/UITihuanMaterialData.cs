using UnityEngine;

/// <summary>
/// Carries the model whose materials are replaced into UITihuanMaterial.Init.
/// </summary>
public class UITihuanMaterialData : UIData
{
    public GameObject m_model;
    public UITihuanMaterialData(GameObject model)
    {
        m_model = model;
    }
}
