/*
 * Manages one UI window identified by a page ID. Its window name, prefab path and script name come
 * from CWndConfig, and its game object lives as a named child of the UI camera. GetUI finds that
 * child by name, InitUI creates it from the prefab when absent and places it at the stored depth,
 * and DestroyUI tears it down. The class also queues parameters for the page and collects
 * animation root objects.
 */
namespace ZaldaDor.Logic
{
    public class CWndBase
    {
        private enumPersonPage m_pageID;
        /// <summary>
        /// Built on first use by GetDescription and cached for the life of this object.
        /// </summary>
        private CWndDescription m_descrip;
        /// <summary>
        /// Parameters handed to the page in FIFO order; each GetCustomParam call consumes one.
        /// </summary>
        private System.Collections.Generic.Queue<CDataArray> m_customParm;
        /// <summary>
        /// Local z of the window under the camera. It is kept so that InitUI applies it to a window
        /// created or found later.
        /// </summary>
        private float m_depthZ;
        private System.Collections.Generic.List<UnityEngine.GameObject> m_animationRoot;
        public CWndBase(enumPersonPage pageID)
        {
            this.m_pageID = pageID;
            this.m_descrip = null;
            this.m_customParm = new System.Collections.Generic.Queue<CDataArray>();
            this.m_depthZ = 0f;
            this.m_animationRoot = new System.Collections.Generic.List<UnityEngine.GameObject>();
        }
        /// <summary>
        /// Looks up the window by its configured name under the UI camera's transform. Returns null
        /// when there is no camera, when the name is empty (the page error is logged), or when the
        /// window doesn't exist yet.
        /// </summary>
        public virtual UnityEngine.GameObject GetUI()
        {
            UnityEngine.Camera camera = IHelp.GetUICamera();
            UnityEngine.GameObject result;
            if (null == camera)
            {
                result = null;
            }
            else
            {
                string wndName = this.GetWndName();
                if (string.IsNullOrEmpty(wndName))
                {
                    CWndController.GetInstance().LogPageError(this.GetWndPageID());
                    result = null;
                }
                else
                {
                    UnityEngine.Transform transform = camera.transform.Find(wndName);
                    result = ((null != transform) ? transform.gameObject : null);
                }
            }
            return result;
        }
        /// <summary>
        /// Returns the existing window or instantiates the prefab. Only a newly created window gets
        /// parented, named, given its script and sent OnPageInit; an existing one just has its
        /// depth reapplied.
        /// </summary>
        public virtual UnityEngine.GameObject InitUI()
        {
            UnityEngine.Camera camera = IHelp.GetUICamera();
            UnityEngine.GameObject result;
            if (null == camera)
            {
                result = null;
            }
            else
            {
                string prefabName = this.GetPrefabName();
                string wndName = this.GetWndName();
                if (string.IsNullOrEmpty(prefabName) || string.IsNullOrEmpty(wndName))
                {
                    CWndController.GetInstance().LogPageError(this.GetWndPageID());
                    result = null;
                }
                else
                {
                    UnityEngine.GameObject gameObject = this.GetUI();
                    if (null == gameObject)
                    {
                        gameObject = (ZaldaDor.Framework.Misc.CMiscHelp.Instantiate(prefabName) as UnityEngine.GameObject);
                        if (null == gameObject)
                        {
                            result = null;
                            return result;
                        }
                        // The parent is set first, so that the local position, rotation and scale
                        // set next overwrite whatever values the reparenting produced.
                        gameObject.transform.parent = camera.transform;
                        gameObject.transform.localPosition = new UnityEngine.Vector3(0f, 0f, this.m_depthZ);
                        gameObject.transform.localRotation = UnityEngine.Quaternion.identity;
                        gameObject.transform.localScale = UnityEngine.Vector3.one;
                        // The object must carry the configured window name, because GetUI finds it
                        // by that name.
                        gameObject.name = wndName;
                        string monoScriptName = this.GetMonoScriptName();
                        if (!string.IsNullOrEmpty(monoScriptName))
                        {
                            IMonoBase iMonoBase = CMonoManager.Create(monoScriptName, gameObject);
                            if (iMonoBase != null)
                            {
                                iMonoBase.OnPageInit();
                            }
                        }
                    }
                    else
                    {
                        gameObject.transform.localPosition = new UnityEngine.Vector3(0f, 0f, this.m_depthZ);
                    }
                    result = gameObject;
                }
            }
            return result;
        }
        /// <summary>
        /// Removes the script, then detaches and destroys the window and drops the prefab from the
        /// resource cache; does nothing if the window isn't found.
        /// </summary>
        public virtual void DestroyUI()
        {
            UnityEngine.GameObject ui = this.GetUI();
            if (null == ui)
            {
                return;
            }
            CMonoManager.Delete(CMonoManager.FindMono(ui.transform));
            // Detaching from the camera first means a later GetUI lookup by name cannot find this
            // object.
            ui.transform.parent = null;
            ZaldaDor.Framework.Misc.CMiscHelp.Destroy(ui);
            IHelp.GetResManager().ClearCache(this.GetPrefabName());
            if (ZaldaDor.Framework.Resource.CUIPkgService.IfEnableUIPkg())
            {
                ZaldaDor.Framework.Resource.CUIPkgService.GetInstance().CloseUIPage((int)this.GetWndPageID());
            }
        }
        public virtual enumPersonPage GetWndPageID()
        {
            return this.m_pageID;
        }
        public string GetWndName()
        {
            return CWndConfig.GetInstance().GetWndName(this.GetWndPageID());
        }
        public string GetPrefabName()
        {
            return CWndConfig.GetInstance().GetPrefabName(this.GetWndPageID());
        }
        public string GetMonoScriptName()
        {
            return CWndConfig.GetInstance().GetScriptName(this.GetWndPageID());
        }
        /// <summary>
        /// Stores the depth for later InitUI calls and moves the window now if it already exists.
        /// </summary>
        public void AdjustWndDepth(float depth)
        {
            this.m_depthZ = depth;
            UnityEngine.GameObject ui = this.GetUI();
            if (null != ui)
            {
                ui.transform.localPosition = new UnityEngine.Vector3(0f, 0f, this.m_depthZ);
            }
        }
        /// <summary>
        /// If the page has no config entry, the CWndDescription constructor defaults are kept.
        /// Later config reloads don't refresh the cached copy.
        /// </summary>
        public CWndDescription GetDescription()
        {
            if (this.m_descrip == null)
            {
                this.m_descrip = new CWndDescription();
                CWndConfig.GetInstance().GetWndDescription(this.GetWndPageID(), ref this.m_descrip);
            }
            return this.m_descrip;
        }
        /// <summary>
        /// Null parameters are dropped, so a null from GetCustomParam means the queue is empty.
        /// </summary>
        public void SetCustomParam(CDataArray param)
        {
            if (param == null)
            {
                return;
            }
            this.m_customParm.Enqueue(param);
        }
        public CDataArray GetCustomParam()
        {
            if (this.m_customParm.Count <= 0)
            {
                return null;
            }
            return this.m_customParm.Dequeue();
        }
        /// <summary>
        /// Adds each object once, skipping any already in the list; GetAnimationRoot returns this
        /// live list.
        /// </summary>
        public void SetAnimationRoot(params UnityEngine.GameObject[] root)
        {
            for (int i = 0; i < root.Length; i++)
            {
                if (!this.m_animationRoot.Contains(root[i]))
                {
                    this.m_animationRoot.Add(root[i]);
                }
            }
        }
        public System.Collections.Generic.List<UnityEngine.GameObject> GetAnimationRoot()
        {
            return this.m_animationRoot;
        }
    }
}
