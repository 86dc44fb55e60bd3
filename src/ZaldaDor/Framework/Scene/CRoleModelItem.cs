/*
 * Describes one worn item by a packed id and owns the GameObject of its model, along with the
 * effects and animation clips a role uses. A CRoleModelItem is made from the id alone. Load later
 * builds its model from a path derived from that id and parents it under the role. SetEnable keeps
 * the shown state whether or not the model exists yet. CRoleEffect keeps effects by id, so adding
 * under a used id destroys the old effect, and it rebuilds jewel effects on the models of worn
 * items. CAnimManager turns clip names into resource paths under one folder.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Framework.Scene
{
    /// <summary>
    /// An item a role wears; its id is sex * 10000000 + category * 100000 + index, and its model
    /// hangs on the role's model.
    /// </summary>
    public class CRoleModelItem
    {
        /// <summary>
        /// Packed id: with sex 1, category 3 and index 12 it is 10300012.
        /// </summary>
        int m_ItemID;
        GameObject m_Model;
        /// <summary>
        /// Kept even while no model exists, so a state set before Load is applied when the model is
        /// built.
        /// </summary>
        bool m_bEnable = true;

        public CRoleModelItem(int itemID)
        {
            m_ItemID = itemID;
        }

        public int GetFullItemID()
        {
            return m_ItemID;
        }

        public int GetCategory()
        {
            // For 10300012, 10300012 / 100000 = 103 and 103 % 100 = 3, so the modulo drops the sex
            // digit.
            return (m_ItemID / 100000) % 100;
        }

        public int GetSexVal()
        {
            return m_ItemID / 10000000;
        }

        public int GetSubModelItemIndex()
        {
            // For 10300012 this gives 12; indexes run from 0 to 99999 so they fit the five digits
            // of the path.
            return m_ItemID % 100000;
        }

        public GameObject GetModel()
        {
            return m_Model;
        }

        public bool IsEnable()
        {
            return m_bEnable;
        }

        public void SetEnable(bool bEnable)
        {
            m_bEnable = bEnable;
            if (null != m_Model)
            {
                m_Model.SetActive(bEnable);
            }
        }

        // Bound to a bone the item follows the skeleton, else it hangs on the role's root.
        public void Load(Transform role, bool bBindBone)
        {
            // An item loads only once, so repeated LoadSubModels calls skip it. Without a role (no
            // body yet) nothing is built, and a later call can try again.
            if (null != m_Model || null == role)
            {
                return;
            }
            // For 10300012 the path is ModelItems/1/03/00012/model; a missing prefab leaves
            // m_Model null.
            m_Model = CMiscHelp.Instantiate(string.Format("ModelItems/{0}/{1:D2}/{2:D5}/model", GetSexVal(), GetCategory(), GetSubModelItemIndex())) as GameObject;
            if (null == m_Model)
            {
                return;
            }
            // When not binding, or when the role has no Bip01 child, the model goes under the
            // role's root.
            Transform bone = bBindBone ? role.Find("Bip01") : null;
            m_Model.transform.parent = null != bone ? bone : role;
            m_Model.transform.localPosition = Vector3.zero;
            m_Model.SetActive(m_bEnable);
        }

        public void OnDestroy(bool bDestroyModel = true)
        {
            // With false the model is left in place, and this item still refers to it.
            if (bDestroyModel && null != m_Model)
            {
                CMiscHelp.Destroy(m_Model);
                m_Model = null;
            }
        }
    }

    /// <summary>
    /// Effects playing on a role by id; the newest is kept apart. Jewel effects hang on the
    /// model items of their categories.
    /// </summary>
    public class CRoleEffect
    {
        System.Collections.Generic.Dictionary<string, GameObject> m_Effects = new System.Collections.Generic.Dictionary<string, GameObject>();
        System.Collections.Generic.List<string> m_JewelEffects = new System.Collections.Generic.List<string>();
        GameObject m_NewEffect;
        ISceneRole m_Role;

        public CRoleEffect(ISceneRole role)
        {
            m_Role = role;
        }

        // Replaces the jewel effects shown before with these.
        public void FlushJwel(System.Collections.Generic.List<CRoleModelItem_JwelData> jewels)
        {
            // Only ids this method added earlier are removed; effects added through Add by other
            // callers stay.
            foreach (string id in m_JewelEffects)
            {
                Remove(id);
            }
            m_JewelEffects.Clear();
            foreach (CRoleModelItem_JwelData data in jewels)
            {
                ZaldaDor.Logic.JewelData jewel = ZaldaDor.Logic.MagicWorkShopConfig.GetInstance().GetJewelDataByJewId(data.m_jewelId);
                // An item with no model yet gets no jewel effect, so FlushJwel must run again
                // after the items load to show it.
                CRoleModelItem item = m_Role.GetModelItem(data.m_catogroy);
                if (null == jewel || null == item || null == item.GetModel())
                {
                    continue;
                }
                GameObject effect = CMiscHelp.Instantiate("effect/role/" + jewel.EffectNme) as GameObject;
                if (null == effect)
                {
                    continue;
                }
                effect.transform.parent = item.GetModel().transform;
                effect.transform.localPosition = Vector3.zero;
                // The id is the effect name, an underscore and the category. The same jewel on two
                // categories gives two effects, while a repeat on one category keeps one.
                string id = jewel.EffectNme + "_" + data.m_catogroy;
                Add(id, effect);
                m_JewelEffects.Add(id);
            }
        }

        public GameObject GetNewEffect()
        {
            return m_NewEffect;
        }

        public void Add(string effectID, GameObject effect)
        {
            // Removing first destroys any effect already under this id, so reusing an id never
            // leaves the old object in the scene.
            Remove(effectID);
            m_Effects[effectID] = effect;
            m_NewEffect = effect;
        }

        public void Remove(string effectID)
        {
            GameObject effect = null;
            if (m_Effects.TryGetValue(effectID, out effect))
            {
                m_Effects.Remove(effectID);
                CMiscHelp.Destroy(effect);
            }
        }

        public void ClearAll()
        {
            // Destroys every effect, jewel ones included, since all of them are also kept in
            // m_Effects.
            foreach (GameObject effect in m_Effects.Values)
            {
                CMiscHelp.Destroy(effect);
            }
            m_Effects.Clear();
            m_JewelEffects.Clear();
            m_NewEffect = null;
        }
    }

    /// <summary>
    /// Animation clips of the roles, under "Model/skeleton/".
    /// </summary>
    public static class CAnimManager
    {
        public static AnimationClip GetAnimClip(string animName)
        {
            return string.IsNullOrEmpty(animName) ? null : Resource.IResourceManager.GetInstance().GetAnimationClip("Model/skeleton/" + animName);
        }

        // Only a clip already loaded; nothing is loaded here.
        public static AnimationClip GetAnimClipCache(string animName)
        {
            Resource.enumResState state = Resource.IResourceManager.GetInstance().GetResState("Model/skeleton/" + animName);
            // A clip counts only when its resource is in memory; a clip still loading or absent
            // gives null.
            return Resource.enumResState.enumResState_InMemory == state ? GetAnimClip(animName) : null;
        }
    }
}
