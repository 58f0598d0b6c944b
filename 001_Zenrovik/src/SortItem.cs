/*
 * On Awake, caches its own RectTransform and stores one grid row's height from Obj's
 * GridLayoutGroup in hegith: a cell height of 100 plus spacing of 10 gives 110.
 */
using UnityEngine;
using UnityEngine.UI;

//分类模板

public class SortItem : MonoBehaviour
{
    public Button btn; //以按钮的格式显示
    public Text tagText; //按钮名称
    public GameObject Obj; //父级对象

    public float hegith; //地小高
    public RectTransform objRectTrans; //高度

    GridLayoutGroup grid;

    private void Awake()
    {
        objRectTrans = this.gameObject.GetComponent<RectTransform>();
        grid = Obj.GetComponent<GridLayoutGroup>();
        hegith = grid.cellSize.y + grid.spacing.y;
    }
}
