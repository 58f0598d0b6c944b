/*
 * Runs the settings panel for an imported CAD drawing. The panel starts hidden and loads two floor
 * materials. Its show toggle turns every child of the object tagged "CadCanvas" on or off. Its
 * delete button destroys that canvas and the object named "GoLayer", then hides the panel again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CadSm : MonoBehaviour
{
    /// <summary>
    /// Holds whichever instance ran Awake last.
    /// </summary>
    public static CadSm instance1;
    [HideInInspector]
    public Material m0;
    [HideInInspector]
    public Material m1;
    public Toggle isShowLinMotu;
    public Slider alphaSlider;
    public Button lmtSettingBtn;
    public Button delBtn;
    public GameObject settingPanel;
    public GameObject m_linmotuDowm;
    private void Awake()
    {
        // The object deactivates itself first, so the panel stays hidden until other code
        // activates it, and Start only runs on that first activation.
        gameObject.SetActive(false);
        instance1 = this;
        m0 = Resources.Load<Material>("Materials/floor2D");
        m1 = Resources.Load<Material>("Materials/floor3D");
        // Called after both loads, so the two materials stay in use through these fields while
        // other unreferenced assets can be freed.
        Resources.UnloadUnusedAssets();
    }

    void Start()
    {
        isShowLinMotu.onValueChanged.AddListener(OnIsShowCAD);
        delBtn.onClick.AddListener(OnDel);
        lmtSettingBtn.onClick.AddListener(ShowHildScaleGo);

    }
    private void OnDestroy()
    {
    }
    private void OnIsShowCAD(bool isOn)
    {
        // Both branches need an object tagged "CadCanvas" in the scene; a canvas with no children
        // returns without doing anything.
        if (!isOn)
        {
            GameObject cadCanvas = GameObject.FindGameObjectWithTag("CadCanvas");
            int childCount = GameObject.FindGameObjectWithTag("CadCanvas").transform.childCount;
            if (childCount == 0)
            {
                return;
            }
            // Walks the children from last to first, for example indices 2, 1 and 0 for three
            // children.
            for (int i = childCount - 1; i >= 0; i--)
            {
                cadCanvas.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        else
        {
            GameObject cadCanvas = GameObject.FindGameObjectWithTag("CadCanvas");
            int childCount = GameObject.FindGameObjectWithTag("CadCanvas").transform.childCount;
            if (childCount == 0)
            {
                return;
            }
            for (int i = childCount - 1; i >= 0; i--)
            {
                cadCanvas.transform.GetChild(i).gameObject.SetActive(true);
            }
        }
    }
    public void ShowHildScaleGo()
    {
    }
    private void SetActiveSetPlan(bool bl)
    {
        settingPanel.SetActive(bl);
    }
    private void OnlmtSetting(bool bl)
    {
    }
    private void OnDel()
    {
        // Destroy takes effect at the end of the frame, so both objects can still be found until
        // then.
        Destroy(GameObject.FindGameObjectWithTag("CadCanvas"));
        Destroy(GameObject.Find("GoLayer"));
		gameObject.SetActive(false);
    }
    private void OnAlphaSlider(float m_value)
    {
    }
    #region 绘制cad图线1
    /// <summary>
    /// GL.LINES takes the points in p3 in pairs, and each consecutive pair draws one segment.
    /// </summary>
    static void Draw()
    {
        GL.PushMatrix();
        GL.Begin(GL.LINES);
        for (int i = 0; i < p3.Count; i++)
        {
            GL.Vertex(p3[i]);
        }
        GL.End();
        GL.PopMatrix();
    }
    static List<Vector3> p3 = new List<Vector3>();

    #endregion
    private void OnCancel()
    {
        OnlmtSetting(false);

    }



}
