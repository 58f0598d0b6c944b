/*
 * Carries a product's id, name, seller id and image into UIProperty.Init.
 */
using UnityEngine;

public class UIPropertyData : UIData
{
    public string m_id;
    public Texture m_texture;
    public string m_name;
    public string m_seller_id;
    public UIPropertyData(string _id, string _name, string _seller_id, Texture _texture)
    {
        m_id = _id;
        m_name = _name;
        m_texture = _texture;
        m_seller_id = _seller_id;
    }
}
