/*
 * Shows the intro card for the current song: cover image, BPM digits, difficulty tag, star rating,
 * song name and singer. OnPageInit caches the widgets once and calls OnInit, which reads the
 * current CMusicDescription and the MusicLevel scene property, fills everything and starts the
 * timer at 0. Update then runs that timer: at 1.1 seconds it hides the effect root, and from 2.9
 * seconds it hides the cover, name, singer and difficulty tags. Before OnInit the timer sits at -1
 * and Update does nothing.
 */
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using UnityEngine;


public class uiMusicInfo : MonoBehaviour
{
    GameObject m_WndFxRoot;           // 专辑图片根节点

    UITexture m_WndTexture;              // 音乐专辑图片loader
    UILabel m_LabelMusicName;           // 歌曲名字label
    UILabel m_LabelSinger;               // 歌手label
    Transform m_SingerDash;
    UISprite m_BPM0;
    UISprite m_BPM1;
    UISprite m_BPM2;
    GameObject[] m_Difficute;
    GameObject[] m_SpritStars;        // 界面难度描述星
    bool isPageInit = false;
    /// <summary>
    /// -1 means idle; once OnInit sets it to 0, Update counts it up in seconds.
    /// </summary>
    float m_fTimeLabor = -1.0f;

    void Awake()
    {
        m_fTimeLabor = -1.0f;
    }

    public void OnPageInit()
    {
        // The guard makes repeat calls skip both the lookups and OnInit.
        if (false == isPageInit)
        {
            isPageInit = true;

            m_WndFxRoot = transform.Find("root/fxRoot").gameObject;
            m_WndTexture = transform.Find("root/CD_Music").GetComponent<UITexture>();
            m_LabelMusicName = transform.Find("root/info/Label_MusicName").GetComponent<UILabel>();
            m_LabelSinger = transform.Find("root/info/Label _Siner").GetComponent<UILabel>();
            m_SingerDash = transform.Find("root/info/static");
            m_BPM0 = transform.Find("root/info/number_bmp0").GetComponent<UISprite>();
            m_BPM1 = transform.Find("root/info/number_bmp1").GetComponent<UISprite>();
            m_BPM2 = transform.Find("root/info/number_bmp2").GetComponent<UISprite>();

            // difficute
            m_Difficute = new GameObject[3];
            m_Difficute[0] = transform.Find("root/info/WndMusicInfo_LabelItem_000").gameObject;
            m_Difficute[1] = transform.Find("root/info/WndMusicInfo_LabelItem_001").gameObject;
            m_Difficute[2] = transform.Find("root/info/WndMusicInfo_LabelItem_002").gameObject;

            // star
            m_SpritStars = new GameObject[11];
            m_SpritStars[0] = transform.Find("root/info/star0").gameObject;
            m_SpritStars[1] = transform.Find("root/info/star1").gameObject;
            m_SpritStars[2] = transform.Find("root/info/star2").gameObject;
            m_SpritStars[3] = transform.Find("root/info/star3").gameObject;
            m_SpritStars[4] = transform.Find("root/info/star4").gameObject;
            m_SpritStars[5] = transform.Find("root/info/star5").gameObject;
            m_SpritStars[6] = transform.Find("root/info/star6").gameObject;
            m_SpritStars[7] = transform.Find("root/info/star7").gameObject;
            m_SpritStars[8] = transform.Find("root/info/star8").gameObject;
            m_SpritStars[9] = transform.Find("root/info/star9").gameObject;
            m_SpritStars[10] = transform.Find("root/info/star10").gameObject;

            // 初始化 开始动画
            OnInit();
        }
    }

    void Update()
    {
        if (-0.5f > m_fTimeLabor) { return; }

        m_fTimeLabor += Time.deltaTime;

        // 2.9秒后Label消失
        if (2.9f <= m_fTimeLabor)
        {
            m_WndTexture.gameObject.SetActive(false);
            m_LabelMusicName.gameObject.SetActive(false);
            m_LabelSinger.gameObject.SetActive(false);

            foreach (GameObject objCur in m_Difficute)
            {
                objCur.SetActive(false);
            }
        }

        // The activeSelf check makes the effect root hide only once.
        if ((1.1f <= m_fTimeLabor) && (m_WndFxRoot.activeSelf))
        {
            m_WndFxRoot.SetActive(false);
        }
    }

    public void OnInitMusicInfo(string name)
    {
        // name is the current music ID passed by OnInit; a missing texture hides the cover rather
        // than leaving the old image.
        Texture2D tex = IResourceManager.GetInstance().GetTexture("SoundInfo/image/" + name);

        if (null != tex)
        {
            m_WndTexture.gameObject.SetActive(true);
            m_WndTexture.mainTexture = tex;
        }
        else
        {
            m_WndTexture.gameObject.SetActive(false);
        }

        CMusicDescription Description = CMusicManager.GetInstance().GetCurMusicDescription();
        int nBpm = Description._Bpm;

        // BPM is split into digit sprites: 128 gives 1, 2 and 8, while 95 hides the hundreds
        // sprite and shows 9 and 5.
        if (100 <= nBpm)
        {
            int nBpm0 = nBpm / 100; ;
            nBpm -= nBpm0 * 100;
            int nBpm1 = nBpm / 10;
            int nBpm2 = nBpm % 10;

            m_BPM0.spriteName = nBpm0.ToString();
            m_BPM1.spriteName = nBpm1.ToString();
            m_BPM2.spriteName = nBpm2.ToString();
        }
        else
        {
            int nBpm1 = nBpm / 10;
            int nBpm2 = nBpm % 10;

            m_BPM1.spriteName = nBpm1.ToString();
            m_BPM2.spriteName = nBpm2.ToString();

            m_BPM0.gameObject.SetActive(false);

        }
    }

    void OnInit()
    {
        m_fTimeLabor = 0.0f;

        // 初始化 星星
        int nPower = 1;
        // MusicLevel defaults to 1, which falls to the normal branch below, when the property is
        // absent.
        int nMusicLevel = IHelp.GetSceneManager().GetSceneNetProperty().GetInt("MusicLevel", 1);
        CMusicDescription Description = CMusicManager.GetInstance().GetCurMusicDescription();

        OnInitMusicInfo(CRoot.GetInstance().GetDanceManager().GetCurMusicID().ToString());

        /////////////////////////////////////////////////////////////////
        // Difficute首先全部隐藏
        for (int i = 0, len = m_Difficute.Length; i < len; i++)
        {
            CMiscHelp.SetActive(m_Difficute[i], false);
        }
        // Classic key mode takes precedence over MusicLevel: no tag is shown and the stars come
        // from the BPM through GetClassicalKeyStarCount. Otherwise 0 is easy (tag 0), 2 is hard
        // (tag 2) and any other value is normal (tag 1).
        if (ZaldaDor.DanceMode.ENUM_KEY_MODE.KEY_MODE_CLASSICS == ZaldaDor.DanceMode.CDanceModeManager.KeyMode)
        {
            // 隐藏 难度标识
            CMiscHelp.SetActive(m_Difficute[1], false);

            nPower = CMusicManager.GetInstance().GetClassicalKeyStarCount(Description._Bpm);
        }
        else if (0 == nMusicLevel)
        {
            // 显示 难度标识
            CMiscHelp.SetActive(m_Difficute[0], true);

            nPower = Description._StarEasy;
        }
        else if (2 == nMusicLevel)
        {
            // 显示 难度标识
            CMiscHelp.SetActive(m_Difficute[2], true);

            nPower = Description._StarHard;
        }
        else
        {
            // 显示 难度标识
            CMiscHelp.SetActive(m_Difficute[1], true);

            nPower = Description._StarNormal;
        }
        /////////////////////////////////////////////////////////////////


        /////////////////////////////////////////////////////////////////
        // 星级是否可见
        for (int i = 0; i < m_SpritStars.Length; i++)
        {
            bool bVisi = (nPower > i) ? true : false;

            m_SpritStars[i].SetActive(bVisi);
        }
        /////////////////////////////////////////////////////////////////

        m_LabelMusicName.text = Description._MusicName;
        m_LabelSinger.text = Description._Singer;

        // The dash goes 6 units left of the singer text: x = label x − drawn width − 6, so 200 −
        // 80 − 6 = 114.
        float fSingerWidth = CFontHelp.GetDrawPixelWidth(m_LabelSinger);

        if (null != m_SingerDash)
        {
            Vector3 vecDash = m_SingerDash.localPosition;

            vecDash.x = m_LabelSinger.transform.localPosition.x - fSingerWidth - 6;
            m_SingerDash.localPosition = vecDash;
        }
    }
}
