/*
 * Slides NaviTrans in to 0 or out to -300 over half a second with UITween, and shows the open
 * object only while the panel is folded.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenFoldNavi : MonoBehaviour
{
    public RectTransform NaviTrans; //母物体
    public Button openBtn;
    public Button foldBtn;
    public GameObject open;

    private void Start()
    {
        openBtn.onClick.AddListener(OpenNavi);
        foldBtn.onClick.AddListener(FoldNavi);
    }

    void OpenNavi()
    {
        UITween.InitEnter(NaviTrans, 0, .5f);
        open.SetActive(false);
    }

    void FoldNavi()
    {
        UITween.InitExit(NaviTrans, -300, .5f);
        open.SetActive(true);
    }
}
