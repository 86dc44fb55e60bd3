/*
 * Prices, currencies and text keys for the four gift kinds, plus the full-screen gift animations.
 * A localized XML config is parsed into four dictionaries, one per gift, each keyed by gift count.
 * The parse runs once at construction and again on every localization event. GiftResultAdd turns a
 * large enough gift into a queued entry holding an animation path, a duration and a label.
 * OnTryExecuteHead then starts the oldest entry on the UI camera, one at a time, using the static
 * isShow flag to mark that an animation is showing.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Localization;
using ZaldaDor.Framework.XML;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    public class CGiftManager
    {
        public delegate void OnPlayEffect(long id, int giftId, int num);

        /// <summary>
        /// One config row: the count it applies to, the animation duration and the resource path of
        /// the animation.
        /// </summary>
        public class AnimationCfg
        {
            public int count;
            public float time;
            public string path;
            
            /// <summary>
            /// int.Parse throws on text that is not an integer. The time uses the invariant
            /// culture, so "1.5" reads as 1.5 under any locale.
            /// </summary>
            public AnimationCfg(string _cout, string _time,string _path)
            {
                count = int.Parse(_cout);
                time = float.Parse(_time, System.Globalization.CultureInfo.InvariantCulture);
                path = _path;
            }
        }
        /// <summary>
        /// Each dictionary maps a count to its row. CheckAnimateUse and GetDictionaryMinNum search
        /// them by key.
        /// </summary>
        public Dictionary<int, AnimationCfg> m_AnimateDirRose = new Dictionary<int, AnimationCfg>();
        public Dictionary<int, AnimationCfg> m_AnimateDirLily = new Dictionary<int, AnimationCfg>();
        public Dictionary<int, AnimationCfg> m_AnimateDirPerfume = new Dictionary<int, AnimationCfg>();
        public Dictionary<int, AnimationCfg> m_AnimateDirCrystal = new Dictionary<int, AnimationCfg>();
        //动画队列
        LinkedList<CGiftResultInfo> m_AnimateList = new LinkedList<CGiftResultInfo>();

        public OnPlayEffect onPlayEffect = null;
        private string m_strUserName = null;
        private long m_userID = 0;

        private enumGift m_ActiveGift = enumGift.GIFT_NONE;
        /// <summary>
        /// This value is static, so one send count scales the price of every gift kind until
        /// SetSendCount changes it.
        /// </summary>
        static int s_SendCount = 1;//默认数量

        /// <summary>
        /// The result is the unit price times the current send count. For example, roses with a
        /// send count of 3 cost 20 * 3 = 60.
        /// </summary>
        public static int GetGiftPrice(enumGift gift)
        {
            switch (gift)
            {
                case enumGift.GIFT_ROSE:
                    return 20 * s_SendCount;
                case enumGift.GIFT_LILY:
                    return 5 * s_SendCount;
                case enumGift.GIFT_PERFUME:
                    return 8 * s_SendCount;
                case enumGift.GIFT_CRYSTAL://18钻一支水晶花
                    return 18 * s_SendCount;
            }
            // Unknown gifts, GIFT_NONE included, get -1, and that value is not scaled by the send
            // count.
            return -1;
        }

        /// <summary>
        /// Rose is paid in gold and the other three gifts in diamonds. Any other value also falls
        /// back to gold.
        /// </summary>
        public static enumCurrencyType GetCurrencyType(enumGift gift)
        {
            switch (gift)
            {
                case enumGift.GIFT_LILY:
                case enumGift.GIFT_PERFUME:
                case enumGift.GIFT_CRYSTAL:
                    return enumCurrencyType.DIAMOND;
                case enumGift.GIFT_ROSE:
                    return enumCurrencyType.GOLD;
            }
            return enumCurrencyType.GOLD;
        }

        /// <summary>
        /// Looks up the localized text for the key that GetGiftPropName returns. An unknown gift
        /// passes an empty key.
        /// </summary>
        public static string GetGiftTextName(enumGift gift)
        {
            string strName = GetGiftPropName(gift);
          return  CTextHelp.GetInstance().GetText(strName);
        }

        public static string GetGiftPropName(enumGift gift)
        {
            switch (gift)
            {
                case enumGift.GIFT_ROSE:
                    return "RoseCount";
                case enumGift.GIFT_LILY:
                    return "LilyCount";
                case enumGift.GIFT_PERFUME:
                    return "PerfumeCount";
                case enumGift.GIFT_CRYSTAL:
                    return "CrystalCount";
            }
            return string.Empty;
        }

        static CGiftManager s_Instance = null;
        /// <summary>
        /// Set to true by OnTryExecuteHead when an animation starts. While it stays true, no
        /// further queued entry is started.
        /// </summary>
        public static bool isShow = false;
        public static CGiftManager GetInstance()
        {
            if (s_Instance != null)
                return s_Instance;

            s_Instance = new CGiftManager();
            return s_Instance;
        }

        /// <summary>
        /// LoadCfg is registered as a localization watcher so the animation table is rebuilt for
        /// the new language. It is also called directly with a null event so the table exists right
        /// away.
        /// </summary>
        CGiftManager()
        {
            m_strUserName = string.Empty;
            m_userID = 0;
            m_ActiveGift = enumGift.GIFT_NONE;

            //加载动画路径
            CLocalizationManager.AddWatcher(new IEventDispatcher.OnEventCallBack(LoadCfg));

            LoadCfg(null);
        }
        /// <summary>
        /// 读取动画配置
        /// </summary>
        /// <param name="evt"></param>
        void LoadCfg(IEventBase evt)
        {
            // The config path is resolved through the localization manager, so the language
            // variant of the file is read.
            string cfgPath = CLocalizationManager.GetLocalizePath(@"Config/GiftAniCfg");//除了资源路径替换之外 本地化资源还会有其它的本地化文件 _TW,_EN之类
            TextAsset text =  IResourceManager.GetInstance().CreateResource(cfgPath, false) as TextAsset;
            // A missing asset is only logged. The text.text read below then throws inside the try,
            // so the dictionaries keep their previous contents.
            if (null == text)
            {
                IHelp.GetLogManager().Log("[Error]:Can't Load GuildeConfig File!");
            }

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external resources referenced from the XML are not fetched.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(text.text);
                XmlNode root = xmlDoc.SelectSingleNode("root");
                XmlNodeList listNode = root.ChildNodes;

                // Clearing happens only after the document has parsed and the root has been found.
                // A file that fails to load therefore leaves the old tables intact.
                m_AnimateDirRose.Clear();
                m_AnimateDirLily.Clear();
                m_AnimateDirPerfume.Clear();
                m_AnimateDirCrystal.Clear();

                foreach (XmlNode child in listNode)
                {
                    XmlElement nod = child as XmlElement;

                    // The id attribute of each child of root picks the dictionary: "rose", "lily",
                    // "perfume" or "crystal". Any other id has its rows read and then dropped.
                    string id = nod.GetAttribute("id").ToString();

                    XmlNodeList listn = nod.ChildNodes;

                    for (int i = 0; i < listn.Count; i++)
                    {
                        // Every child of a gift element is cast to XmlElement and must carry num,
                        // Time and AniPath.
                        string num = ((XmlElement)listn[i]).GetAttribute("num").ToString();
                        string time = ((XmlElement)listn[i]).GetAttribute("Time").ToString();
                        string path = ((XmlElement)listn[i]).GetAttribute("AniPath").ToString();

                        switch (id)
                        {
                            case "rose":
                                {
                                    AnimationCfg cfg = new AnimationCfg(num, time,path);
                                    // Dictionary.Add throws on a repeated num. The empty catch
                                    // then ends parsing, so rows read before that point stay and
                                    // later rows are skipped.
                                    m_AnimateDirRose.Add(int.Parse(num), cfg);
                                }
                                break;
                            case "lily":
                                {
                                    AnimationCfg cfg = new AnimationCfg(num, time, path);
                                    m_AnimateDirLily.Add(int.Parse(num), cfg);
                                } 
                                break;
                            case "perfume":
                                {
                                    AnimationCfg cfg = new AnimationCfg(num,time,path);
                                    m_AnimateDirPerfume.Add(int.Parse(num), cfg);
                                }
                                break;
                            case "crystal":
                                {
                                    AnimationCfg cfg = new AnimationCfg(num, time, path);
                                    m_AnimateDirCrystal.Add(int.Parse(num), cfg);
                                }
                                break;
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // The cached asset is released whether or not parsing succeeded.
                IResourceManager.GetInstance().ClearCache(cfgPath);
            }
        }
        /// <summary>
        /// 尝试执行头部播放
        /// </summary>
        /// <returns></returns>
        public bool OnTryExecuteHead()
        {
            //  播放队列不为空 且没有播放  播放动画换场景就结束 否则会回调用
            if (isShow == false && m_AnimateList.Count != 0)
            {
                // Animations start only in the waitingroom and personal levels. In any other level
                // the queue is kept for a later call.
                if (CLevelManager.GetInstance().IsLevel("waitingroom") || CLevelManager.GetInstance().IsLevel("personal"))
                {
                    Camera uiCamera = IHelp.GetUICamera();
                    if (null == uiCamera)
                        return false;
                    CGiftResultInfo info = m_AnimateList.First.Value;
                    // The entry leaves the queue before the component check, so an entry is
                    // dropped when no uiGiftCheck is found.
                    m_AnimateList.RemoveFirst();

                    // An existing "Charm props" object under the UI camera is reused. A new one is
                    // instantiated from this entry's Animate path only when none exists.
                    Transform propObjTrans = uiCamera.transform.Find("Charm props");
                    if (null == propObjTrans)
                    {
                        GameObject propObj = CMiscHelp.Instantiate(info.Animate) as GameObject;
                        propObj.transform.parent = uiCamera.transform;
                        // The object is placed at the camera's local origin, pulled 200 units
                        // forward on z, with unit scale and no rotation.
                        propObj.transform.localPosition = new Vector3(0, 0, -200);
                        propObj.transform.localScale = Vector3.one;
                        propObj.transform.localRotation = Quaternion.identity;
                        propObj.name = "Charm props";

                        propObjTrans = propObj.transform;
                    }
                   
                    uiGiftCheck uiGift = propObjTrans.GetComponent<uiGiftCheck>();
                    // Without a uiGiftCheck component the method returns false and isShow is left
                    // unchanged.
                    if(null == uiGift)
                    {
                        return false;
                    }
                    // isShow is set before Init, so further calls return false while this
                    // animation is marked as showing.
                    isShow = true;
                    uiGift.Init(info);
                    return true;
                }
            }
            return false;
        }

        public void SetTarget(string userName, long userID) { m_strUserName = userName; m_userID = userID; }
        public string GetTargetName() { return m_strUserName; }


        public void SetActiveGift(enumGift gift)
        {
            m_ActiveGift = gift;
        }

        public enumGift GetActiveGift() { return m_ActiveGift; }

        /// <summary>
        /// No range check is made. A count of 0 makes every known gift price 0.
        /// </summary>
        public void SetSendCount(int newCount) { s_SendCount = newCount; }
        public int GetSendCount() { return s_SendCount; }

        public long GetTargetUserID() { return m_userID; }

        /// <summary>
        /// 赠送礼物
        /// </summary>
        /// <param name="type">发送礼物类型1代表自己赠送给别人2代表别人赠送给自己</param>
        /// <param name="userid">userid</param>
        /// <param name="userName">昵称</param>
        /// <param name="giftid">礼物枚举</param>
        /// <param name="num">数量</param>
        public void GiftResultAdd(int type, long userid, string userName, int giftid, int num)
        {
            // 鲜花满屏飞舞
            if (num < CMiscConfig.GetInstance().GetInt("Gift_FullScreen_Effect", 99))
            {
                // Counts below the Gift_FullScreen_Effect setting queue nothing; the setting
                // defaults to 99 when unset. With that default, 98 roses return here and 99
                // continue.
                return;
            }

            string Animate = "";
            float animateTime = 0.0f;
            string giftName = "";
            switch ((enumGift)giftid)
            {
                case enumGift.GIFT_ROSE:
                    {
                        Animate = CheckAnimateUse(m_AnimateDirRose, num, out animateTime);
                        giftName = CTextHelp.GetInstance().GetText("RoseCount");
                    }
                    break;
                case enumGift.GIFT_LILY:
                    {
                        Animate = CheckAnimateUse(m_AnimateDirLily, num, out animateTime);
                        giftName = CTextHelp.GetInstance().GetText("LilyCount");
                    }
                    break;
                case enumGift.GIFT_PERFUME:
                    {
                        Animate = CheckAnimateUse(m_AnimateDirPerfume, num, out animateTime);
                        giftName = CTextHelp.GetInstance().GetText("PerfumeCount");
                    }
                    break;
                case enumGift.GIFT_CRYSTAL:
                    {
                        Animate = CheckAnimateUse(m_AnimateDirCrystal, num, out animateTime);
                        giftName = CTextHelp.GetInstance().GetText("CrystalCount");
                    }
                    break;
                default:
                    break;
            }
            // Nothing is queued when no animation matches the count, for an unknown gift id, or
            // when the gift name's text is empty.
            if ("" == Animate || giftName == "")
                return;
            CGiftResultInfo info = new CGiftResultInfo();
            info.aniTime = animateTime;
            info.Animate = Animate;
            // type decides whether the player or the other user comes first in the label; see
            // GetShowLabelByInfo.
            info.ShowLabel = GetShowLabelByInfo(type, userid, userName, giftName, num);
            // Entries are appended at the tail, and OnTryExecuteHead takes them from the head, so
            // animations play in arrival order.
            m_AnimateList.AddLast(info);
        }

        /// <summary>
        /// Both branches fill the same "gift_showLabel" format with four arguments. For type 1 the
        /// "playerCall" text is argument 0 and userName is argument 1. For any other type the two
        /// are swapped. The gift name and count follow as arguments 2 and 3.
        /// </summary>
        string GetShowLabelByInfo(int type, long userid, string userName, string giftName, int num)
        {
            string showLabel = "";
            if (type == 1)
            {
                showLabel = string.Format(CTextHelp.GetInstance().GetText("gift_showLabel"),
                                    CTextHelp.GetInstance().GetText("playerCall"),
                                    userName,
                                    giftName,
                                    num);
            }
            else
            {
                showLabel = string.Format(CTextHelp.GetInstance().GetText("gift_showLabel"),
                                    userName,
                                    CTextHelp.GetInstance().GetText("playerCall"),
                                    giftName,
                                    num);
            }
            return showLabel;
        }

        /// <summary>
        /// 获取最小礼物数量
        /// </summary>
        /// <param name="gifttype">礼物类型</param>
        /// <returns></returns>
        public int GetMinGiftNum(enumGift gifttype)
        {
            // Returns the smallest configured count for the gift. An unknown gift, or one with no
            // rows, gives -1.
            int num = -1;
            switch (gifttype)
            {
                case enumGift.GIFT_CRYSTAL:
                    {
                        num = GetDictionaryMinNum(m_AnimateDirCrystal);
                    }
                    break;
                case enumGift.GIFT_LILY:
                    {
                        num = GetDictionaryMinNum(m_AnimateDirLily);
                    }
                    break;
                case enumGift.GIFT_PERFUME:
                    {
                        num = GetDictionaryMinNum(m_AnimateDirPerfume);
                    }
                    break;
                case enumGift.GIFT_ROSE:
                    {
                        num = GetDictionaryMinNum(m_AnimateDirRose);
                    }
                    break;
                default:
                    break;
            }
            return num;
        }

        /// <summary>
        /// The first key seeds the minimum and every smaller or equal key replaces it. For keys
        /// 520, 99, 999 the result is 99. An empty dictionary returns -1.
        /// </summary>
        private int GetDictionaryMinNum(Dictionary<int, AnimationCfg> animateDir)
        {
            int num = -1;
            bool check = true;
            foreach (var item in animateDir.Keys)
            {
                if (check == true)
                {
                    num = item;
                    check = false;
                }
                else if (num >= item)
                {
                    num = item;
                }
            }
            return num;
        }

        /// <summary>
        /// Runs the same lookup as GiftResultAdd but skips the full-screen threshold and the name
        /// check. GIFT_NONE and unknown values return an empty path and a time of 0.
        /// </summary>
        public string GetEffectPath(enumGift giftType, int num, out float _animateTime)
        {
            string Animate = "";
            float animateTime = 0.0f;
            switch (giftType)
            {
                case enumGift.GIFT_ROSE:
                    {
                        Animate = CheckAnimateUse(m_AnimateDirRose, num, out animateTime);
                    }
                    break;
                case enumGift.GIFT_LILY:
                    {
                        Animate = CheckAnimateUse(m_AnimateDirLily, num, out animateTime);
                    }
                    break;
                case enumGift.GIFT_PERFUME:
                    {
                        Animate = CheckAnimateUse(m_AnimateDirPerfume, num, out animateTime);
                    }
                    break;
                case enumGift.GIFT_CRYSTAL:
                    {
                        Animate = CheckAnimateUse(m_AnimateDirCrystal, num, out animateTime);
                    }
                    break;
                case enumGift.GIFT_NONE:
                default:
                    break;
            }
            _animateTime = animateTime;
            return Animate;
        }

        /// <summary>
        /// Keys are visited in the dictionary's enumeration order, and the first key at or above
        /// num is taken. With keys 99, 520, 999 in that order, num 300 selects 520. A num above
        /// every key leaves key at -1.
        /// </summary>
        public string CheckAnimateUse(Dictionary<int, AnimationCfg> animateDir, int num, out float _animateTime)
        {
            string Animate = "";
            int key = -1;
            _animateTime = 0.0f;
            foreach (var item in animateDir.Keys)
            {
                if (num <= item)
                {
                    key = item;
                    break;
                }
            }
            // With no match the path stays empty and the time stays 0, and callers treat the empty
            // path as "no animation".
            if (key != -1)
            {
                Animate = animateDir[key].path;
                _animateTime = animateDir[key].time;
            }
            return Animate;
        }
    }
}
