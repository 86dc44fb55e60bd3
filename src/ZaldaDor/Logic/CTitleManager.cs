/*
 * Loads title descriptions from the titleCfg text and plays each title's pop-up effect on the UI
 * camera, one at a time. AddTitleAnim either plays an effect at once or queues its id.
 * PlayTitleAnim creates the effect under the camera with a fixed name and schedules
 * RemoveTitleAnim after the configured effect time. RemoveTitleAnim destroys the effect and plays
 * the next queued id. The fixed object name and m_animList are the shared state these calls use to
 * tell whether an effect is showing. The class also opens the title list page and reports the
 * chosen title through changeTilte when that page closes.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Localization;

namespace ZaldaDor.Logic
{
     internal class CTitleManager : ITextBase
     {
         public class CTitleDesc
         {
             public CTitleDesc(int id, int level, string midi, string effect, string texture, string particlePath, int specificTitleTexID)
             {
                 m_id = id;
                 m_level = level;
                 m_midi = midi;
                 m_effect = effect;
                 // The texture path is localized only when it is non-empty; an empty one stays
                 // empty.
                 m_texture = string.IsNullOrEmpty(texture) ? "" : CLocalizationManager.GetLocalizePath(texture);
                 m_titleParticlePath = particlePath;
                 m_specificTitleTexID = specificTitleTexID;

                 m_bEnable = false;
             }

             public string m_midi;              // 弹出时的音频
             public string m_effect;            // 弹出时的动画
             public string m_texture;           // 称号贴图
             
             public int m_id;
             public int m_level;
             public bool m_bEnable;
             public string m_titleParticlePath;
             public int m_specificTitleTexID;
         }
        public delegate void ChangeTitle(int index);
        // 变更称号的消息
        public ChangeTitle changeTilte;
        /// <summary>
        /// Seconds an effect stays up before RemoveTitleAnim runs. It is 2.5 unless the config sets
        /// effectLeng.
        /// </summary>
        private float m_effectTime;
        /// <summary>
        /// Layout values read from the config root element, with defaults 84, 22, 45, 30 and 0.1,
        /// and exposed through the getters below.
        /// </summary>
        private float m_titleWidth;
        private float m_titleHeight;
        private float m_posInScreen;
        private float m_desToDanceTag;
        private float m_desToWaitTag;

        /// <summary>
        /// Passed to changeTilte when the title list page closes.
        /// </summary>
        public int curSeletedTitle;
        // 称号列表
        private List<CTitleDesc> m_titleList;

        // 动画列表
        private List<int> m_animList;

        private static CTitleManager s_intance;
        public static CTitleManager GetInstance()
        {
            if (null == s_intance)
            {
                s_intance = new CTitleManager();
            }
            return s_intance;
        }

        public float GetTitleWidth()
        {
            return this.m_titleWidth;
        }
        public float GetTitleHeight()
        {
            return this.m_titleHeight;
        }
        public float GetTitlePosInScreen()
        {
            return this.m_posInScreen;
        }
        public float GetDesToDanceTag()
        {
            return this.m_desToDanceTag;
        }
        public float GetDesToWaitTag()
        {
            return this.m_desToWaitTag;
        }

        public CTitleDesc GetTitleDescByIndex(int idx)
        {
            if (idx < 0 || idx >= m_titleList.Count)
            {
                return null;
            }

            return m_titleList[idx];
        }

        public int GetTitleCount()
        {
            return this.m_titleList.Count;
        }

        public CTitleDesc GetTitleDescById(int titleId)
        {
            // Linear scan; when the config holds duplicate ids, the first one wins.
            for (int idx = 0; idx < m_titleList.Count; ++idx )
            {
                if(m_titleList[idx]!=null && m_titleList[idx].m_id == titleId)
                {
                    return m_titleList[idx];
                }
            }

            return null;
        }

        public bool IsValidTitle(int titleId)
        {
            // Ids of zero or below mean no title, which covers the -1 that the loader gives a
            // title with no id.
            return titleId > 0;
        }

        private const string TITLE_ANIM_NAME = "TitleManager_Anim";

        public bool PlayTitleAnim(int titleId)
        {
            UnityEngine.Camera camera = CRoot.GetInstance().GetCamera().GetUICamera();

            if (null == camera)
            {
                return false;
            }

            CTitleDesc desc = GetTitleDescById(titleId);
            if (null == desc || string.IsNullOrEmpty(desc.m_effect))
            {
                return false;
            }

            // The effect is parented to the UI camera at local z -6 and named TITLE_ANIM_NAME.
            // That name is how AddTitleAnim and RemoveTitleAnim find the active effect.
            UnityEngine.GameObject titleEffect = CMiscHelp.Instantiate(desc.m_effect) as UnityEngine.GameObject;
            titleEffect.transform.parent = camera.transform;
            titleEffect.transform.localPosition = new UnityEngine.Vector3(0, 0, -6);
            titleEffect.transform.localScale = UnityEngine.Vector3.one;
            titleEffect.transform.localRotation = UnityEngine.Quaternion.identity;
            titleEffect.name = TITLE_ANIM_NAME;
            titleEffect.SetActive(true);
            if (!string.IsNullOrEmpty(desc.m_midi))
            {
                UnityEngine.AudioClip audioClip = IResourceManager.GetInstance().GetAudioClip(desc.m_midi);
                IHelp.GetSoundManager().PlayOnce(audioClip);
            }

            // 异步处理动画
            IHelp.GetEventManager().PushOnce(m_effectTime, RemoveTitleAnim, titleId);

            // By this point RemoveTitleAnim is scheduled m_effectTime seconds ahead, with the
            // title id as user data.
            return true;
        }

        public bool AddTitleAnim(int titleId)
        {
            CTitleDesc desc = GetTitleDescById(titleId);
            if (null == desc || string.IsNullOrEmpty(desc.m_effect))
            {
                return false;
            }

            UnityEngine.Camera camera = CRoot.GetInstance().GetCamera().GetUICamera();

            if (null == camera)
            {
                return false;
            }

            UnityEngine.Transform trans = camera.transform.Find(TITLE_ANIM_NAME);

            // 无正在动态称号，并且无等待状态的动态称号 直接播放
            if (0 == m_animList.Count
                && null == trans)
            {
                return this.PlayTitleAnim(titleId);
            }

            this.m_animList.Add(titleId);

            return true;
        }

        public void OpenTitlePage(int curTitleId)
        {
            UnityEngine.Camera camera = CRoot.GetInstance().GetCamera().GetUICamera();

            if (null == camera)
            {
                return;
            }

            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_TileList);
            UnityEngine.GameObject pwnd = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_TileList);
            uiTitleSeletect tileselect = null != pwnd ? pwnd.GetComponent<uiTitleSeletect>() : null;
            // Init runs only if the delay-bound window carries a uiTitleSeletect component.
            if (null != tileselect)
            {
                tileselect.Init(curTitleId);
            }
        }

        public void OnDestroyUI()
        {
            UnityEngine.Camera camera = CRoot.GetInstance().GetCamera().GetUICamera();
            UnityEngine.Transform titleTran = null != camera ? camera.transform.Find("TileList") : null;
            // The callback fires and the page hides only when a TileList child exists under the UI
            // camera. Unlike the constellation page, the delegate is kept after the call.
            if (null != titleTran)
            {
                if (null != changeTilte)
                {
                    changeTilte(this.curSeletedTitle);
                }
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_TileList);
            }
        }
        
        // 移除称号动画
        public void RemoveTitleAnim(bool firstCall, float fTimeDelta, int userData)
        {
            UnityEngine.Camera camera = CRoot.GetInstance().GetCamera().GetUICamera();

            if (null == camera)
            {
                return;
            }

            UnityEngine.Transform anim = camera.transform.Find(TITLE_ANIM_NAME);

            // userData is not consulted; whatever object holds the fixed name is removed. It is
            // renamed and deactivated first so that a later Find by TITLE_ANIM_NAME, as in
            // AddTitleAnim, no longer sees it.
            if (null != anim)
            {
                anim.gameObject.name = "TitleManager_Anim_waitDestroy";
                anim.gameObject.SetActive(false);
                CMiscHelp.Destroy(anim.gameObject);
            }

            if (0 != m_animList.Count)
            {
                // Takes the oldest queued id, so queued titles play in the order they were added.
                // Each of them schedules the next removal in turn.
                int titleId = m_animList[0];
                m_animList.RemoveAt(0);
                this.PlayTitleAnim(titleId);
            }
        }

        public void ClearAnimList()
        {
            // The queue is emptied first. A RemoveTitleAnim still scheduled from PlayTitleAnim
            // then finds no effect and nothing to play next.
            this.m_animList.Clear();

            UnityEngine.Camera camera = CRoot.GetInstance().GetCamera().GetUICamera();

            if (null == camera)
            {
                return;
            }

            UnityEngine.Transform anim = camera.transform.Find(TITLE_ANIM_NAME);

            if (null != anim)
            {
                anim.gameObject.name = "TitleManager_Anim_waitDestroy";
                anim.gameObject.SetActive(false);
                CMiscHelp.Destroy(anim.gameObject);
            }
        }

        #region Implementation of ITextBase

        public override void Clear()
        {
            if (null != this.m_titleList)
            {
                this.m_titleList.Clear();
            }
        }
       
        protected override bool OnLoad(string loadedObj, int UnUsed)
        {
            try
            {
                XmlDocument document = new XmlDocument();
                // A null resolver keeps XmlDocument from fetching external DTDs or entities while
                // parsing.
                document.XmlResolver = null;
                document.LoadXml(loadedObj);
                loadedObj = null;
                // The titles are the children of the document's first node, which must be an
                // element. Otherwise element is null, the access below throws, and the catch
                // returns false.
                XmlElement element = document != null ? document.FirstChild as XmlElement : null;
                XmlNodeList titleNodes = element.ChildNodes;
                if (titleNodes == null)
                {
                    return false;
                }
                for (int i = 0; i < titleNodes.Count; i++)
                {
                    XmlElement titleEle = titleNodes.Item(i) as XmlElement;
                    // Missing values fall back to id -1, level 0, empty strings and
                    // specificTitleTexID -1. The titleParticleID value supplies the particle path.
                    CTitleDesc title = new CTitleDesc(
                        CMiscHelp.GetXmlElemInt(titleEle, "id", -1),
                        CMiscHelp.GetXmlElemInt(titleEle, "level", 0),
                        CMiscHelp.GetXmlElemString(titleEle, "midi", ""),
                        CMiscHelp.GetXmlElemString(titleEle, "effect", ""),
                        CMiscHelp.GetXmlElemString(titleEle, "texture", ""),
                        CMiscHelp.GetXmlElemString(titleEle, "titleParticleID", ""),
                        CMiscHelp.GetXmlElemInt(titleEle, "specificTitleTexID", -1)
                    );
                    m_titleList.Add(title);
                }
                // These settings are read from the root element, not from a title entry.
                m_effectTime = CMiscHelp.GetXmlElemFloat(element, "effectLeng", 2.5f);
                m_titleWidth = CMiscHelp.GetXmlElemFloat(element, "titleWidth", 84);
                m_titleHeight = CMiscHelp.GetXmlElemFloat(element, "titleHeight", 22);
                m_posInScreen = CMiscHelp.GetXmlElemFloat(element, "posInScreen", 45);
                m_desToDanceTag = CMiscHelp.GetXmlElemFloat(element, "desToDanceTag", 30);
                m_desToWaitTag = CMiscHelp.GetXmlElemFloat(element, "desToWaitTag", 0.1f);
                return true;
            }
            catch
            {
                IHelp.GetLogManager().Log("[Error]:Can't Load titleCfg File!");
                // A failed load leaves no partial title list behind.
                m_titleList.Clear();
            }

            return false;
        }

        #endregion      

        private CTitleManager()
        {
            m_animList = new List<int>();
            m_titleList = new List<CTitleDesc>();

            // Queues the titleCfg text for loading through ITextBase. The list stays empty until
            // OnLoad has parsed that text.
            this.PushTask("text/titleCfg", 0);
        }
    }
}
