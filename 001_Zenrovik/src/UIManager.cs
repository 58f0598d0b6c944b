/*
 * Singleton that loads UI prefabs from Resources, instantiates them, and keeps one UIDetail per
 * panel name. Init must run first, because it finds the Canvas, UI Camera and TopCanvas objects by
 * name and the other methods read the fields it sets. OpenWindow reuses a registered panel or
 * loads Prefabs/UI/{name}, and registers it only if UIBase.Init returns true. CloseWindow either
 * destroys and unregisters a panel or just hides it, and every tenth destroying close triggers
 * Resources.UnloadUnusedAssets.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;

public class UIManager : Singleton<UIManager>
{
    public enum UITrasType
    {
        None,
        UI,
        DefUI,
        TopUI,
    }

    public UITrasType mUIType = UITrasType.UI;
    private Transform UITrans;

    public Transform GetUITrans
    { get { return UITrans; } }

    private Camera UICamera;
    private Canvas UIcanvas;
    private Canvas UITopCanvas;

    public RectTransform RectCanvas;

    public class UIDetail
    {
        public UIBase uiScript;
        public object uiData;
    }

    private Dictionary<string, UIDetail> _mAllUI = new Dictionary<string, UIDetail>();
    /// <summary>
    /// Number of destroying closes between calls to Resources.UnloadUnusedAssets.
    /// </summary>
    private const int ThreashlodNum = 10;
    private const string UIRootPath = "Prefabs/UI/{0}";
    private const string UITemPath = "Prefabs/UI/Template/{0}";
    public const string UIEffect = "Prefabs/Effect/UI/{0}";
    public const string UIModel = "Prefabs/Model/UI/{0}";
    public const string UIDefault = "Prefabs/UI/Default/{0}";
    public const string UIItem = "Prefabs/UI/Item/{0}";

    private int _currentNum = 0;

    public void Init()
    {
        UITrans = GameObject.Find("Canvas").transform;
        RectCanvas = UITrans.GetComponent<RectTransform>();
        UICamera = GameObject.Find("UI Camera").GetComponent<Camera>();
        UIcanvas = UITrans.GetComponent<Canvas>();
        UITopCanvas = GameObject.Find("TopCanvas").GetComponent<Canvas>();
    }

    /// <summary>
    /// Instantiates Prefabs/UI/Item/{szName} under rootTrans, or at the scene root when rootTrans
    /// is null. It returns null if the prefab is missing.
    /// </summary>
    public GameObject AddDefaultTrans(string szName, Transform rootTrans = null, UITrasType mType = UITrasType.UI, UIData data = null)
    {
        return ResourceLoadPrefab(szName, UIItem, rootTrans);
    }

    public bool IsPanel(string szName)
    {
        if (_mAllUI.ContainsKey(szName))
        {
            UIDetail mUIDetail = _mAllUI[szName];
            if (mUIDetail != null && mUIDetail.uiScript != null)
            {
                return true;
            }
        }
        return false;
    }

    public void WindowState(bool m_falg = true)
    {
        foreach (var v in _mAllUI)
        {
            UIBase tmp = _mAllUI[v.Key].uiScript;
            // UITitle and UIComm stay visible, while every other registered panel is toggled.
            if (tmp != null && v.Key != "UITitle" && v.Key != "UIComm")
            {
                tmp.gameObject.SetActive(m_falg);
            }
        }
    }

    public void UIState(bool m_falg = true)
    {
        foreach (var v in _mAllUI)
        {
            UIBase tmp = _mAllUI[v.Key].uiScript;
            if (tmp != null)
            {
                tmp.gameObject.SetActive(m_falg);
            }
        }
    }

    public void OpenWindow(string szName, object data = null, bool mFlag = true, Transform rootTrans = null, UITrasType mType = UITrasType.DefUI)
    {
        // A registered, live panel is only reactivated; with mFlag false, Init is skipped and its
        // earlier state is kept.
        if (_mAllUI.ContainsKey(szName))
        {
            UIDetail tmp = _mAllUI[szName];
            if (tmp != null && tmp.uiScript != null)
            {
                if (mFlag)
                {
                    tmp.uiScript.Init(data);
                }
                tmp.uiScript.gameObject.SetActive(true);
                return;
            }
        }
        if (rootTrans == null)
        {
            rootTrans = UITrans;
        }
        // TopUI overrides even an explicit rootTrans.
        if (mType == UITrasType.TopUI)
        {
            rootTrans = UITopCanvas.transform;
        }
        // Instantiated without a parent; ResetInParent attaches it afterwards.
        var mGo = ResourceLoadPrefab(szName, UIRootPath);
        if (mGo != null)
        {
            var mUIBase = mGo.GetComponent<UIBase>();
            if (mUIBase != null)
            {
                if (mUIBase.Init(data))
                {
                    mUIBase.gameObject.SetActive(true);
                    // Panels with needBaseWindow set are not reparented, so they stay where
                    // Instantiate placed them, at the scene root.
                    if (mUIBase.needBaseWindow)
                    {
                        mUIBase.gameObject.SetActive(true);
                    }
                    else
                    {
                        ResetInParent(mGo.transform, rootTrans);
                    }
                    mGo.name = szName;
                    // The indexer also replaces any stale entry whose script was destroyed
                    // elsewhere.
                    _mAllUI[szName] = new UIDetail()
                    {
                        uiScript = mUIBase,
                        uiData = data
                    };
                }
                else
                {
                    // Init returning false rejects the panel, so the instance is destroyed and
                    // never registered.
                    GameObject.Destroy(mGo);
                }
            }
            else
            {
                GameObject.Destroy(mGo);
            }
        }
    }

    private void ResetInParent(Transform self, Transform parent)
    {
        // SetParent keeps world position, so local scale and position are reset afterwards to fit
        // the new parent.
        self.SetParent(parent);
        var tmpRect = self.GetComponent<RectTransform>();
        if (tmpRect != null)
        {
            // A zero sizeDelta sizes the rect exactly to its anchors, so a stretch-anchored panel
            // fills its parent.
            tmpRect.sizeDelta = Vector2.zero;
        }
        self.localScale = Vector3.one;
        self.localPosition = Vector3.zero;
    }

    public void CloseWindow(string szName, bool m_ison = true)
    {
        if (_mAllUI.ContainsKey(szName))
        {
            UIDetail mDetail = _mAllUI[szName];
            // True destroys the panel and drops its entry, so the next OpenWindow reloads the
            // prefab; false only hides it and keeps the entry for reuse.
            if (m_ison)
            {
                if (mDetail.uiScript != null)
                {
                    // DestroyImmediate removes the object within this call, before
                    // UnloadUnusedAssets may run below.
                    GameObject.DestroyImmediate(mDetail.uiScript.gameObject);
                }
                _mAllUI.Remove(szName);
                // The counter rises once per destroying close; on the 10th it unloads unused
                // assets and resets to 0.
                if (++_currentNum >= ThreashlodNum)
                {
                    Resources.UnloadUnusedAssets();
                    _currentNum = 0;
                }
            }
            else
            {
                if (mDetail.uiScript != null)
                {
                    mDetail.uiScript.gameObject.SetActive(false);
                }
            }
        }
    }

    private GameObject ResourceLoadPrefab(string szName, string parentPath, Transform parent = null)
    {
        // For example, UIRootPath with "UILoginConfirm" gives "Prefabs/UI/UILoginConfirm".
        var mObj = Resources.Load<GameObject>(string.Format(parentPath, szName));
        if (mObj == null)
        {
            Debug.LogError(string.Format("Don't have Prefab：{0}!", szName));
            return null;
        }
        if (parent != null)
        {
            return GameObject.Instantiate(mObj, parent);
        }
        else
        {
            return GameObject.Instantiate(mObj);
        }
    }

    public GameObject AddPrefabs(Transform parent, string name, Vector3 pos)
    {
        // A null parent falls back to the main canvas, so the item is never left at the scene
        // root.
        if (parent == null)
        {
            parent = UITrans;
        }
        var tempGo = AddDefaultTrans(name, parent);
        tempGo.SetActive(true);
        tempGo.transform.localPosition = pos;
        return tempGo;
    }

    public Camera GetUICamera()
    {
        return UICamera;
    }

    public Canvas GetUIcanvas()
    {
        return UIcanvas;
    }

    public Transform GetTopCanvas()
    {
        return UITopCanvas.transform;
    }

    public Transform GetUIcanvasTrans()
    {
        return UITrans;
    }

    /// <summary>
    /// Returns null for names that are not registered.
    /// </summary>
    public UIDetail GetUIDetail(string szName)
    {
        if (_mAllUI.ContainsKey(szName))
        {
            return _mAllUI[szName];
        }
        return null;
    }
}
