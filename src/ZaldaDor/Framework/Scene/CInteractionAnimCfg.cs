/*
 * Holds, for one scene at a time, the interaction animation names for each stage point, and tracks
 * whether those animations are loaded. SetSceneID resets the tables and reads the scene's XML
 * config. IsReady is then polled: it retries the config read until the config is available, and
 * afterwards checks every listed animation's load state. Once the config is parsed, all its
 * animation resources are requested at once. GetInteractionAnim maps a point index and a sex to a
 * path below Model/skeleton.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Framework.Scene
{
    public class CInteractionAnimCfg
    {
        /// <summary>
        /// Private, so GetInstance is the only way to get the shared instance; a scene ID of -1
        /// makes GetInteractionAnim return empty until SetSceneID runs.
        /// </summary>
        private CInteractionAnimCfg()
        {
            this.m_cfgIsReady = false;
            this.m_bAllReady = false;
            this.m_sceneID = -1;
            this.m_arrayAnimMale = new Dictionary<int, string>();
            this.m_arrayAnimFeMale = new Dictionary<int, string>();
        }

        public static CInteractionAnimCfg GetInstance()
        {
            if (s_Instance != null)
            {
                return s_Instance;
            }
            s_Instance = new CInteractionAnimCfg();
            return s_Instance;
        }

        /// <summary>
        /// Both flags are reset before ReadCfg, so an earlier scene's readiness never carries over;
        /// if the config is not available yet, IsReady keeps retrying the read.
        /// </summary>
        public void SetSceneID(int nSceneID)
        {
            this.m_arrayAnimMale.Clear();
            this.m_arrayAnimFeMale.Clear();
            this.m_sceneID = nSceneID;
            this.m_cfgIsReady = false;
            this.m_bAllReady = false;
            this.ReadCfg();
        }

		private static string ToFullInteractionAnimName(int sceneID, string animName)
		{
			return string.Format("Model/skeleton/interaction/{0:D}/{1}", sceneID, animName);
		}

		private static string ToModelSkeletonInteractionAnimName(int sceneID, string animName)
		{
			return string.Format("interaction/{0:D}/{1}", sceneID, animName);
		}

		/// <summary>
		/// Returns a path relative to Model/skeleton, e.g. scene 12 with a stored name "hug" gives
		/// "interaction/12/hug"; an unset scene or an unknown point index gives an empty string,
		/// not null.
		/// </summary>
		public string GetInteractionAnim(int ptIndex, bool male)
        {
            Dictionary<int, string> dictionary = male ? this.m_arrayAnimMale : this.m_arrayAnimFeMale;
            string result = null;
            if ((0 <= this.m_sceneID) && dictionary.TryGetValue(ptIndex,out result))
            {
				return ToModelSkeletonInteractionAnimName(this.m_sceneID, result);
            }
            return string.Empty;
        }

        /// <summary>
        /// Readiness comes in three stages: a cached true, then a pending config (retried here, and
        /// false is returned even if this retry completes it), then a check that every male and
        /// female animation is in memory or known not to exist. A missing animation file counts as
        /// finished, so it does not block readiness.
        /// </summary>
        public bool IsReady()
        {
            if (this.m_bAllReady)
            {
                return true;
            }
            if (!this.m_cfgIsReady)
            {
                this.ReadCfg();
                return false;
            }
            bool loadFinish = true;
            string resName = string.Empty;
            Dictionary<int, string>.Enumerator enumrtor = this.m_arrayAnimMale.GetEnumerator();
            enumResState resState;
            while (enumrtor.MoveNext())
            {
                resName = ToFullInteractionAnimName(this.m_sceneID, enumrtor.Current.Value);
                resState = IHelp.GetResManager().GetResState(resName);
                if ((resState != enumResState.enumResState_InMemory) && (resState != enumResState.enumResState_NotExist))
                {
                    loadFinish = false;
                    break;
                }
            }
            if (loadFinish)
            {
                enumrtor = this.m_arrayAnimFeMale.GetEnumerator();
                while (enumrtor.MoveNext())
                {
                    resName = ToFullInteractionAnimName(this.m_sceneID, enumrtor.Current.Value);
                    resState = IHelp.GetResManager().GetResState(resName);
                    if ((resState != enumResState.enumResState_InMemory) && (resState != enumResState.enumResState_NotExist))
                    {
                        loadFinish = false;
                        break;
                    }
                }
            }
            // Caching true makes later calls skip both scans; a false result is recomputed on
            // every call.
            this.m_bAllReady = loadFinish;
            return this.m_bAllReady;
        }

        /// <summary>
        /// Requests the config text; a null result means it is not available yet, and the else
        /// branch decides whether to keep waiting or give up.
        /// </summary>
        private void ReadCfg()
        {
            string res = string.Format("Model/skeleton/interaction/{0:D}/info", this.m_sceneID);
            TextAsset textAsset = IHelp.GetResManager().CreateResource(res) as TextAsset;
            if(null != textAsset)
            {
                // Set before parsing, so IsReady does not retry the read after a parse failure.
                this.m_cfgIsReady = true;
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(textAsset.text);
                    XmlNode root = (doc != null) ? doc.DocumentElement : null;
                    // An XML document without a root element is treated as an empty config that is
                    // ready at once.
                    if (root == null)
                    {
                        this.m_bAllReady = true;
                    }
                    else
                    {
                        int id = -1;
                        string male = null;
                        string female = null;
                        XmlNodeList nodelist = root.ChildNodes;
                        for (int i=0; i<nodelist.Count; ++i)
                        {
                            XmlElement pElement = nodelist.Item(i) as XmlElement;
                            // Entries without a positive id, including the default -1, are
                            // skipped.
                            id = CMiscHelp.GetXmlElemInt(pElement, "id", -1);
                            if(0 < id)
                            {
                                male = CMiscHelp.GetXmlElemString(pElement, "boy", "");
                                if(!string.IsNullOrEmpty(male))
                                {
                                    // Dictionary.Add throws on a repeated id, and the catch below
                                    // then discards the whole config.
                                    this.m_arrayAnimMale.Add(id, male);
                                }

                                female = CMiscHelp.GetXmlElemString(pElement, "girl", "");
                                if(!string.IsNullOrEmpty(female))
                                {
                                    this.m_arrayAnimFeMale.Add(id, female);
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // After any parse error the scene is treated as having no interaction
                    // animations and is reported ready.
                    this.m_bAllReady = true;
                    this.m_arrayAnimMale.Clear();
                    this.m_arrayAnimFeMale.Clear();
                    IHelp.GetLogManager().LogFile("[Warning] Parse Interaction Xml Error : " + this.m_sceneID.ToString());
                }
                finally
                {
                    // Runs after both success and failure: the config text is released from the
                    // cache, and each collected animation is requested so that IsReady can later
                    // find it in memory.
                    textAsset = null;
                    IHelp.GetResManager().ClearCache(res);
                    string resName = null;
                    Dictionary<int, string>.Enumerator enumrtor = this.m_arrayAnimMale.GetEnumerator();
                    while (enumrtor.MoveNext())
                    {
                        resName = ToFullInteractionAnimName(this.m_sceneID,enumrtor.Current.Value);
                        IHelp.GetResManager().CreateResource(resName);
                    }
                    enumrtor = this.m_arrayAnimFeMale.GetEnumerator();
                    while (enumrtor.MoveNext())
                    {
                        resName = ToFullInteractionAnimName(this.m_sceneID, enumrtor.Current.Value);
                        IHelp.GetResManager().CreateResource(resName);
                    }
                }
            }
            else
            {
                // Only a definite not-exist state ends the wait; any other state leaves both flags
                // false, so IsReady calls this method again.
                enumResState resState = IHelp.GetResManager().GetResState(res);
                if(enumResState.enumResState_NotExist == resState)
                {
                    this.m_cfgIsReady = true;
                    this.m_bAllReady = true;
                    IHelp.GetLogManager().LogAuto("[Warning]: Not Exist Interaction Anim Cfg :" + this.m_sceneID);
                }
            }
        }
        

        private int m_sceneID;
        private bool m_cfgIsReady;
        private bool m_bAllReady;
        private Dictionary<int, string> m_arrayAnimMale;
        private Dictionary<int, string> m_arrayAnimFeMale;
        private static CInteractionAnimCfg s_Instance;
    }
}
