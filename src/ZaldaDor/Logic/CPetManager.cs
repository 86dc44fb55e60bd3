using System.Collections.Generic;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// The player's pets as the server lists them, the one following the role and the one picked
    /// on the pet page, whose models show beside the avatar. In the server's pet list (after the
    /// message id): the count, then per pet its id (long), model id, name (wide string), state,
    /// hatch time left, level, star, quality, energy and experience.
    /// </summary>
    public class CPetManager
    {
        public delegate void UpgradeEffect(int type, long petID);
        public delegate void GetMaterial(QualityMaterialType type, long petID);

        // Freeing a pet: the code between renaming and the experience potion.
        const int C_PetRelese = 0x618;

        static CPetManager s_Instance = null;
        List<CPet> m_Pets = new List<CPet>();
        int m_EnergyBuyTimes = 0;
        bool m_ActivePetPending;

        public ISceneNpcBase CurrentFollowedPet { get; set; }
        public ISceneNpcBase CurrentSelectedPetObj { get; set; }
        public long CurrentSelectedPetID { get; set; }
        public long CurrentFollowPetID { get; set; }
        public bool IsDataReady { get; set; }
        public bool IsNeedRefreshUI { get; set; }
        public int RefreshActiveTimeTimerID { get; set; }
        public int MaxPetNum { get; private set; }
        public bool IsShowActivePet { get; set; }
        public UpgradeEffect m_UpgradeEffect;
        public GetMaterial m_GetMaterial;

        public static CPetManager GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new CPetManager();
            }
            return s_Instance;
        }

        private CPetManager()
        {
            CurrentSelectedPetID = -1;
            CurrentFollowPetID = -1;
        }

        public int CurrentPetNum
        {
            get { return m_Pets.Count; }
        }

        public int GetPetListCount()
        {
            return m_Pets.Count;
        }

        public CPet GetPetByIndex(int index)
        {
            return (0 <= index && index < m_Pets.Count) ? m_Pets[index] : null;
        }

        public CPet GetPetByID(long petID)
        {
            return m_Pets.Find(pet => pet.PetID == petID);
        }

        public CPet GetCurrentSelectPet()
        {
            return GetPetByID(CurrentSelectedPetID);
        }

        public CPet GetCurrentFollowPet()
        {
            return GetPetByID(CurrentFollowPetID);
        }

        public void RefreshPetList(CDataArray msg)
        {
            int index = 0;
            int count = msg.GetInt(++index, 0);
            m_Pets.Clear();
            for (int i = 0; i < count; ++i)
            {
                CPet pet = new CPet();
                pet.PetID = msg.GetLong(++index, 0);
                index = ReadPet(msg, index, pet);
                m_Pets.Add(pet);
            }
            IsDataReady = true;
            IsNeedRefreshUI = true;
        }

        public int GetModelIDByPetID(long petID)
        {
            CPet pet = GetPetByID(petID);
            return null != pet ? pet.ModelID : 0;
        }

        // The pet's level changed: the kind of change, then the pet as in the list.
        public void ResponseLevelMsg(CDataArray msg)
        {
            CPet pet = ReadPetByID(msg, 1);
            if (null != pet && null != m_UpgradeEffect)
            {
                m_UpgradeEffect(msg.GetInt(1, 0), pet.PetID);
            }
        }

        // The material used, then the pet as in the list.
        public void ResponseUseQualityMaterial(CDataArray msg)
        {
            CPet pet = ReadPetByID(msg, 1);
            if (null != pet && null != m_GetMaterial)
            {
                m_GetMaterial((QualityMaterialType)msg.GetInt(1, 0), pet.PetID);
            }
        }

        // The pet now following (or -1 when the pet went home).
        public void ResponseFollowOrRelese(CDataArray msg)
        {
            CurrentFollowPetID = msg.GetLong(1, -1);
            IsNeedRefreshUI = true;
        }

        // A hatched pet: its activation is shown next (ShowActiveEffect).
        public void ResponseActivePet(CDataArray msg)
        {
            m_ActivePetPending = null != ReadPetByID(msg, 0);
        }

        public void ResponseBuyEnergy(CDataArray msg)
        {
            if (null != ReadPetByID(msg, 0))
            {
                ++m_EnergyBuyTimes;
            }
        }

        // Energy purchases left of the server's price rows.
        public int GetEnergyBuyCount()
        {
            return CPetConfig.GetInstance().GetBuyEnergyMaxNum() - m_EnergyBuyTimes;
        }

        public string GetPathByPetModelID(int modelID)
        {
            return "Texture/Pet/" + modelID;
        }

        public CChangeNameInfo ChangeNameInitializer
        {
            get
            {
                CChangeNameInfo info = CChangeNameManager.GetInstance().InformationContainer;
                CPet pet = GetCurrentSelectPet();
                info.OperationType = enumChangeNameModule.PetName;
                info.CurrentName = null != pet ? pet.PetName : "";
                // A name typed (not a random role name), and free: the server takes nothing for it.
                info.IsRandomType = false;
                info.DiamondCount = 0;
                info.IsUnique = false;
                info.Requestor = RequestChangeName;
                info.Responsor = ResponseChangeName;
                info.MaxCharNum = CMiscConfig.GetInstance().GetValue("changeNameMaxEN", "14,0");
                return info;
            }
        }

        // The pet's new name comes back as the pet id, then the name.
        void ResponseChangeName(enumChangeNameModule type, CDataArray data)
        {
            CPet pet = GetPetByID(data.GetLong(1, 0));
            if (null != pet)
            {
                pet.PetName = data.GetWideStr(2, pet.PetName);
                IsNeedRefreshUI = true;
            }
        }

        void RequestChangeName(enumChangeNameModule type, CDataArray data)
        {
            Send((int)CustomClient.Client_CustomMsg_ChangePetName, CurrentSelectedPetID, CChangeNameManager.GetInstance().NewName);
        }

        public void RequestPetHatchTime(long petID)
        {
            Send((int)CustomClient.Client_CustomMsg_GetPetList);
        }

        public void RequestPetList()
        {
            Send((int)CustomClient.Client_CustomMsg_GetPetList);
        }

        public void RequestQuickTime(long petID)
        {
            Send((int)CustomClient.Client_CustomMsg_HatchTime, petID);
        }

        public void RequestActivePet(long petID)
        {
            Send((int)CustomClient.Client_CustomMsg_ActivePet, petID);
        }

        public void RequestBuyEnergy(long petID)
        {
            Send((int)CustomClient.Client_CustomMsg_But_PetEnergy, petID);
        }

        // Follow (1) or go home (0).
        public void RequestChangeCurrentPetID(long petID)
        {
            Send((int)CustomClient.Client_CustomMsg_PetCarryBack, petID, 1);
        }

        public void RequestUnloadPet(long petID)
        {
            Send((int)CustomClient.Client_CustomMsg_PetCarryBack, petID, 0);
        }

        public void RequestRelese(long petID)
        {
            Send(C_PetRelese, petID);
        }

        public void RequestUseQualityMaterial(QualityMaterialType type)
        {
            Send((int)CustomClient.Client_CustomMsg_Pet_UpQuality, CurrentSelectedPetID, (int)type);
        }

        public void RequestUseMedicineExp(int itemID, int count)
        {
            Send((int)CustomClient.Client_CustomMsg_UseExpMedicion, CurrentSelectedPetID, itemID, count);
        }

        static void Send(params object[] units)
        {
            CDataArray msg = new CDataArray();
            foreach (object unit in units)
            {
                if (unit is long)
                    msg.Push((long)unit);
                else if (unit is string)
                    msg.Push((string)unit);
                else
                    msg.Push((int)unit);
            }
            msg.Flush();
        }

        // The effect manager tries this on each frame that no effect shows: only a pet just hatched is shown (the
        // pet page hides the models behind its boxes).
        public void ShowActiveEffect()
        {
            if (m_ActivePetPending)
            {
                m_ActivePetPending = false;
                SetPetModelVisable(true);
            }
        }

        public void ResponsePetCellNum(CDataArray msg)
        {
            MaxPetNum = msg.GetInt(1, 0);
        }

        // A pet model of the scene, loading its resources.
        public ISceneNpcBase CreatePetObject(int modelID)
        {
            ISceneNpcBase pet = (ISceneNpcBase)IHelp.GetSceneManager().CreateGameObj("pet" + modelID, enumSceneObjType.SCENE_OBJ_PET);
            pet.GetNetProperty().SetInt("ModelID", modelID);
            pet.LoadingResource();
            return pet;
        }

        public void SetPetModelVisable(bool bShow)
        {
            foreach (ISceneNpcBase pet in new ISceneNpcBase[] { CurrentFollowedPet, CurrentSelectedPetObj })
            {
                if (null != pet)
                {
                    pet.SetVisible(bShow);
                }
            }
        }

        // The pet whose id follows index, updated from the fields after it.
        CPet ReadPetByID(CDataArray msg, int index)
        {
            CPet pet = GetPetByID(msg.GetLong(++index, 0));
            if (null != pet)
            {
                ReadPet(msg, index, pet);
                IsNeedRefreshUI = true;
            }
            return pet;
        }

        static int ReadPet(CDataArray msg, int index, CPet pet)
        {
            pet.ModelID = msg.GetInt(++index, 0);
            pet.PetName = msg.GetWideStr(++index, "");
            pet.mPetPhysiologyState = (PetPhysiologyState)msg.GetInt(++index, 0);
            pet.LeftHatchTime = msg.GetInt(++index, 0);
            pet.Level = msg.GetInt(++index, 0);
            pet.Star = msg.GetInt(++index, 0);
            pet.Quality = msg.GetInt(++index, 0);
            pet.CurrentEnergy = msg.GetInt(++index, 0);
            pet.CurrentExperience = msg.GetInt(++index, 0);
            return index;
        }
    }
}
