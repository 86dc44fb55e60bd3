/*
 * Reads the seat animations of each vehicle from XML text resources and keeps them by item id. The
 * manager singleton loads a vehicle's file on first request and builds a CRoleModelItem_VehicleCfg
 * from its root element. That config makes one CVehicleRoleAnimName per seat element. Callers pick
 * a seat by owner or partner and sex, then ask it for its walk name or a random show pose.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using ZaldaDor.Framework.Resource;

namespace ZaldaDor.Framework.Scene
{
    // The animations of one seat of a vehicle: its walk, and the show poses to pick from
    public class CVehicleRoleAnimName
    {
        public string AnimNameWalk = "";
        /// <summary>
        /// The show pose names from the play attribute, with empty entries dropped.
        /// </summary>
        List<string> m_PlayNames = new List<string>();

        public CVehicleRoleAnimName(XmlElement elem)
        {
            // With no element, the seat keeps an empty walk name and no poses, so callers get
            // empty strings rather than null.
            if (null == elem)
            {
                return;
            }
            AnimNameWalk = elem.GetAttribute("walk");
            // GetAttribute gives an empty string for a missing attribute, and Split turns that
            // into one empty entry that is skipped below; "a,,b" yields a and b.
            foreach (string name in elem.GetAttribute("play").Split(','))
            {
                if (0 < name.Length)
                {
                    m_PlayNames.Add(name);
                }
            }
        }

        // Empty when the seat has no show pose
        public string GetRandomPlayName()
        {
            // The int overload of Range excludes its upper bound, so the index runs from 0 to
            // Count-1.
            return 0 == m_PlayNames.Count ? "" : m_PlayNames[Random.Range(0, m_PlayNames.Count)];
        }
    }

    /// <summary>
    /// The seats of a vehicle, read from "Model/Vehicle/{itemId}": elements maleOwner, femaleOwner,
    /// malePartner and femalePartner with attributes walk and play (names joined by commas).
    /// </summary>
    public class CRoleModelItem_VehicleCfg
    {
        CVehicleRoleAnimName m_MaleOwner, m_FemaleOwner, m_MalePartner, m_FemalePartner;

        public CRoleModelItem_VehicleCfg(XmlElement root)
        {
            // The indexer returns the first child element of that name, or null, which becomes an
            // empty seat.
            m_MaleOwner = new CVehicleRoleAnimName(root["maleOwner"]);
            m_FemaleOwner = new CVehicleRoleAnimName(root["femaleOwner"]);
            m_MalePartner = new CVehicleRoleAnimName(root["malePartner"]);
            m_FemalePartner = new CVehicleRoleAnimName(root["femalePartner"]);
        }

        public CVehicleRoleAnimName GetMaleOwner()
        {
            return m_MaleOwner;
        }

        public CVehicleRoleAnimName GetFemaleOwner()
        {
            return m_FemaleOwner;
        }

        public CVehicleRoleAnimName GetMalePartner()
        {
            return m_MalePartner;
        }

        public CVehicleRoleAnimName GetFemalePartner()
        {
            return m_FemalePartner;
        }
    }

    public class CRoleModelItem_VehicleCfgManager
    {
        Dictionary<int, CRoleModelItem_VehicleCfg> m_Cfgs = new Dictionary<int, CRoleModelItem_VehicleCfg>();
        static CRoleModelItem_VehicleCfgManager s_Instance;

        public static CRoleModelItem_VehicleCfgManager GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new CRoleModelItem_VehicleCfgManager();
            }
            return s_Instance;
        }

        // Read on first use and kept; null for a vehicle without a config
        public CRoleModelItem_VehicleCfg GetVehicleCfg(int itemId)
        {
            CRoleModelItem_VehicleCfg cfg;
            if (!m_Cfgs.TryGetValue(itemId, out cfg))
            {
                // For example, item 5 reads "Model/Vehicle/5".
                string res = "Model/Vehicle/" + itemId;
                TextAsset text = IResourceManager.GetInstance().CreateResource(res, false) as TextAsset;
                if (null != text)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(text.text);
                    // The cached text is dropped once parsed; only the built config is kept.
                    IResourceManager.GetInstance().ClearCache(res);
                    cfg = new CRoleModelItem_VehicleCfg(doc.DocumentElement);
                }
                // A failed load stores null as well, so later calls return null without asking the
                // resource manager again.
                m_Cfgs[itemId] = cfg;
            }
            return cfg;
        }
    }
}
