using LitJson;
using UnityEngine;

/// <summary>
/// Data of the tool panel's extra functions: a JSON list kept in Resources at JsonData/Extrafunctions,
/// read once when the tool panel starts.
/// </summary>
public class Extrafunctions
{
    public static Extrafunctions instance = new Extrafunctions();

    /// <summary>
    /// The parsed list; null until read, and when the resource is missing.
    /// </summary>
    public JsonData jsonData;

    public JsonData GetJosnData()
    {
        if (jsonData == null)
        {
            TextAsset text = Resources.Load<TextAsset>("JsonData/Extrafunctions");
            if (text != null)
            {
                jsonData = JsonMapper.ToObject(text.text);
            }
        }
        return jsonData;
    }
}
