using System.Collections.Generic;
using ZaldaDor.Framework.Scene;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// The avatar shown on the personal and shop pages: the player's own role, or a try-on model
    /// of either sex wearing the items being tried; and the two models of a couple.
    /// </summary>
    public class shopModel
    {
        static shopModel s_Instance = null;

        ISceneRole m_MaleModel;
        ISceneRole m_FemaleModel;
        ISceneRole m_CurModel;
        ISceneRole m_Couple1;
        ISceneRole m_Couple2;
        long[] m_CoupleIds = new long[2];
        int[] m_CoupleSex = new int[2];
        List<int> m_TriedItems = new List<int>();
        bool m_bAvatarEnable = true;
        long m_TargetUserId = 0;

        public bool ModelCouple1 { get; set; }
        public bool ModelCouple2 { get; set; }

        public static shopModel GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new shopModel();
            }
            return s_Instance;
        }

        // The player whose avatar is shown; the player's own id shows the main role.
        public void SetShowAvatarTarget(long userId)
        {
            m_TargetUserId = userId;
            if (userId == IHelp.GetMainRole().GetUserId())
            {
                SwitchMainRoleModel();
            }
        }

        // Shows or hides the try-on model; the main role is shown by the page it stands on.
        public void SetAvatarEnable(bool bEnable)
        {
            m_bAvatarEnable = bEnable;
            if (null != m_CurModel && m_CurModel != IHelp.GetMainRole())
            {
                m_CurModel.SetVisible(bEnable);
            }
        }

        public bool IfAvatarEnable()
        {
            return m_bAvatarEnable;
        }

        public ISceneRole GetCurShopModel()
        {
            return null != m_CurModel ? m_CurModel : IHelp.GetMainRole();
        }

        public bool IsMainRoleActive()
        {
            return GetCurShopModel() == IHelp.GetMainRole();
        }

        public bool IsActiveMale()
        {
            return 0 == GetCurShopModel().GetSex();
        }

        public void SwitchMainRoleModel()
        {
            Show(IHelp.GetMainRole());
        }

        // The main role shown again as it is dressed, without the items tried.
        public void ResumeMainRole()
        {
            m_TriedItems.Clear();
            SwitchMainRoleModel();
            IHelp.GetMainRole().ResumeSubModels();
        }

        // A try-on model of the sex asked for; bActive shows it.
        public ISceneRole SwitchShowModel(bool bMale, bool bActive)
        {
            ISceneRole model = bMale ? m_MaleModel : m_FemaleModel;
            if (null == model)
            {
                model = CreateModel(bMale ? "shopModelMale" : "shopModelFemale", bMale ? 0 : 1, 0);
                if (bMale)
                {
                    m_MaleModel = model;
                }
                else
                {
                    m_FemaleModel = model;
                }
            }
            if (bActive)
            {
                Show(model);
            }
            return model;
        }

        // Tries an item on the model shown.
        public void AutoPushAndClearUnused(int itemID)
        {
            m_TriedItems.Add(itemID);
            GetCurShopModel().WearSubModel(itemID, true, true);
        }

        public void ClearUnUsedList()
        {
            m_TriedItems.Clear();
            GetCurShopModel().ResumeSubModels();
        }

        public void Destroy()
        {
            DestroyModel(ref m_MaleModel);
            DestroyModel(ref m_FemaleModel);
            m_CurModel = null;
            m_TriedItems.Clear();
            DestroyCoupleModels();
        }

        public void SetCoupleIds(long userId1, int sex1, long userId2, int sex2)
        {
            m_CoupleIds[0] = userId1;
            m_CoupleSex[0] = sex1;
            m_CoupleIds[1] = userId2;
            m_CoupleSex[1] = sex2;
        }

        // Makes the couple's models; they are placed again on the next frame.
        public void SwitchCoupleModel(bool bShow1, bool bShow2)
        {
            DestroyCoupleModels();
            if (bShow1)
            {
                m_Couple1 = CreateModel("coupleModel1", m_CoupleSex[0], m_CoupleIds[0]);
            }
            if (bShow2)
            {
                m_Couple2 = CreateModel("coupleModel2", m_CoupleSex[1], m_CoupleIds[1]);
            }
            ModelCouple1 = false;
            ModelCouple2 = false;
        }

        public bool IfShowCouples()
        {
            return null != m_Couple1 || null != m_Couple2;
        }

        public ISceneRole GetCouples1()
        {
            return m_Couple1;
        }

        public ISceneRole GetCouples2()
        {
            return m_Couple2;
        }

        // The pose each partner of a couple stands in.
        public string GetCoupleAnim(long userId)
        {
            int index = userId == m_CoupleIds[1] ? 1 : 0;
            return 0 == m_CoupleSex[index] ? "misc/boy/B_Couple" : "misc/girl/G_Couple";
        }

        public void DestroyCoupleModels()
        {
            DestroyModel(ref m_Couple1);
            DestroyModel(ref m_Couple2);
        }

        // The try-on models not shown are hidden; the main role keeps its own visibility.
        void Show(ISceneRole model)
        {
            foreach (ISceneRole other in new ISceneRole[] { m_MaleModel, m_FemaleModel })
            {
                if (null != other && other != model)
                {
                    other.SetVisible(false);
                }
            }
            m_CurModel = model;
            if (model != IHelp.GetMainRole())
            {
                model.SetVisible(m_bAvatarEnable);
            }
        }

        static ISceneRole CreateModel(string name, int sex, long userId)
        {
            ISceneRole model = (ISceneRole)IHelp.GetSceneManager().CreateGameObj(name, enumSceneObjType.SCENE_OBJ_ROLE);
            model.GetNetProperty().SetInt("Sex", sex);
            model.SetUserId(userId);
            model.LoadRoleModel();
            return model;
        }

        static void DestroyModel(ref ISceneRole model)
        {
            if (null != model)
            {
                model.Destroy();
                model = null;
            }
        }
    }
}
