/*
 * Builds the category menu from Resources prefabs in three levels. TypeCatelog adds a first-level
 * entry under one of three static roots chosen by library type, CreateLabel adds a second-level
 * label with its own scroll panel, and CreateSanJiBtn adds a third-level button, then resizes and
 * re-lays out the containers. Later steps find objects by name paths built from the server IDs, so
 * each instance is named with its ID (the third-level panel gets an "erjiPlane" prefix). modelObj,
 * combinationObj and hyGridObj must be assigned before any call, and CreateSanJiBtn looks only
 * under modelObj.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OverrideGoodsCatalog
{
    /// <summary>
    /// The first-level prefab, loaded once on first use and kept for later entries.
    /// </summary>
    static GameObject child = null;
    static GameObject uiMain = null;

    public static GameObject modelObj = null;
    public static GameObject combinationObj = null;
    public static GameObject hyGridObj = null;
    public static GameObject hyParentObj = null;

    public static IEnumerator TypeCatelog(string name, string ID, EnumList.CommIngType m_type)
    {
        if (!child)
        {
            child = Resources.Load<GameObject>("Prefabs/Main/Main_Buzhi/fenLeiChild");
            Resources.UnloadUnusedAssets();
        }
        // A type other than these three creates nothing.
        if (m_type == EnumList.CommIngType.modelLibrary)
        {
            CreateChild(modelObj, name, ID, m_type);
        }
        else if (m_type == EnumList.CommIngType.CombinatorialLibrary)
        {
            CreateChild(combinationObj, name, ID, m_type);
        }
        else if (m_type == EnumList.CommIngType.hy_Lamps)
        {
            CreateChild(hyGridObj, name, ID, m_type);
        }
        yield return true;
    }
    static void CreateChild(GameObject _parent, string name, string ID, EnumList.CommIngType m_type)
    {
        // Naming the entry with the ID lets later lookups reach its panel as
        // ID/ID/Viewport/Content.
        GameObject childObj = GameObject.Instantiate(child);
        childObj.name = ID;
        childObj.transform.SetParent(_parent.transform);
        childObj.transform.localScale = new Vector3(1, 1, 1);
        childObj.transform.localPosition = new Vector3(0, 0, 0);
        // hy_Lamps entries show no caption text.
        if (m_type == EnumList.CommIngType.hy_Lamps)
        {
            childObj.transform.GetChild(0).GetComponent<Text>().text = "";
        }
        else
        {
            childObj.transform.GetChild(0).GetComponent<Text>().text = name;
        }

        // offsetMax.y 0 and offsetMin.y -40 make the entry reach 40 units below its anchors.
        childObj.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        childObj.GetComponent<RectTransform>().offsetMin = new Vector2(0, -40);

        // The hover handler shows and hides the child named like the entry, which is the panel
        // made by CreateErJiObj; the next line needs EnterAndExitFontColor to be on the prefab
        // already.
        childObj.AddComponent<PointerEnterExit>();
        childObj.GetComponent<EnterAndExitFontColor>().m_type = m_type;

        CreateErJiObj(childObj, ID);
    }
    public static void CreateErJiObj(GameObject parent, string ID)
    {
        // The second-level panel sits 55 units right of its entry and takes the same ID as its
        // name, which PointerEnterExit relies on to find it.
        GameObject erjiObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Main/Main_Buzhi/yijiPlane_curre"));

        erjiObj.transform.SetParent(parent.transform);
        erjiObj.transform.localScale = new Vector3(1, 1, 1);
        erjiObj.transform.localPosition = new Vector3(55.0f, 0, 0);
        erjiObj.name = ID;

        Resources.UnloadUnusedAssets();
    }
    public static IEnumerator CreateLabel(string name, string ID, string parent_id, int m_index, GameObject m_obj, EnumList.CommIngType m_type)
    {
        // parent_id picks the first-level entry, and the label goes into that entry's panel scroll
        // content.
        GameObject _parent = m_obj.transform.Find(parent_id + "/" + parent_id + "/Viewport/Content").gameObject;
        GameObject btnObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Main/Main_Buzhi/biaoqian"));
        btnObj.transform.SetParent(_parent.transform);
        btnObj.transform.localPosition = new Vector3(0, 0, 0);
        btnObj.transform.localScale = new Vector3(1, 1, 1);

        btnObj.transform.Find("Text").GetComponent<Text>().text = name;
        btnObj.name = ID;
        // The type is only handed on when the label prefab carries the click handler.
        EnterAndExitFontColor _ceg = btnObj.GetComponent<EnterAndExitFontColor>();
        if (_ceg)
        {
            _ceg.m_type = m_type;
        }
        Resources.UnloadUnusedAssets();
        // The label's own third-level panel is added to the same content straight after the label,
        // so labels and panels alternate.
        yield return CreateSanJiPlane(_parent, ID, m_index);
    }

    public static IEnumerator CreateSanJiPlane(GameObject _parent, string ID, int m_index)
    {

        GameObject erjiObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Main/Main_Buzhi/erjiPlane"));
        erjiObj.transform.SetParent(_parent.transform);
        erjiObj.transform.localPosition = new Vector3(0, 0, 0);
        erjiObj.transform.localScale = new Vector3(1, 1, 1);
        // The "erjiPlane" prefix plus the label ID is the name CreateSanJiBtn later searches for.
        erjiObj.name = "erjiPlane" + ID;
        Resources.UnloadUnusedAssets();
        yield return true;
    }

    public static IEnumerator CreateSanJiBtn(string ID, string name, string parent_id, string labelID, bool m_countFlag)
    {
        // The path runs first-level entry, its panel, the panel's content, then this label's
        // erjiPlane panel and its content.
        GameObject _parent = modelObj.transform.Find(parent_id + "/" + parent_id + "/Viewport/Content/erjiPlane" + labelID + "/Viewport/Content").gameObject;

        GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Main/Main_Buzhi/erjiBtn"));

        obj.transform.SetParent(_parent.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.name = ID;
        obj.transform.Find("Text").GetComponent<Text>().text = name;

        // m_countFlag is true for the last button of a label, which also re-lays out the
        // first-level panel.
        SetHeight(_parent, m_countFlag);
        Resources.UnloadUnusedAssets();
        yield return true;
    }

    /// <summary>
    /// Sizes the grid content to the rows its children need, copies that size to its scroll view,
    /// restacks that scroll view's siblings, and on the last button also redoes the two-column
    /// layout.
    /// </summary>
    static void SetHeight(GameObject _parent, bool m_flag)
    {
        if (_parent.name == "modelObj")
        {
            return;
        }
        Vector2 cellSize = _parent.GetComponent<GridLayoutGroup>().cellSize;
        Vector2 spacing = _parent.GetComponent<GridLayoutGroup>().spacing;
        int constraintCount = _parent.GetComponent<GridLayoutGroup>().constraintCount;
        int _count = _parent.transform.childCount;
        // This is a ceiling division: with 3 columns, 7 buttons, cell height 40 and spacing 10, 7
        // % 3 is 1, so 3 rows give a height of 150, always 280 wide.
        if (_count % constraintCount == 0)
        {
            _parent.GetComponent<RectTransform>().sizeDelta = new Vector2(280, (_count / constraintCount) * (cellSize.y + spacing.y));
        }
        else
        {
            _parent.GetComponent<RectTransform>().sizeDelta = new Vector2(280, (_count / constraintCount + 1) * (cellSize.y + spacing.y));
        }

        // _parent is Content, its parent is Viewport, and the grandparent is the erjiPlane scroll
        // view; m_obj is the content that holds the labels and their panels.
        _parent.transform.parent.parent.GetComponent<RectTransform>().sizeDelta = _parent.GetComponent<RectTransform>().sizeDelta;
        GameObject m_obj = _parent.transform.parent.parent.parent.gameObject;
        SortUI(m_obj);


        if (m_flag)
        {
            SortParentUI(m_obj, 60);
        }
    }

    /// <summary>
    /// Re-lays out the panel content of the first-level entry m_id; the numeric argument is not
    /// read by SortParentUI.
    /// </summary>
    public static void SetParent(string m_id, GameObject m_parentObj)
    {

        GameObject m_obj = m_parentObj.transform.Find(m_id + "/" + m_id + "/Viewport/Content").gameObject;
        SortParentUI(m_obj, 40);
    }
    /// <summary>
    /// Places children in groups of four as two label/panel pairs side by side: labels at y offset
    /// 0, panels 40 below, and the second pair 300 to the right. Each new group of four moves down
    /// by the tallest child seen since the last group start, plus 5.
    /// </summary>
    public static void SortParentUI(GameObject obj, int m_dataID)
    {

        float offsetY = 0;
        float offsetY2 = 00;
        float offsetYTemp = 0;
        float tempOffset = 0;

        int count = obj.transform.childCount;

        bool m_flag = false;
        for (int i = 0; i < count; i++)
        {
            Transform _obj = obj.transform.GetChild(i);
            tempOffset = _obj.GetComponent<RectTransform>().sizeDelta.y;


            if (offsetYTemp < tempOffset)
            {
                offsetYTemp = tempOffset;
            }

            if (i != 0)
            {
                // Tracing labels of height 40 and panels of height 200: children 0–3 land at
                // (0,0), (0,-40), (300,0), (300,-40), and child 4 at (0,-245), since -40 - (200 +
                // 5) = -245.
                if (i % 4 == 1)
                {
                    offsetY2 -= 40;
                }
                else if (i % 4 == 3)
                {
                    offsetY2 -= 40;
                }

                else if (i % 4 == 2)
                {
                    offsetY2 += 40;
                    offsetY += 300;
                }

                else if (i % 4 == 0)
                {
                    offsetY = 0;
                    offsetY2 -= offsetYTemp + 5;
                    offsetYTemp = 0;
                }
            }

            _obj.localPosition = new Vector3(offsetY, offsetY2, 0);
            if (i == count - 1)// 最后一个
            {
                m_flag = true;
            }
        }

        // Runs only when there is at least one child.
        if (m_flag)
        {
            // Unless the last child starts a new group, the tallest height is added once more;
            // four such children give -40 - 200 = -240 and a height of 250.
            if ((count - 1) % 4 != 0)
            {
                offsetY2 = offsetY2 - offsetYTemp;
            }

            RectTransform _parent = obj.transform.parent.parent.GetComponent<RectTransform>();

            // The outer panel only takes the new height below 1000, but the content always does;
            // the panel is then hidden until the hover handler shows it.
            if (Mathf.Abs(offsetY2) < 1000f)
            {
                _parent.sizeDelta = new Vector2(_parent.sizeDelta.x, Mathf.Abs(offsetY2) + 10);
            }
            obj.GetComponent<RectTransform>().sizeDelta = new Vector2(obj.GetComponent<RectTransform>().sizeDelta.x, Mathf.Abs(offsetY2) + 10);
            _parent.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Stacks children from the top with a 5-unit gap and sets the container height to their total;
    /// heights 40 and 200 give y 0 and -45 and a height of 250, with x kept for each child.
    /// </summary>
    public static void SortUI(GameObject obj)
    {
        // Layout is skipped for a container named modelObj.
        if (obj.name == "modelObj")
        {
            return;
        }
        float offsetY = 0;
        int count = obj.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            Vector3 pos = obj.transform.GetChild(i).localPosition;
            Vector2 size = obj.transform.GetChild(i).GetComponent<RectTransform>().sizeDelta;
            obj.transform.GetChild(i).localPosition = new Vector3(pos.x, offsetY, pos.z);

            offsetY = offsetY - size.y - 5;

            obj.GetComponent<RectTransform>().sizeDelta = new Vector2(0, -offsetY);
        }
    }
}
