/*
 * A dancer role built on the scene object. It picks its body prefab and default animations by the
 * Sex net property, keeps one worn item per category, and owns a CRoleEffect for its effects. Worn
 * items come from net properties named Equip plus the category. WearSubModel records an item and,
 * unless it is a try-on, writes that property; LoadSubModels builds every item's model under the
 * body. The body must exist before items load, so SubmitToScene loads them again once the body is
 * built. An entrance animation requested by flag plays on the next submit, and OnUpdate clears its
 * playing flag when the animation stops.
 */
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Framework.Scene
{
    /// <summary>
    /// A dancer: a boy or girl body with the worn items (sub-models) on it, effects played on it,
    /// and the scene point it stands at. The server names a worn item in the net property
    /// s_EuqipWords + category.
    /// </summary>
    public class ISceneRole : ISceneBaseObj
    {
        /// <summary>
        /// Prefix of the net property keys of worn items; category 3 uses the key Equip3.
        /// </summary>
        public static string s_EuqipWords = "Equip";

        /// <summary>
        /// Keyed by category, so a role wears at most one item per category.
        /// </summary>
        Dictionary<int, CRoleModelItem> m_ModelItems = new Dictionary<int, CRoleModelItem>();
        CRoleEffect m_RoleEffect;
        /// <summary>
        /// While set, OnAfterAnimUpdate moves the role onto this transform every step.
        /// </summary>
        Transform m_AttachTransform;
        bool m_bBindBone = false;
        bool m_bNeedPlayEnterRoomAnim = false;
        bool m_bPlayingEnterRoomAnim = false;

        public ISceneRole()
        {
            m_RoleEffect = new CRoleEffect(this);
        }

        public override enumSceneObjType GetObjType()
        {
            return enumSceneObjType.SCENE_OBJ_ROLE;
        }

        public int GetSex()
        {
            // 0 means a boy; any other value loads the girl body and animations.
            return GetNetProperty().GetInt("Sex", 0);
        }

        public ServerSceneObjType GetServerType()
        {
            return (ServerSceneObjType)GetNetProperty().GetInt("ServerType", (int)ServerSceneObjType.Type_Player);
        }

        public override string GetIdleAnimName()
        {
            string idle = base.GetIdleAnimName();
            // The sex-based default applies only when no idle name was set through SetIdleAnim.
            return null != idle ? idle : (0 == GetSex() ? "misc/boy/B_Stand" : "misc/girl/G_Stand");
        }

        // Next time to play a relax animation; a role playing its entrance waits a second more.
        public float GetNextRalaxTime(float fNext)
        {
            return m_bPlayingEnterRoomAnim ? fNext + 1f : fNext;
        }

        public void LoadRoleModel()
        {
            LoadFromPrefab(0 == GetSex() ? "Model/boy/boy" : "Model/girl/girl");
            // The body is not built yet, so the items are only recorded here. Their loads return
            // without a body, and SubmitToScene loads them later.
            ResumeSubModels();
        }

        // A role reloads the model of its sex, which one never loaded has no prefab path for yet.
        public override void Reload()
        {
            Destroy();
            LoadRoleModel();
        }

        public void WearSubModel(int itemID)
        {
            WearSubModel(itemID, false, false);
        }

        public void WearSubModel(int itemID, bool bLoadNow)
        {
            WearSubModel(itemID, bLoadNow, false);
        }

        // The category is the item id's hundred-thousands digits; a try-on is not told to the server.
        public void WearSubModel(int itemID, bool bLoadNow, bool bTryOn)
        {
            // Zero and negative ids are ignored.
            if (0 >= itemID)
            {
                return;
            }
            CRoleModelItem item = new CRoleModelItem(itemID);
            CRoleModelItem old = null;
            if (m_ModelItems.TryGetValue(item.GetCategory(), out old))
            {
                // The model of the item worn before in this category is destroyed; its entry is
                // replaced on the next line.
                old.OnDestroy();
            }
            m_ModelItems[item.GetCategory()] = item;
            if (!bTryOn)
            {
                // For 10300012 this sets Equip3 to 10300012.
                GetNetProperty().SetInt(s_EuqipWords + item.GetCategory(), itemID);
            }
            if (bLoadNow)
            {
                // Loads all worn items; items already loaded are skipped by their own guard.
                LoadSubModels();
            }
        }

        // A suit is worn as the item of its suit category.
        public void WearSuit(int suitID)
        {
            WearSubModel(suitID, true);
        }

        public int GetWearSuitID()
        {
            // The default suit category is checked before the dress one; a result of 0 means no
            // suit is worn.
            foreach (enumModelCategory category in new enumModelCategory[] { enumModelCategory.CategorySuitDefault, enumModelCategory.CategorySuitDress })
            {
                CRoleModelItem suit = GetModelItem((int)category);
                if (null != suit)
                {
                    return suit.GetFullItemID();
                }
            }
            return 0;
        }

        public void TakeOffSuit(int suitID)
        {
            TakeOffModel(suitID);
        }

        public void TakeOffModel(int itemID)
        {
            CRoleModelItem item = new CRoleModelItem(itemID);
            CRoleModelItem worn = GetModelItem(item.GetCategory());
            // Only this exact item is taken off; a different item in the same category stays worn.
            if (null != worn && worn.GetFullItemID() == itemID)
            {
                worn.OnDestroy();
                m_ModelItems.Remove(item.GetCategory());
            }
        }

        // Wears again what the server says the role wears.
        public void ResumeSubModels()
        {
            // With no keys the loop does nothing, and the items already recorded still load.
            foreach (string key in GetNetProperty().GetKeys() ?? new List<string>())
            {
                if (key.StartsWith(s_EuqipWords))
                {
                    // Try-on mode keeps the loop from writing back the property it just read.
                    WearSubModel(GetNetProperty().GetInt(key, 0), false, true);
                }
            }
            LoadSubModels();
        }

        public void LoadSubModels()
        {
            foreach (CRoleModelItem item in m_ModelItems.Values)
            {
                // With no body, GetTransform is null and each item stays unloaded.
                item.Load(GetTransform(), m_bBindBone);
            }
        }

        public CRoleModelItem GetModelItem(int category)
        {
            CRoleModelItem item = null;
            m_ModelItems.TryGetValue(category, out item);
            return item;
        }

        public void EnableModelItem(enumModelCategory category, bool bEnable)
        {
            CRoleModelItem item = GetModelItem((int)category);
            if (null != item)
            {
                item.SetEnable(bEnable);
            }
        }

        public bool IfModelItemEnable(enumModelCategory category)
        {
            CRoleModelItem item = GetModelItem((int)category);
            return null != item && item.IsEnable();
        }

        // Wings are worn on the back.
        public bool IfExistWing()
        {
            return null != GetModelItem((int)enumModelCategory.CategoryBack);
        }

        public void SetModelItemBindBone(bool bBind)
        {
            m_bBindBone = bBind;
        }

        public bool IfExistAnim()
        {
            Animation anim = GetAnimation();
            if (null != anim)
            {
                // Returns on the first state found, so any registered clip counts.
                foreach (AnimationState state in anim)
                {
                    return true;
                }
            }
            return false;
        }

        public void ClearAnimCached()
        {
            Animation anim = GetAnimation();
            if (null == anim)
            {
                return;
            }
            // Names are collected first because removing clips while enumerating the component
            // would change what is being enumerated.
            List<string> names = new List<string>();
            foreach (AnimationState state in anim)
            {
                names.Add(state.name);
            }
            foreach (string name in names)
            {
                anim.RemoveClip(name);
            }
        }

        // The entrance animation plays the next time the role enters the room.
        public void SetNeedPlayEnterRoomAnim(bool bNeed)
        {
            m_bNeedPlayEnterRoomAnim = bNeed;
        }

        public bool GetIsPlayingEnterRoomAnim()
        {
            return m_bPlayingEnterRoomAnim;
        }

        public void PlayChangeItemAnim()
        {
            AnimationClip clip = CAnimManager.GetAnimClip(0 == GetSex() ? "misc/boy/B_Change" : "misc/girl/G_Change");
            if (null != clip)
            {
                // Plays at normal speed with no fade, and the idle loop follows it.
                PlayAnimClip(clip, clip.name, 1f, clip.length, 0f);
            }
        }

        // Stands the role on point N of the scene ("stagePos/posN").
        public void SetScenePoint(int point)
        {
            Transform pointTrans = IHelp.GetSceneManager().GetScenePointTrans(point);
            Transform self = GetTransform();
            // Nothing moves when the point is unknown or the body is missing.
            if (null != pointTrans && null != self)
            {
                self.position = pointTrans.position;
                self.rotation = pointTrans.rotation;
            }
        }

        // The role follows the given transform (a vehicle or a partner) after each animation step.
        public void SetAttachTransform(Transform target)
        {
            m_AttachTransform = target;
        }

        public override void OnAfterAnimUpdate()
        {
            Transform self = GetTransform();
            if (null != m_AttachTransform && null != self)
            {
                // Only the position is copied; the role keeps its own rotation.
                self.position = m_AttachTransform.position;
            }
        }

        public CRoleEffect GetRoleEffect()
        {
            return m_RoleEffect;
        }

        public GameObject GetNewEffect()
        {
            return m_RoleEffect.GetNewEffect();
        }

        // Effects are prefabs under "effect/role/"; a timed effect is removed when its time is up.
        public void PlayEffect(string effectID, enumEffectType type = enumEffectType.enumEffect_Partical, float fTime = 0f)
        {
            GameObject effect = CMiscHelp.Instantiate("effect/role/" + effectID) as GameObject;
            if (null == effect || null == GetTransform())
            {
                return;
            }
            effect.transform.parent = GetTransform();
            effect.transform.localPosition = Vector3.zero;
            // Playing the same id again destroys the previous copy, so only one effect per id is
            // kept.
            m_RoleEffect.Add(effectID, effect);
            if (0f < fTime)
            {
                UnityEngine.Object.Destroy(effect, fTime);
            }
        }

        public void StopEffect(string effectID, enumEffectType type = enumEffectType.enumEffect_Partical)
        {
            m_RoleEffect.Remove(effectID);
        }

        // Members show their membership effect; it follows the "mbship_lv" property.
        public void PlayMemberShipEffect(bool bShow)
        {
            int level = GetNetProperty().GetInt("mbship_lv", 0);
            // Stopping first means false, or a level of 0, leaves no membership effect shown.
            StopEffect("membership");
            if (bShow && 0 < level)
            {
                PlayEffect("membership", enumEffectType.enumEffect_Partical, 0f);
            }
        }

        public override void Destroy()
        {
            // Item models are destroyed, but the items stay in the dictionary without a model, so
            // the next SubmitToScene loads them again.
            foreach (CRoleModelItem item in m_ModelItems.Values)
            {
                item.OnDestroy();
            }
            // Effects are cleared before the body goes, so none stays registered against a
            // destroyed parent.
            m_RoleEffect.ClearAll();
            base.Destroy();
        }

        public override void SubmitToScene()
        {
            base.SubmitToScene();
            if (IsValid() && m_bNeedPlayEnterRoomAnim)
            {
                // Cleared before playing, so the entrance plays only once per request.
                m_bNeedPlayEnterRoomAnim = false;
                AnimationClip clip = CAnimManager.GetAnimClip(0 == GetSex() ? "misc/boy/B_Enter" : "misc/girl/G_Enter");
                if (null != clip)
                {
                    PlayAnimClip(clip, clip.name, 1f, clip.length, 0f);
                    m_bPlayingEnterRoomAnim = true;
                }
            }
            // Runs after the body exists; this is where items recorded before loading get their
            // models.
            LoadSubModels();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            Animation anim = GetAnimation();
            // A missing Animation component also ends the entrance state, so GetNextRalaxTime
            // stops adding its extra second.
            if (m_bPlayingEnterRoomAnim && (null == anim || !anim.isPlaying))
            {
                m_bPlayingEnterRoomAnim = false;
            }
        }
    }
}
