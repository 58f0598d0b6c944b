/*
 * A clickable row in the model tree. InitSelfContent stores the sub-model and shows its modelName
 * on the button. A click selects the matching scene object and turns off the outline on the
 * current tool object. It adds a BoxCollider if the object has none, draws blue bounds around it,
 * slides the product toolbar into place and opens the common attribute panel for that sub-model.
 */
using UnityEngine;
using Alchemy;
using UnityEngine.UI;
using DG.Tweening;

public class TreeView : TreeViewBase
{
    public Button NameBtn;

    public OneSubModels subModel;

    GameObject clickObj;
    public override void InitSelfContent(OneSubModels Model)
    {
        base.InitSelfContent(Model);
        NameBtn.GetComponent<Text>().text = Model.modelName;
        subModel = Model;
    }

    void Start()
    {
        NameBtn.onClick.AddListener(ShowAttri);
    }

    void ShowAttri()
    {
        // Everything below uses this selected object, so SelectObjBySub has to find a scene object
        // for the sub-model.
        Alchemy.ClosetTools.currentSelected = Alchemy.ClosetTools.SelectObjBySub(subModel);
        Debug.Log(subModel.prodCatId);
        OverrideModelToolPlaneController.instance.pTool.current.GetComponent<OpenGLOutLine>().enabled = false;
        if (!Alchemy.ClosetTools.currentSelected.GetComponent<BoxCollider>())
        {
            BoxCollider box = Alchemy.ClosetTools.currentSelected.AddComponent<BoxCollider>();
            // The stored box size goes through GetPos and is divided by 1000. For example, boxSize
            // (600, 2000, 400) becomes (600, 400, 2000) and then a collider size of (0.6, 0.4,
            // 2.0).
            Vector3 size = GetPos(Alchemy.ClosetTools.GetDataString(Alchemy.ClosetTools.currentSelected).boxSize);
            box.size = size / 1000f;
            if (Alchemy.ClosetTools.currentSelected.transform.childCount > 1)
            {
                // The collider is recentred on the sub-model's absPosition only when the object
                // has more than one child. The same axis swap and 1/1000 scale apply.
                box.center = GetPos(subModel.absPosition) / 1000f;
            }
        }
        BoundsLine.DrawLine(Alchemy.ClosetTools.currentSelected, Color.blue);
        Transform prodtools = CommonUtils.SetProductToolNew();
        RectTransform rect = prodtools.GetComponent<RectTransform>();
        // For these two category ids, the toolbar shows its "Three" group with hide, door and
        // delete icons, and its other panels are hidden. For any other category, the toolbar moves
        // down by the full parent height.
        if (subModel.prodCatId == 1043 || subModel.prodCatId == 498)
        {
            OverrideModelToolPlaneController.yigui = Alchemy.ClosetTools.currentSelected;
            rect.DOLocalMoveY(-prodtools.transform.parent.GetComponent<RectTransform>().rect.height, 0.3f);
            prodtools.Find("Three/btn1").GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>(CommData.ImagePath + "hide");
            prodtools.Find("Three/btn2").GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>(CommData.ImagePath + "door");
            prodtools.Find("Three/btn3").GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>(CommData.ImagePath + "delete");
            prodtools.Find("Four").gameObject.SetActive(false);
            prodtools.Find("Three").gameObject.SetActive(true);
            prodtools.Find("Six").gameObject.SetActive(false);
            prodtools.Find("LinePanel").gameObject.SetActive(false);
            prodtools.Find("BoardPanel").gameObject.SetActive(false);
            prodtools.gameObject.SetActive(true);
            rect.DOLocalMoveY(-prodtools.transform.parent.GetComponent<RectTransform>().rect.height / 2.5f, 0.3f);
        }
        else
        {
            rect.DOLocalMoveY(-prodtools.transform.parent.GetComponent<RectTransform>().rect.height , 0.3f);
        }
        CommInter.OnOpenWindow(EnumList.PanelName.UICommonAttribute, subModel);
    }

    //坐标转换
    public static Vector3 GetPos(Vector3 pos)
    {
        // Swaps y and z, so (1, 2, 3) becomes (1, 3, 2).
        Vector3 vt = new Vector3(pos.x, pos.y,pos.z);
        vt.y = pos.z;
        vt.z = pos.y;
        return vt;
    }
}
