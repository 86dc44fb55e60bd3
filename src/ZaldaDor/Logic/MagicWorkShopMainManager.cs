using System.Collections.Generic;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// State of the magic workshop pages: the pieces being chosen and saved, the handbook's jewel,
    /// the model that previews a cloth's jewel effect, and the flood and upgrade requests.
    /// </summary>
    public class MagicWorkShopMainManager
    {
        public delegate void OnConfirmChooseCloth(bool bConfirmed);

        static MagicWorkShopMainManager s_Instance;
        ISceneRole m_Model;
        CDataModelInt m_CurClothConfigId = new CDataModelInt(0);
        IDataModel m_MaterialCfg = new IDataModel();

        // -1 means nothing is chosen or saved.
        public OnConfirmChooseCloth GetCurCallBack;
        public int GetCurrentServerID = -1;
        public int GetCurrentSavedServerID = -1;
        public int CurrentSavedClothServerID = -1;
        public int CurrentSavedJewelServerID = -1;
        public bool isChooseCloth;
        public ChooseClothType CurrenChooseClothType = ChooseClothType.None;
        public bool RequestRemoveJewel;
        public CDataModelInt HandBookJewelId = new CDataModelInt(-1);
        public CDataModelInt HandBookJewelType = new CDataModelInt(-1);
        public CDataModelBool IsNeedShowHandBookBtn = new CDataModelBool();
        public CDataModelBool bNeedGetMaterialCfg = new CDataModelBool();
        public CDataModelBool IsAlreadyMaxLevel = new CDataModelBool();

        public static MagicWorkShopMainManager GetInstance()
        {
            return s_Instance ?? (s_Instance = new MagicWorkShopMainManager());
        }

        public void SetMagicWorkShopModel(ISceneRole role)
        {
            m_Model = role;
        }

        public ISceneRole GetMagicWorkShopModel()
        {
            return m_Model;
        }

        // Config id of the cloth the model has just put on; the pages watch it.
        public CDataModelInt GetCurrentClothConfigId()
        {
            return m_CurClothConfigId;
        }

        // Dispatched when the upgrade materials of a cloth arrive.
        public IDataModel GetMaterialCfg()
        {
            return m_MaterialCfg;
        }

        public void OnMaterialCfgChanged()
        {
            m_MaterialCfg.Dispatch(new CEventChangeAll());
        }

        // Cloth pieces: permanent (validation at least parm 0) and able to hold a jewel; a second
        // parm of 1 (upgrade) also asks for a jewel already in it.
        public CItemData FiltrateItemData(CItemData itemData, CDataArray parm)
        {
            if (itemData.validation < parm.GetInt(0, 0) || !CShopConfig.GetInstance().CanEmbed_Gem(itemData.configID))
            {
                return null;
            }
            if (1 == parm.GetInt(1, 0) && 0 == itemData.property.GetInt("EmbedGemId", 0))
            {
                return null;
            }
            return itemData;
        }

        // Props: only jewels.
        public int FiltratePropData(int propID, CDataArray parm)
        {
            return null != MagicWorkShopConfig.GetInstance().GetJewelDataByJewId(propID) ? propID : -1;
        }

        // The model puts on the chosen cloth; the pages then show its part.
        public void ChangeCurSelectClothPart(int serverID)
        {
            CItemData item = CItemManager.GetInstance().GetItemByServerId(serverID);
            if (null == item || null == m_Model)
            {
                return;
            }
            m_Model.WearSubModel(item.configID, true, true);
            m_CurClothConfigId.Data = item.configID;
        }

        // Shows the cloth's part and the effect of its jewel; on the flood page a chosen jewel is
        // previewed in its place.
        public void ShowAvatarPart(int serverID, int partId, ChooseClothType type)
        {
            if (null == m_Model)
            {
                return;
            }
            m_Model.EnableModelItem((enumModelCategory)partId, true);
            int jewelId = -1;
            if (ChooseClothType.chooseFloodCloth == type && -1 != CurrentSavedJewelServerID)
            {
                CPropItem prop = CPropManager.GetInstance().GetPropItem(CurrentSavedJewelServerID);
                if (null != prop)
                {
                    jewelId = prop.configID;
                }
            }
            ShowEffectPreview(serverID, jewelId);
        }

        // Shows the effect of a jewel on the cloth's part of the model; -1 shows the jewel the
        // cloth holds.
        public void ShowEffectPreview(int clothServerID, int jewelConfigId)
        {
            CItemData item = CItemManager.GetInstance().GetItemByServerId(clothServerID);
            if (null == m_Model || null == item)
            {
                return;
            }
            CRoleModelItem_JwelData data = new CRoleModelItem_JwelData();
            data.m_jewelId = -1 == jewelConfigId ? item.property.GetInt("EmbedGemId", 0) : jewelConfigId;
            data.m_catogroy = CItemManager.GetInstance().GetPartIDByClothConfigID(item.configID);
            m_Model.GetRoleEffect().FlushJwel(new List<CRoleModelItem_JwelData> { data });
        }

        // Takes the previewed jewel effects off the model.
        public void RestoreMainRoleEffect()
        {
            if (null != m_Model)
            {
                m_Model.GetRoleEffect().ClearAll();
            }
        }

        // Puts a jewel (its server id) into a cloth; 0 takes the jewel out, -1 takes it out with
        // the removal prop.
        public void RequestFlood(int clothServerID, int jewelServerID)
        {
            CDataArray data = new CDataArray();
            data.Push((int)CustomClient.CLIENT_CUSTOMMSG_AVATAR_EMBED_GEM);
            data.Push(clothServerID);
            data.Push(jewelServerID);
            data.Flush();
        }

        public void RequestUpgrade(int clothServerID)
        {
            CDataArray data = new CDataArray();
            data.Push((int)CustomClient.CLIENT_CUSTOMMSG_AVATAR_SYNTHESIS);
            data.Push(clothServerID);
            data.Flush();
        }
    }
}
