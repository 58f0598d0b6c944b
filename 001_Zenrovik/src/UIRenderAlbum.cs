/*
 * Shows an album panel whose content is either borrowed from a caller's transform or loaded
 * through the texture list. Init picks the source. The return button hands borrowed children back
 * before closing the window.
 */
using UnityEngine.UI;
using UnityEngine;
public class UIRenderAlbum : UIBase
{
    public Transform parent;
    public Button returnBut;
    Transform parentTran;
    public override bool Init(object data)
    {
        Singleton<RendedTexturesList>.Instance.Parent = CommonUtils.SetTopCanvas().Find("UIRenderAlbum/gridLayoutContent");
        // A null or non-album data object takes the else branch and loads through the texture list
        // instead.
        UIRenderAlbumData d = data as UIRenderAlbumData;
        if (d != null)
        {
            parentTran = d.parenTran;


            // Counts down because SetParent removes each child from parentTran and shifts the
            // later indices. For example, with 3 children it moves indices 2, 1, 0.
            for (int i = parentTran.childCount - 1; i >= 0; i--)
            {
                Transform child = parentTran.GetChild(i);
                child.SetParent(parent);
                child.GetComponent<RectTransform>().localScale=Vector3.one;
            }
        }
        else
        {
           SystemEvt.StartCoroutineAction(Singleton<RendedTexturesList>.Instance.LoadJson());
        }
        return true;
    }
    protected override void Start()
    {
        base.Start();
        returnBut.onClick.AddListener(() =>
        {
            if (parentTran != null)
            {
                // Only runs when Init borrowed children, so loaded content stays in the album when
                // it closes.
                for (int i = parent.childCount - 1; i >= 0; i--)
                {
                    Transform child = parent.GetChild(i);
                    child.SetParent(parentTran);
                    child.GetComponent<RectTransform>().localScale = Vector3.one;

                }
            }
            CommInter.OnCloseWindow(EnumList.PanelName.UIRenderAlbum,true);
        });
    }

}
public class UIRenderAlbumData : UIData
{
    public Transform parenTran;

    public UIRenderAlbumData(Transform trans)
    {
        this.parenTran = trans;
    }
}
