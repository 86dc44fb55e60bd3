/*
 * Loads stage-scene and waiting-room entries from the danceSceneCfg text resource into two lists
 * and answers index and id lookups on them. The private constructor queues the load through
 * PushTask. OnLoad then sorts each XML element: a non-negative id makes it a dance scene, and
 * otherwise a non-negative waitingroom value makes it a waiting room. Lookups return fallbacks
 * such as 0, "", -1 or the 2000 entry instead of throwing on a bad index, including while the
 * lists are still empty.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Localization;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// 加载場景相關資訊
    /// </summary>
    public class DanceSceneManager : ITextBase
    {
        /// <summary>
        /// (出歌)舞台場景資訊
        /// </summary>
        internal class DanceSceneNode
        {
            /// <summary>
            /// 場景編號
            /// </summary>
            public int SceneID;
            /// <summary>
            /// 場景名稱
            /// </summary>
            public string SceneName;
            /// <summary>
            /// 場景預覽圖檔路徑
            /// </summary>
            public string ImagePath;
            /// <summary>
            /// 标记是否归属于聊天场景中
            /// </summary>
            public int CanUseInChatRoom;

            /// <summary>
            /// 建構元
            /// </summary>
            public DanceSceneNode()
            {
                // These defaults mark an unset node: id -1, empty strings, and not usable in chat
                // rooms.
                SceneID = -1;
                SceneName = "";
                ImagePath = "";
                CanUseInChatRoom = 0;
            }
        } //Class end

        private static DanceSceneManager s_Instance = null;

        private List<DanceSceneNode> m_DanceSceneList;

        /// <summary>
        /// Waiting-room entries; their SceneID comes from the waitingroom value, not from id.
        /// </summary>
        private List<DanceSceneNode> m_WaitingRoomList;

        /// <summary>
        /// 取得管理員的唯一實體
        /// </summary>
        /// <returns>管理員</returns>
        public static DanceSceneManager GetInstance()
        {
            if (s_Instance == null)
                s_Instance = new DanceSceneManager();
            return s_Instance;
        }
        public int GetWaitingRoomCount()
        {
            // An empty list still reports one room, matching the fallback entry for scene 2000 in
            // GetWaitingRoomInfo.
            if (m_WaitingRoomList.Count == 0)
            {
                return 1;
            }

            return m_WaitingRoomList.Count;
        }

        /// <summary>
        /// Instance-level selection, separate from the static ActiveIndex; the constructor starts
        /// it at 0.
        /// </summary>
        public int ActiveWaitingRoomIndex
        {
            get;
            set;
        }
        /// <summary>
        /// Picks uniformly among waiting rooms flagged with CanUseInChatRoom == 1, using
        /// UnityEngine.Random.Range(int, int), which excludes its upper bound. For example, flags
        /// [0, 1, 1] give candidates [1, 2]; Range(0, 2) returns 0 or 1, so the result is index 1
        /// or 2. Returns -1 when no room is flagged.
        /// </summary>
        public int GetRamdonChatRoomIndex()
        {
            List<int> list = new List<int>();
            for (int i = 0; i < m_WaitingRoomList.Count; ++i)
            {
                if (m_WaitingRoomList[i].CanUseInChatRoom == 1)
                    list.Add(i);
            }
            if (list.Count > 0)
                return list[UnityEngine.Random.Range(0, list.Count)];
            return -1;
        }
        public bool IsCurrenChatRoomScene(int index)
        {
            if (index > 0 && index < m_WaitingRoomList.Count)
            {
                return m_WaitingRoomList[index].CanUseInChatRoom == 1;
            }
            return false;
        }
        public int GetWaitingRoomInfo(int index, ref string imagePath, ref string sceneName)
        {
            // An invalid index, or an empty list, yields the fixed fallback: id 2000, its texture
            // path and an empty name.
            if (m_WaitingRoomList.Count == 0 || 0 > index || m_WaitingRoomList.Count <= index)
            {
                imagePath = "Texture/DanceScene/2000";
                sceneName = "";
                return 2000;
            }

            DanceSceneNode waitingRoom = m_WaitingRoomList[index];

            imagePath = waitingRoom.ImagePath;
            sceneName = waitingRoom.SceneName;

            return waitingRoom.SceneID;
        }

        /// <summary>
        /// 取場景數量
        /// </summary>
        /// <returns>場景數量</returns>
        public int GetSceneCount()
        {
            return m_DanceSceneList.Count;
        }

        /// <summary>
        /// 以場景編號查場景於清單中的索引值
        /// </summary>
        /// <param name="sceneID">場景編號</param>
        /// <returns>場景於清單中的索引值</returns>
        public int GetSceneIndex(int sceneID)
        {
            // Linear search that skips null entries; if ids repeat, the first match wins.
            for (int i = 0; i < m_DanceSceneList.Count; ++i)
                if (m_DanceSceneList[i] != null && m_DanceSceneList[i].SceneID == sceneID)
                    return i;
            return -1;
        }

        /// <summary>
        /// 取得場景編號
        /// </summary>
        /// <param name="index">索引值</param>
        /// <returns>場景編號</returns>
        public int GetSceneID(int index)
        {
            if (index < 0 || index >= m_DanceSceneList.Count)
                return 0;
            return m_DanceSceneList[index].SceneID;
        }

        /// <summary>
        /// 取得場景名稱
        /// </summary>
        /// <param name="index">索引值</param>
        /// <returns>場景名稱字串</returns>
        public string GetSceneName(int index)
        {
            if (index < 0 || index >= m_DanceSceneList.Count)
                return "";
            return m_DanceSceneList[index].SceneName;
        }

        /// <summary>
        /// 取得場景名稱
        /// </summary>
        /// <param name="sceneID">場景編號</param>
        /// <returns>場景名稱字串</returns>
        public string GetSceneNameByID(int sceneID)
        {
            // Dance scenes are searched before waiting rooms, so when both lists share an id the
            // dance scene's name is returned.
            for (int i = 0; i < m_DanceSceneList.Count; ++i)
            {
                if (sceneID == m_DanceSceneList[i].SceneID)
                {
                    return m_DanceSceneList[i].SceneName;
                }
            }

            for (int i = 0; i < m_WaitingRoomList.Count; ++i)
            {
                if (sceneID == m_WaitingRoomList[i].SceneID)
                {
                    return m_WaitingRoomList[i].SceneName;
                }
            }

            return "";
        }

        /// <summary>
        /// 取得場景圖檔路徑
        /// </summary>
        /// <param name="index">索引值</param>
        /// <returns>場景圖檔路徑字串</returns>
        public string GetSceneImagePath(int index)
        {
            if (index < 0 || index >= m_DanceSceneList.Count)
                return "";

            return m_DanceSceneList[index].ImagePath;
        }

        /// <summary>
        /// With no modify directory the path passes through unchanged. Otherwise it is rebased
        /// under "Scene/", and a slash is added only when the path has no leading one. For example,
        /// with directory "Test", both "/a/b" and "a/b" become "Scene/Test/a/b".
        /// </summary>
        public string GetModifiedSceneResPath(string rowSceneResPath)
        {
            if (string.IsNullOrEmpty(m_ModifyDirectory))
                return rowSceneResPath;

            if (rowSceneResPath.StartsWith("/"))
                return "Scene/" + m_ModifyDirectory + rowSceneResPath;

            return "Scene/" + m_ModifyDirectory + "/" + rowSceneResPath;
        }

        /// <summary>
        /// OnLoad only appends, so loading again without Clear would add every entry a second time.
        /// </summary>
        public override void Clear()
        {
            if (null != m_DanceSceneList)
                m_DanceSceneList.Clear();
            if (null != m_WaitingRoomList)
                m_WaitingRoomList.Clear();
        }

        /// <summary>
        /// Returns false only when the first node is not an element root. A parse or read error is
        /// logged, entries added before the error stay, and true is still returned.
        /// </summary>
        protected override bool OnLoad(string loadedObj, int userData)
        {
            try
            {

                XmlElement cMusicListElem = null;
                XmlNodeList elemNodeList = null;
                XmlDocument xmlDoc = new XmlDocument();
                if (null != xmlDoc)
                {
                    xmlDoc.LoadXml(loadedObj);
                    cMusicListElem = xmlDoc.FirstChild as XmlElement;
                    elemNodeList = null != cMusicListElem ? cMusicListElem.ChildNodes : null;
                }

                if (null == elemNodeList) { return false; }

                // The root's modified_directory value replaces any ModifyDirectory set earlier.
                m_ModifyDirectory = CMiscHelp.GetXmlElemString(cMusicListElem, "modified_directory");

                for (int i = 0, imax = elemNodeList.Count; i < imax; ++i)
                {
                    XmlElement sceneElem = elemNodeList.Item(i) as XmlElement;
                    if (null == sceneElem) { continue; }
                    int sceneId = CMiscHelp.GetXmlElemInt(sceneElem, "id", -1);
                    string sceneName = CMiscHelp.GetXmlElemString(sceneElem, "name", "");
                    DanceSceneNode sceneInfo = new DanceSceneNode();

                    sceneInfo.SceneID = sceneId;
                    // Names are translated at load time, so the stored SceneName is already
                    // display text.
                    sceneInfo.SceneName = CTextHelp.GetInstance().GetText(sceneName);
                    sceneInfo.ImagePath = CMiscHelp.GetXmlElemString(sceneElem, "imagePath", "");

                    // 对于带有needlocalize属性的，进行特殊处理
                    bool isNeedLocalize = sceneElem.HasAttribute("needLocalize") ? 1 == CMiscHelp.GetXmlElemInt(sceneElem, "needLocalize", 0) : false;
                    if (isNeedLocalize)
                    {
                        sceneInfo.ImagePath = CLocalizationManager.GetLocalizePath(sceneInfo.ImagePath);
                    }

                    // id is checked first: an element with a non-negative id becomes a dance scene
                    // even if it also carries a waitingroom value.
                    if (0 <= sceneId)
                    {
                        m_DanceSceneList.Add(sceneInfo); continue;
                    }

                    // Elements with neither a non-negative id nor a non-negative waitingroom value
                    // are dropped.
                    sceneId = CMiscHelp.GetXmlElemInt(sceneElem, "waitingroom", -1);

                    if (0 <= sceneId)
                    {
                        sceneInfo.SceneID = sceneId;
                        sceneInfo.CanUseInChatRoom = CMiscHelp.GetXmlElemInt(sceneElem, "canUseInChatRoom", 0);

                        m_WaitingRoomList.Add(sceneInfo);
                        continue;
                    }
                } // END For
            }
            catch (Exception e)
            {
                IHelp.GetLogManager().LogFile(e.ToString());
            }

            return true; // Load successfully.
        }

        /// <summary>
        /// Creates both lists and sets ActiveWaitingRoomIndex to 0 before PushTask queues the
        /// config load that OnLoad appends from.
        /// </summary>
        private DanceSceneManager()
        {
            m_DanceSceneList = new List<DanceSceneNode>();
            m_WaitingRoomList = new List<DanceSceneNode>();
            ActiveWaitingRoomIndex = 0;
            m_ModifyDirectory = "";
            PushTask(
                "text/danceSceneCfg",
                0);
        }

        // 编辑器调试模式
        // 这样做的目的是为了加载XML时不用替换文件，
        // 另一种做法是根据修改程序再次进行进行编译，为此可能消耗1~3分钟(根据机器而定)
        // 所以特别为其增加此变量
        private string m_ModifyDirectory = "";
        /// <summary>
        /// Setting this changes GetModifiedSceneResPath results at once, until a later OnLoad
        /// replaces the value.
        /// </summary>
        public string ModifyDirectory
        {
            get
            {
                return m_ModifyDirectory;
            }
            set
            {
                m_ModifyDirectory = value;
            }
        }

        public static bool IsRandomSuccess { get; set; }
        public static bool IsRandomLocal { get; set; }
        private static int s_ActiveIndex = -1;
        /// <summary>
        /// Plain static storage with no change flag, unlike QuickChatConfig.ActiveIndex.
        /// </summary>
        public static int ActiveIndex
        {
            get
            {
                return s_ActiveIndex;
            }
            set
            {
                s_ActiveIndex = value;
            }
        }
    }
}
