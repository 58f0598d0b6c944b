/*
 * Displays a top-down floor plan texture in a main RawImage and lets the user rebuild, switch,
 * zoom and export it. Init stores the UICeramicTilePlansData passed in, and Start then finds scene
 * objects by name, hides the title and view containers, and wires every listener. Each layer
 * toggle updates one flag, and OnClickChangeTexture regenerates the picture through
 * OrderMgr.CreatTopCADPic, copying it to the main image and to two mirror images found by name.
 * Start sets up one of two layouts, chosen by whether the roomname and roomSize toggles are
 * assigned. Close shows again what Start hid.
 */
using Aliyun.OSS;
using DG.Tweening;
using SFB;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UICeramicTilePlans : UIBase
{
    public Button hengBtn;
    public Button shuBtn;

    public GameObject hengContext;
    public GameObject shuContext;
    public Button WholeHouseBtn;
    public Button WholeHouseBtn1;
    public Button CurrentDrawingsBtn;

    public Button[] Btn;
    public Button Btn1;

    public RawImage[] Raws;
    public RawImage Raw;

    /// <summary>
    /// These flags start true, so the first regeneration draws every layer until a toggle is
    /// switched off; OnClickChangeTexture passes the size, furniture, room-name, room-size and
    /// full-colour flags to CreatTopCADPic.
    /// </summary>
    private bool bshowWenben = true;
    private bool bshowchicun = true;
    private bool bshowjiaju = true;
    private bool bshowroomname = true;
    private bool bshowroomSize = true;
    private bool bquancai = true;
    
    public RawImage m_mainRawImg; 
    [SerializeField]
    public Toggle wenben;
    [SerializeField]
    public Toggle chicun;
    [SerializeField]
    public Toggle jiaju;
    [SerializeField]
    public Toggle roomname;
    [SerializeField]
    public Toggle roomSize;
    [SerializeField]
    public RectTransform shijiaRectTransform;
    [SerializeField]
    public RectTransform ScaleRT;
    [SerializeField]
    public Slider slider;
    [SerializeField]
    public InputField uiName;
    [SerializeField]
    public InputField uiArea;
    [SerializeField]
    public Text tuzhiName;
    [SerializeField]
    public Text tuzhiArea;
    [SerializeField]
    public Button resetBtn;
    [SerializeField]
    public Button smallBtn;
    [SerializeField]
    public Button largeBtn;
    /// <summary>
    /// Set by Init; OnClickChangeTexture overwrites its m_mainTexture, so it always holds the
    /// latest generated picture.
    /// </summary>
    UICeramicTilePlansData mMyData;
    UICeramicTilePlansData mMyDatas;
    /// <summary>
    /// Screen-space rectangle computed by PrintImage1 and read back by ReadPixel.
    /// </summary>
    private Rect m_Rect;
    private float m_Scale;


    private UnityEvent<bool> wenbenclick, jiajuclick, chicunclick, roomnameclick, roomsizeclick;
    /// <summary>
    /// Reverses Start: shows the title, both view containers and the import panel, and hides the
    /// room UI when viewMode is not 0.
    /// </summary>
    public override void Close()
    {
        base.Close();
        
        CommonUtils.SmallPanelState("m_import",true);
        uiTitle.SetActive(true);
        hengContext.SetActive(true);
        shuContext.SetActive(true);
        if ((int)EnumList.viewMode != 0)
        {
            Singleton<CreateHouse>.Instance.SetRoomUIActive(false);
        }
        
    }
    /// <summary>
    /// Reused buffer for GetWorldCorners, which fills bottom-left, top-left, top-right,
    /// bottom-right, so index 2 minus index 0 gives width and height.
    /// </summary>
    private Vector3[] fourCornersArray = new Vector3[4];
    /// <summary>
    /// Must run before Start, because Start and the texture methods read mMyData; data of another
    /// type leaves it null.
    /// </summary>
    public override bool Init(object data)
    {
        mMyData = data as UICeramicTilePlansData;
        return true;
    }
    public int index;
    public GameObject uiTitle;
    public GameObject TzCanvas;
    /// <summary>
    /// GameObject.Find only returns active objects, so both view containers are looked up here
    /// before being deactivated; Close reactivates them for the next opening.
    /// </summary>
    protected override void Start()
    {
        hengContext = GameObject.Find("shijia (1)");
        shuContext = GameObject.Find("shijia (2)");
        
        uiTitle = GameObject.Find("UITitle");
        uiTitle.SetActive(false);

        base.Start();
        // Thumbnail layout: every texture is shown twice, at i and i + 5, so Raws needs Btn.Length
        // + 5 entries and the FloorTop list Btn.Length entries, e.g. six buttons need eleven
        // images. Listeners are wired for indexes 0 to 5, so Btn needs six entries.
        if (roomSize == null && roomname == null)
        {
            for (int i = 0; i < Btn.Length; i++)
            {
                Raws[i].texture = FloorTop.uICeramicTilePlansDatas[i].m_mainTexture;
                Raws[i + 5].texture = FloorTop.uICeramicTilePlansDatas[i].m_mainTexture;
                Raw.texture = mMyData.m_mainTexture;

            }
            Btn[0].onClick.AddListener(() =>
            {
                OnClickChangeRawImageTexture(0);
            });
            Btn[1].onClick.AddListener(() =>
            {
                OnClickChangeRawImageTexture(1);
            });
            Btn[2].onClick.AddListener(() =>
            {
                OnClickChangeRawImageTexture(2);
            });
            Btn[3].onClick.AddListener(() =>
            {
                OnClickChangeRawImageTexture(3);
            });
            Btn[4].onClick.AddListener(() =>
            {
                OnClickChangeRawImageTexture(4);
            });
            Btn[5].onClick.AddListener(() =>
            {
                OnClickChangeRawImageTexture(5);
            });
            // The single extra button always returns the main image to the first plan.
            Btn1.onClick.AddListener(() =>
            {
                OnClickChangeRawImageTexture(0);
            });
        }

        // Mirror images are optional here and skipped when not present in the scene.
        if (mMyData != null && mMyData.m_mainTexture != null)
        {
            m_mainRawImg.texture = mMyData.m_mainTexture;
            if(GameObject.Find("Raw_img88") != null)
            {
                GameObject.Find("Raw_img88").GetComponent<RawImage>().texture = mMyData.m_mainTexture;
            }
            if(GameObject.Find("Raw_img89") != null)
            {
                GameObject.Find("Raw_img89").GetComponent<RawImage>().texture = mMyData.m_mainTexture;
            }
           
        }
        // The whole-house button gets its screenshot action only in the layout that has both room
        // toggles.
        if (roomSize != null && roomname != null)
        {
            WholeHouseBtn.onClick.AddListener(() =>
            {

                SystemEvt.StartCoroutineAction(CommonUtils.WaitTakeSequenceScreenShot(m_mainRawImg.texture as Texture2D));
            });
        }
        if (uiName != null && uiArea != null)
        {
            uiName.text = HouseMng.CurHuxingName;
            // Formatted to two decimals, e.g. 85.456 becomes "85.46".
            uiArea.text = HouseMng.GetTotalArea().ToString("f2");
        }
        hengContext?.SetActive(false);
        shuContext?.SetActive(false);
        hengBtn.onClick.AddListener(() =>
        {
            Heng();
        });
        shuBtn.onClick.AddListener(() =>
        {
            Shu();
        });

        if (tuzhiName != null && tuzhiArea != null)
        {
            tuzhiName.text = HouseMng.CurHuxingName;
            tuzhiArea.text = "套内面积:" + HouseMng.GetTotalArea().ToString("f2") + "m²";
        }
        // Both containers were just deactivated; this leaves the vertical one showing by default.
        Shu();
        // The show toggles, the zoom slider and the zoom buttons call their handlers below.
        wenben.onValueChanged.AddListener(isOn => OnClickWenben());
        chicun.onValueChanged.AddListener(isOn => OnClickChiCun());
        jiaju.onValueChanged.AddListener(isOn => OnClickJiaJu());
        // Only these two toggles are optional; the other toggles, the slider and the three zoom
        // buttons must be assigned.
        roomname?.onValueChanged.AddListener(isOn => OnClickRoomName());
        roomSize?.onValueChanged.AddListener(isOn => OnClickRoomSize());
        // The handler ignores the passed value and reads slider.value itself.
        slider.onValueChanged.AddListener(value => OnClickEnlargeBtn());
        smallBtn.onClick.AddListener(OnClickSmallBtn);
        largeBtn.onClick.AddListener(OnClickLargeBtn);
        resetBtn.onClick.AddListener(OnClickResetBtn);
    }

    /// <summary>
    /// Only sets the flag; the picture changes on the next regeneration.
    /// </summary>
    public void SetQuanCai(bool quancai)
    {
        bquancai = quancai;
    }

    public void OnClickQuancaiToggle()
    {
        bquancai = true;
        OnClickChangeTexture();
    }

    public void OnClickDanseToggle()
    {
        bquancai = false;
        OnClickChangeTexture();
    }

    /// <summary>
    /// Ignores a null texture; otherwise both Raw_img88 and Raw_img89 must exist in the scene.
    /// </summary>
    public void ChangeRawImage(Texture2D tex)
    {
        if (tex != null)
        {
            m_mainRawImg.texture = tex;
            GameObject.Find("Raw_img88").GetComponent<RawImage>().texture = tex;
            GameObject.Find("Raw_img89").GetComponent<RawImage>().texture = tex;
        }
    }

    /// <summary>
    /// Overlays a CAD drawing built from the current texture onto that texture and saves the result
    /// as JPEG bytes; a cancelled dialog returns an empty path and nothing is written.
    /// </summary>
    private void OnWholeHouse()
    {
        Texture2D tex = mMyData.m_mainTexture as Texture2D;
        Texture2D cadTuzhi = OrderMgr.CreatTopCADTuzhi(tex);
        cadTuzhi = TuZhiEx.TwoToOne(cadTuzhi, tex);
        byte[] bytes = cadTuzhi.EncodeToJPG();
        string path = StandaloneFileBrowser.SaveFilePanel("Title", "", "sample", "png");
        if (!string.IsNullOrEmpty(path))
        {
            File.WriteAllBytes(path, bytes);
        }
    }

    /// <summary>
    /// The camera and the 1450 by 900 resolution are set on the shared TuZhiC instance before its
    /// coroutine starts, since the capture reads them.
    /// </summary>
    private void PrintImage()
    {
        Singleton<TuZhiC>.Instance.cam = GameObject.Find("TuZhiCamera").GetComponent<Camera>();
        Singleton<TuZhiC>.Instance.resolution = new Vector2(1450, 900);
        StartCoroutine(Singleton<TuZhiC>.Instance.WaitTakeSequenceScreenShot());
    }

    /// <summary>
    /// Pads the view's world-corner span by fixed amounts and centres it with a right offset of
    /// 108. E.g. a 200 by 100 span gives 1097 by 800; on a 1920 by 1080 screen x = 960 - 548.5 +
    /// 108 = 519.5 and y = 540 - 400 = 140.
    /// </summary>
    private void PrintImage1()
    {
        shijiaRectTransform.GetWorldCorners(fourCornersArray);
        m_Rect.width = fourCornersArray[2].x - fourCornersArray[0].x + 897;
        m_Rect.height = fourCornersArray[2].y - fourCornersArray[0].y + 700;
        m_Rect.x = (Screen.width) * 0.5f - m_Rect.width/2 + 108;
        m_Rect.y = (Screen.height) * 0.5f - m_Rect.height/2;
        StartCoroutine(ReadPixel());

    }

   



    /// <summary>
    /// Waiting for the end of the frame lets rendering finish, so ReadPixels copies the completed
    /// frame; width and height are truncated to whole pixels.
    /// </summary>
    IEnumerator ReadPixel()
    {
        yield return new WaitForEndOfFrame();
        Texture2D tex = new Texture2D((int)m_Rect.width, (int)m_Rect.height, TextureFormat.RGBA32, false);
        tex.ReadPixels(m_Rect, 0, 0);
        tex.Apply();
        byte[] bytes = tex.EncodeToJPG();

        var extensions = new[] {
            new ExtensionFilter("", "png"),
            new ExtensionFilter("", "jpg"),
            new ExtensionFilter("", "jpeg")
        };
        string path = StandaloneFileBrowser.SaveFilePanel("保存图纸", "", "", extensions);
          
        if (!string.IsNullOrEmpty(path))
        {
            File.WriteAllBytes(path, bytes);
        }
    }

    /// <summary>
    /// Needs m_mainTexture to be a Texture2D, because it is encoded directly to JPEG bytes.
    /// </summary>
    public void OnSuccess()
    {
        Texture2D tex = mMyData.m_mainTexture as Texture2D;
        byte[] bytes = tex.EncodeToJPG();
        File.WriteAllBytes(Application.streamingAssetsPath + "/ScreenShot.png", bytes);
    }
    /// <summary>
    /// Each layer handler copies its toggle state into a flag and then regenerates the whole
    /// picture.
    /// </summary>
    public void OnClickWenben()
    {
        bshowWenben = wenben.isOn;
        OnClickChangeTexture();
    }
    public void OnClickJiaJu()
    {
        bshowjiaju = jiaju.isOn;
        OnClickChangeTexture();
    }

    public void OnClickChiCun()
    {
        bshowchicun = chicun.isOn;
        OnClickChangeTexture();
    }
    public void OnClickRoomName()
    {
        bshowroomname = roomname.isOn;
        OnClickChangeTexture();
    }

    /// <summary>
    /// Heng and Shu each activate one view container and deactivate the other.
    /// </summary>
    public void Heng()
    {
        shuContext?.SetActive(false);
        hengContext?.SetActive(true);
    }

    public void Shu()
    {
        shuContext?.SetActive(true);
        hengContext?.SetActive(false);
    }

    public void OnClickRoomSize()
    {
        bshowroomSize = roomSize.isOn;
        OnClickChangeTexture();
    }

    /// <summary>
    /// Passes 0 as the first argument with the current flags; storing the result in mMyData lets
    /// OnSuccess and ChangeRawImage callers use the same picture.
    /// </summary>
    public void OnClickChangeTexture()
    {
        int defaultValue = 0;
        mMyData.m_mainTexture = OrderMgr.CreatTopCADPic(defaultValue,bshowchicun, bshowjiaju, bshowroomname, bshowroomSize, bquancai);
        m_mainRawImg.texture = mMyData.m_mainTexture;
        if (GameObject.Find("Raw_img88") != null)
        {
            GameObject.Find("Raw_img88").GetComponent<RawImage>().texture = mMyData.m_mainTexture;
        }
        if (GameObject.Find("Raw_img89") != null)
        {
            GameObject.Find("Raw_img89").GetComponent<RawImage>().texture = mMyData.m_mainTexture;
        }
    }
    /// <summary>
    /// Indexes 0 to 5 select the matching plan from FloorTop; any other index leaves the image
    /// unchanged.
    /// </summary>
    public void OnClickChangeRawImageTexture(int index)
    {
        switch (index)
        {
            case 0:
                m_mainRawImg.texture = FloorTop.uICeramicTilePlansDatas[0].m_mainTexture;
                break;
            case 1:
                m_mainRawImg.texture = FloorTop.uICeramicTilePlansDatas[1].m_mainTexture;
                break;
            case 2:
                m_mainRawImg.texture = FloorTop.uICeramicTilePlansDatas[2].m_mainTexture;
                break;
            case 3:
                m_mainRawImg.texture = FloorTop.uICeramicTilePlansDatas[3].m_mainTexture;
                break;
            case 4:
                m_mainRawImg.texture = FloorTop.uICeramicTilePlansDatas[4].m_mainTexture;
                break;
            case 5:
                m_mainRawImg.texture = FloorTop.uICeramicTilePlansDatas[5].m_mainTexture;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 放大
    /// </summary>
    public void OnClickEnlargeBtn()
    {
        // Scale is 1 plus the slider value on all axes, e.g. 0.3 gives 1.3.
        float val = slider.value;


        ScaleRT.localScale = new Vector3(1 + val, 1 + val, 1 + val);

       

    }
    /// <summary>
    /// 复原
    /// </summary>
    public void OnClickResetBtn()
    {
        // Setting the value also fires the slider listener, which computes the same scale of 1.
        slider.value = 0;
        ScaleRT.localScale = new Vector3(1, 1, 1);
    }
    /// <summary>
    /// 放大
    /// </summary>
    public void OnClickLargeBtn()
    {
        // Steps by 0.1 and clamps at 1, so the largest scale is 2; e.g. 0.95 becomes 1.05, is
        // clamped to 1, giving scale 2.
        float val = slider.value;

        val += 0.1f;
        

        if(val > 1)
        {
            val = 1.0f;
        }
        slider.value = val;
        ScaleRT.localScale = new Vector3(1 + val, 1 + val, 1 + val);
    }
    /// <summary>
    /// 缩小
    /// </summary>
    public void OnClickSmallBtn()
    {
        // Steps down by 0.1 and clamps at 0, so the scale never falls below 1.
        float val = slider.value;

        val -= 0.1f;

        if (val < 0)
        {
            val = 0;
        }
        slider.value = val;
        ScaleRT.localScale = new Vector3(1 + val, 1 + val, 1 + val);

    }
}
/// <summary>
/// Carries one texture for the panel, optionally with the list it was picked from.
/// </summary>
public class UICeramicTilePlansData : UIData
{
    public Texture m_mainTexture;
    public List<Texture2D> m_mainTextures = new List<Texture2D>();
    public UICeramicTilePlansData(Texture _mainTexture)
    {
        this.m_mainTexture = _mainTexture;
    }
    /// <summary>
    /// index must be within the list; the list reference is kept, not copied.
    /// </summary>
    public UICeramicTilePlansData(List<Texture2D> _mainTextures, int index)
    {
        m_mainTextures = _mainTextures;
        m_mainTexture = _mainTextures[index];
    }

}

/// <summary>
/// Event type whose listeners receive a Color.
/// </summary>
public class HSVSliderEvent : UnityEvent<Color>
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}

/// <summary>
/// Hue, saturation and value stored as doubles; ToString gives e.g. "{120,0.5,1}", using the
/// current culture's number format.
/// </summary>
public struct HsvColor
{
    public double H;
    public double S;
    public double V;

    public HsvColor(double h, double s, double v)
    {
        H = h;
        S = s;
        V = v;
    }
    public override string ToString()
    {
        return "{" + H + "," + S + "," + V + "}";
    }
}
