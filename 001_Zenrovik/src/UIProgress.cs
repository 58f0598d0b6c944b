/*
 * Shows a loading bar and percentage label that track OnProgress messages, and starts loading an
 * ad image into the RawImage.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class UIProgress : UIBase
{
    private Text m_text;
    private Image m_barImg;
    private RawImage m_sp;

    public override bool Init(object data)
    {
     
        return true;
    }
    protected override void Start()
    {
        base.Start();
        m_text = this.transform.Find("label").GetComponent<Text>();
        m_barImg = this.transform.Find("bar").GetComponent<Image>();
        m_sp = transform.Find("RawImage").GetComponent<RawImage>();
        SystemEvt.StartCoroutineAction(FunctionInterFace.GetAdSpList(IUrl._instance.advertisingSpace + "soft&position=start", 12, m_sp, null));
        // Subscribed here and removed in OnDestroy, so the static handler stops calling into a
        // destroyed panel.
        MessageInterface<MessCom.OnProgress>.msgHandler += OnProgressRate;
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        MessageInterface<MessCom.OnProgress>.msgHandler -= OnProgressRate;
    }
    private void OnProgressRate(MessCom.OnProgress arg)
    {
        // The rate is a 0 to 1 fraction; 0.456 fills 45.6% of the bar and the label shows 46%.
        m_barImg.fillAmount = arg.arg_progressRate;
        m_text.text = Mathf.Round(arg.arg_progressRate * 100) + "%";
    }
}
