/*
 * Places and drives the lobby's display models under this object. Each Update lazily creates a
 * loading effect, then takes one of two paths. While couples are shown, it waits a fixed number of
 * frames, holds both roles hidden until their avatars finish, and then enables and positions them.
 * Otherwise it submits the current shop model, parents it here the first time it turns valid, and
 * ticks its idle actions, showing the loading effect while the model is not ready. The followed
 * pet is then submitted and placed once, and ticked every frame.
 */
using System;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Resource;

using UnityEngine;
public class ScenePersonalMainRole : MonoBehaviour
{
    /// <summary>
    /// Frame counter for the couples path. It must reach max (60) before avatars are checked, and
    /// it resets to 0 whenever couples are not shown.
    /// </summary>
    int index = 0;
    int max = 60;

    GameObject m_LoadingEff = null;
    /// <summary>
    /// True while this script has disabled both couple roles to wait for their avatars, so their
    /// disabled state is not treated as a missing model.
    /// </summary>
    bool m_CouplesHidden = false;
    void Start()
    {
        m_LoadingEff = null;
        //设置站立个数为None
        IdleActionManager.GetInstance().ClearAll();
    }
    void GetEffect()
    {
        if (null == m_LoadingEff)
        {
            // The effect is created inactive, and Update decides when it shows. If the resource
            // fails to load, creation is tried again on the next frame.
            UnityEngine.Object prefab = IResourceManager.GetInstance().CreateResource("Effect/Combine/202/202", false);
            if (null != prefab)
            {
                m_LoadingEff = (GameObject)CMiscHelp.Instantiate(prefab);
                m_LoadingEff.transform.parent = transform;
                m_LoadingEff.name = "LoadingEff";
                // Turns the effect 180 degrees about Y and enlarges it 1.6 times.
                m_LoadingEff.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
                m_LoadingEff.transform.localPosition = new Vector3(0.04f, 0.3f, 0.67f);
                m_LoadingEff.transform.localScale = Vector3.one * 1.6f;
                m_LoadingEff.SetActive(false);
            }
        }
    }
    void Update()
    {
        GetEffect();
        if (shopModel.GetInstance().IfShowCouples())
        {
            ISceneRole showModel1 = shopModel.GetInstance().GetCouples1();
            ISceneRole showModel2 = shopModel.GetInstance().GetCouples2();
            // If either role is missing, or disabled without being held back by this script, the
            // effect is hidden and the frame ends.
            if (null == showModel1 || (!m_CouplesHidden && !showModel1.IsEnable()) ||
               null == showModel2 || (!m_CouplesHidden && !showModel2.IsEnable()))
            {
                CMiscHelp.SetActive(m_LoadingEff, false);
                return;
            }
            CMiscHelp.SetActive(m_LoadingEff, true);
            // Example: with max at 60, the first 60 frames with both roles present only increment
            // index and return.
            if (index < max)
            {
                index++;
                return;
            }
            
            bool bSetRoleInfo1 = false;
            bool bSetRoleInfo2 = false;
            // Both roles stay disabled, with the effect shown, until CAvatarEquipManager reports
            // each avatar done.
            if (!CAvatarEquipManager.GetInstance().IsAvatarDone(showModel1.GetUserId()) ||
               !CAvatarEquipManager.GetInstance().IsAvatarDone(showModel2.GetUserId()))
            {
                CMiscHelp.SetActive(m_LoadingEff, true);
                showModel1.SetEnable(false);
                showModel2.SetEnable(false);
                m_CouplesHidden = true;
                return;
            }

            if (showModel1.IsReady() && showModel2.IsReady())
            {
                showModel1.SetEnable(true);
                showModel2.SetEnable(true);
                m_CouplesHidden = false;

                if (null != showModel1 && showModel1.IsEnable())
                {
                    // A set ModelCouple flag skips SetCoupleModelInfo for that role. Otherwise the
                    // role is placed again on every frame both roles are ready.
                    if (!shopModel.GetInstance().ModelCouple1)
                    {
                        SetCoupleModelInfo(showModel1);
                    }
                    bSetRoleInfo1 = true;
                }
                if (null != showModel2 && showModel2.IsEnable())
                {
                    if (!shopModel.GetInstance().ModelCouple2)
                    {
                        SetCoupleModelInfo(showModel2);
                    }
                    bSetRoleInfo2 = true;
                }

                if (bSetRoleInfo1)
                {
                    if (bSetRoleInfo2)
                    {
                        CMiscHelp.SetActive(m_LoadingEff, false);
                    }
                }
            }
            // The couples path always returns here, so single-model and pet handling never run
            // while couples are shown.
            return;
        }
        index = 0;
        m_CouplesHidden = false;

        ISceneRole showModel = shopModel.GetInstance().GetCurShopModel();
        if (null == showModel || !showModel.IsEnable())
        {
            CMiscHelp.SetActive(m_LoadingEff, false);
            return;
        }

        // Validity is read before SubmitToScene, so the parenting below runs only on the frame
        // submission turns an invalid model valid.
        bool bValid = showModel.IsValid();
        if (showModel.IsReady())
        {
            CMiscHelp.SetActive(m_LoadingEff, false);
            // 这里拿到showmodel的模型发送绑定到场景内操作
            showModel.SubmitToScene();
            bool isValid = showModel.IsValid();

            if (!bValid)
            {
                if (isValid)
                {
                    // 随身物品如果没有选中时候比如宠物，状态也为valid状态
                    showModel.SetName((shopModel.GetInstance().IsMainRoleActive() ? "mainRole" : "roleModel"));
                    showModel.GetTransform().parent = transform;
                    showModel.GetTransform().localPosition = Vector3.zero;
                    showModel.GetTransform().localRotation = Quaternion.identity;

                    showModel.ResetIdleAnim();
                }
            }
            IdleActionManager.GetInstance().OnTick(showModel.GetUserId());

        }
        else
        {
            //如果在魔法工厂洗点界面或者强化界面则不需加载动画
            if (CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_MagicWorkShopFlood) || CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_MagicWorkShopUpgrade))
            {
                return;
            }
            // GetEffect already ran this frame, so an effect is created here only if that attempt
            // failed; this one starts active.
            if (null == m_LoadingEff)
            {
                UnityEngine.Object prefab = IResourceManager.GetInstance().CreateResource("Effect/Combine/202/202", false);
                if (null != prefab)
                {
                    m_LoadingEff = (GameObject)CMiscHelp.Instantiate(prefab);
                    m_LoadingEff.transform.parent = transform;
                    m_LoadingEff.name = "LoadingEff";
                    m_LoadingEff.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
                    m_LoadingEff.transform.localPosition = new Vector3(0.04f, 0.3f, 0.67f);
                    m_LoadingEff.transform.localScale = Vector3.one * 1.6f;
                    m_LoadingEff.SetActive(true);
                }
            }
            else if (!m_LoadingEff.activeSelf)
            {
                m_LoadingEff.SetActive(true);
            }
        }

        // A model that is still loading falls through to here, but a missing or disabled model
        // returned earlier and skips the pet.
        ISceneNpcBase showPet = CPetManager.GetInstance().CurrentFollowedPet;
        if (null != showPet)
        {
            if (!showPet.IsReady())
            {
                return;
            }
            if (!showPet.IsSubmitAlready)
            {
                showPet.SubmitToScene();
                Transform go_tf = showPet.GetTransform();

                // Returning before IsSubmitAlready is set means a pet without a transform is
                // submitted again on the next frame.
                if (null == go_tf)
                {
                    return;
                }

                go_tf.parent = transform;

                go_tf.localPosition = Common.PET_DEFAULT_SHOW_POSITION;
                Vector3 lookAtPos = IHelp.Get3DSceneCamera().transform.position - go_tf.position;
                go_tf.LookAt(lookAtPos);

                // The stand animation path comes from the pet action config for this pet's model
                // ID.
                string animResPath = CPetActionConfig.GetInstance().GetActionResByModelID(showPet.GetModelID(), PetActionType.STAND);
                showPet.SetIdleAnim(animResPath);
                showPet.IsSubmitAlready = true;
            }

            IdleActionManager.GetInstance().OnTick(showPet.GetUserId());
        }

    }

    void SetCoupleModelInfo( ISceneRole showModel)
    {
        if (showModel.IsReady())
        {
            showModel.SubmitToScene();
            bool isValid = showModel.IsValid();

            if (isValid)
            {
                // Names the role by sex, parents it here at a zero local pose, and applies the
                // couple idle animation that the shop model gives for its user ID.
                showModel.SetName((showModel.GetSex() == DMEntity.ENTITY_SEX.SEX_BOY ) ? "coupleNan" : "coupleNv");
                showModel.GetTransform().parent = transform;
                showModel.GetTransform().localPosition = Vector3.zero;
                showModel.GetTransform().localRotation = Quaternion.identity;

                string animPath = shopModel.GetInstance().GetCoupleAnim(showModel.GetUserId());
               
                showModel.SetIdleAnim(animPath);
            }
        }
    }
}
