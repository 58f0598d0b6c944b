using System.Reflection;
using LitJson;
using UnityEngine;

/// <summary>
/// Server addresses. Awake reads the TextAsset "Settings/IUrl": "base" is the server root,
/// "appKey" and "appSecret" are plain values, and every other key names a field below and holds
/// its path from the root, starting with "/". Prefix fields end where the caller appends a value.
/// </summary>
public class IUrl : MonoBehaviour
{
    public static IUrl _instance;

    public string appKey;
    public string appSecret;

    public string url;
    public string NewPCUrl;
    public string advertisingSpace;
    public string login;
    public string regin;
    public string logout;
    public string tokenExam;
    public string shangPinFenLei;
    public string brandType;
    public string roomType;
    public string roomStyle;
    public string templetHouse;
    public string search_TempletHouse;
    public string goods_by_cate;
    public string goods_info;
    public string getguid;
    public string brandGoods;
    public string pingpaiguan;
    public string modelPackageList;
    public string myCollection;
    public string shiyongjilu;
    public string userModel;
    public string saveHuxingJson;
    public string addMyCollection;
    public string material_Type;
    public string material_Class;
    public string yigui_material;
    public string service;
    public string editService;
    public string backHuxingOrderDeatail;
    public string renderImage;
    public string orderImageList;
    public string delImage;
    public string panoramaImg;
    public string commodityDetails;
    public string makeComplaints;

    private void Awake()
    {
        _instance = this;
        TextAsset settings = Resources.Load<TextAsset>("Settings/IUrl");
        if (settings == null)
        {
            Debug.LogError("Don't have Settings/IUrl!");
            return;
        }
        Fill(settings.text);
    }

    /// <summary>
    /// Sets the fields from a settings JSON as described above; the root is joined here only.
    /// </summary>
    public void Fill(string json)
    {
        JsonData data = JsonMapper.ToObject(json);
        string root = data["base"].ToString();
        foreach (string key in data.Keys)
        {
            FieldInfo field = typeof(IUrl).GetField(key, BindingFlags.Public | BindingFlags.Instance);
            if (field == null || field.FieldType != typeof(string))
            {
                continue;
            }
            string value = data[key].ToString();
            field.SetValue(this, key == "appKey" || key == "appSecret" ? value : root + value);
        }
    }
}
