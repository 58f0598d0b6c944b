/*
 * Divides the space around the selected object into equal parts. It measures between the nearest
 * Board hits on two sides, places copies of the object at the division points, then removes the
 * original.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIJunFen : UIBase
{
    public Button sure;
    public Text num;
    public Toggle tog;
    public override bool Init(object data)
    {
        return true;
    }

    protected override void Start()
    {
        base.Start();
        sure.onClick.AddListener(() =>
        {
            // The toggle chooses vertical (on) or horizontal (off) division; non-numeric text in
            // num throws.
            Devide(int.Parse(num.text), tog.isOn, OverrideModelToolPlaneController.yigui);
        });
    }

    void Update()
    {

    }


    public void Devide(int num, bool fit, GameObject go)
    {
        int layerMask = 1 << LayerMask.NameToLayer("Board");

        Transform m_dross = go.transform;
        SpaceCalc.CheckData checkData = Singleton<SpaceCalc>.Instance.AxisCheck(m_dross.position, layerMask, Vector3.one, m_dross.localScale, m_dross);

        float distance;
        if (fit)
        {
            distance = Vector3.Distance(checkData.uHit.point, checkData.dHit.point);
            SetDevide(distance, num, Vector3.up, checkData.dHit.point, go);
        }
        else
        {
            distance = Vector3.Distance(checkData.lHit.point, checkData.rHit.point);
            SetDevide(distance, num, Vector3.right, checkData.lHit.point, go);
        }


    }

    public void SetDevide(float dis, int num, Vector3 direction, Vector3 pos, GameObject go)
    {
        // The spacing is the distance divided by num + 1. For example, a distance of 2 with num 3
        // gives 0.5, so copies go at 0.5, 1.0 and 1.5 from pos along direction.
        float m_dis = dis / (num + 1);
        for (int i = 1; i < num + 1; i++)
        {
            GameObject m_obj = Instantiate(go, go.transform.parent);
            m_obj.transform.position = pos + direction * m_dis * i;
        }

        CommInter.OnCloseWindow(EnumList.PanelName.UIJunFen,true);
        // The original is destroyed even when num is 0 and no copy is made.
        Destroy(go);

    }
}
