// Stand-in for the game's servers: the role's pets (see CGameServer).
using System.Collections.Generic;
using System.IO;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    class CPetState
    {
        public long ID;
        public int Model = 51100001, Level = 1, Star = 1, Quality = 1, Energy = 30, Experience;
        public string Name = "Pet";
    }

    // Quality rows: quality, top level, most energy, then eat, study and drill: count, energy, material.
    static readonly int[][] s_PetQualities = { new int[] { 1, 3, 100, 1, 10, 80101, 1, 20, 80001, 1, 30, 30001 },
        new int[] { 2, 20, 200, 1, 20, 80101, 1, 30, 80001, 1, 40, 30001 } };
    // Energy purchases a day: purchase, diamonds, energy.
    static readonly int[][] s_PetEnergyBuys = { new int[] { 1, 10, 50 }, new int[] { 2, 20, 50 } };
    // Experience potions: what the client sends (14, bound diamonds: the small one, bought as used), experience each.
    static readonly int[][] s_PetPotions = { new int[] { 14, 10 }, new int[] { 11, 100 }, new int[] { 12, 500 } };
    // Pets a role may keep (the list shows an empty slot while it has fewer).
    const int PET_SLOTS = 3;

    // Per role: its pets (each role starts with one grown pet), energy bought, the pet following it.
    Dictionary<long, List<CPetState>> m_Pets = new Dictionary<long, List<CPetState>>();
    Dictionary<long, int> m_PetEnergyBought = new Dictionary<long, int>();
    Dictionary<long, long> m_PetFollowing = new Dictionary<long, long>();

    void RegisterPets()
    {
        m_CustomHandlers[(int)CustomClient.Client_CustomMsg_GetPetList] = OnPetList;
        // A quick hatch is an egg's: no pet here is one, so the list is sent as it stands.
        m_CustomHandlers[(int)CustomClient.Client_CustomMsg_HatchTime] = OnPetList;
        m_CustomHandlers[(int)CustomClient.Client_CustomMsg_ChangePetName] = OnPetRename;
        // The pet page's release (CPetManager's C_PetRelese, 0x618: a pet id) shares its number with the
        // guild's rename (CGuildManager.RequestChangeName: a name, then the card): told apart by the name.
        m_CustomHandlers[0x618] = (link, units) =>
        {
            if (units.Count > 1 && units[1] is string)
            {
                OnGuildRename(link, units);
            }
            else
            {
                OnPetRelease(link, units);
            }
        };
        m_CustomHandlers[(int)CustomClient.Client_CustomMsg_Pet_Config] = OnPetConfig;
        m_CustomHandlers[(int)CustomClient.Client_CustomMsg_But_PetEnergy] = OnPetBuyEnergy;
        m_CustomHandlers[(int)CustomClient.Client_CustomMsg_Pet_UpQuality] = OnPetMaterial;
        m_CustomHandlers[(int)CustomClient.Client_CustomMsg_PetCarryBack] = OnPetFollow;
        m_CustomHandlers[(int)CustomClient.Client_CustomMsg_UseExpMedicion] = OnPetPotion;
    }

    List<CPetState> Pets(long userID)
    {
        List<CPetState> pets;
        if (!m_Pets.TryGetValue(userID, out pets))
        {
            m_Pets[userID] = pets = new List<CPetState> { new CPetState { ID = userID * 100 + 1 } };
        }
        return pets;
    }

    CPetState FindPet(long userID, object id)
    {
        return Pets(userID).Find(p => id is long && p.ID == (long)id);
    }

    // A pet as the list gives it: model, name, state (0 grown), hatch time left, level, star, quality, energy, experience.
    static object[] PetUnits(CPetState p)
    {
        return new object[] { p.Model, p.Name, 0, 0, p.Level, p.Star, p.Quality, p.Energy, p.Experience };
    }

    /// <summary>
    /// The quality and energy-purchase tables (the pet page's first view reads them, before its own
    /// ask is answered), the role's pet slots, then the list: count, then each pet's id and units.
    /// </summary>
    void OnPetList(CServerLink link, List<object> units)
    {
        OnPetConfig(link, new List<object> { 0, 1 });
        OnPetConfig(link, new List<object> { 0, 2 });
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.SERVER_CUSTOMMSG_PETCELL_NUM, PET_SLOTS));
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_PetList_Result, Pets(link.UserID).Count };
        foreach (CPetState p in Pets(link.UserID))
        {
            reply.Add(p.ID);
            reply.AddRange(PetUnits(p));
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Type (1 qualities, 2 energy purchases), rows, row size, the rows.
    /// </summary>
    void OnPetConfig(CServerLink link, List<object> units)
    {
        int type = Arg(units, 1);
        int[][] rows = 1 == type ? s_PetQualities : s_PetEnergyBuys;
        List<object> reply = new List<object> { (int)CustomServer.customServer_Pet_Config, type, rows.Length, rows[0].Length };
        foreach (int[] row in rows)
        {
            foreach (int v in row)
            {
                reply.Add(v);
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }

    /// <summary>
    /// Request: pet. The next purchase's energy for its diamonds, up to the quality's most; answer:
    /// the pet and its units, or pet 0 when the role cannot pay or has no purchase left.
    /// </summary>
    void OnPetBuyEnergy(CServerLink link, List<object> units)
    {
        CAccount acc = FindUser(link.UserID);
        CPetState pet = FindPet(link.UserID, units.Count > 1 ? units[1] : null);
        int bought;
        m_PetEnergyBought.TryGetValue(link.UserID, out bought);
        int[] buy = bought < s_PetEnergyBuys.Length ? s_PetEnergyBuys[bought] : null;
        if (null == pet || null == buy || acc.Diamond < buy[1])
        {
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_Pet_BuyEnergy, 0L));
            return;
        }
        acc.Diamond -= buy[1];
        m_PetEnergyBought[link.UserID] = bought + 1;
        pet.Energy = System.Math.Min(pet.Energy + buy[2], s_PetQualities[pet.Quality - 1][2]);
        SendMoney(link, acc);
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(Join(new object[] { (int)CustomServer.CustomServer_Pet_BuyEnergy, pet.ID }, PetUnits(pet))));
    }

    /// <summary>
    /// Request: pet, material kind (1 eat, 2 study, 3 drill, 4 quality up). The pet spends the
    /// kind's energy for its material, put in the bag; a pet at its quality's top level takes the
    /// quality up for the three materials (the counts its quality row asks) from the bag. Answer:
    /// the kind, the pet and its units (pet 0 when refused).
    /// </summary>
    void OnPetMaterial(CServerLink link, List<object> units)
    {
        CPetState pet = FindPet(link.UserID, units.Count > 1 ? units[1] : null);
        int kind = Arg(units, 2);
        int[] q = null != pet ? s_PetQualities[pet.Quality - 1] : null;
        bool bUp = 4 == kind && null != q && pet.Level >= q[1] && pet.Quality < s_PetQualities.Length
            && System.Array.TrueForAll(new int[] { 1, 2, 3 }, k => Owned(link.UserID, q[2 + 3 * k]) >= q[3 * k]);
        if (!bUp && (null == q || kind < 1 || kind > 3 || pet.Energy < q[1 + 3 * kind]))
        {
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_Pet_UpQuality, kind, 0L));
            return;
        }
        if (bUp)
        {
            for (int k = 1; k <= 3; ++k)
            {
                TakeFromBag(link, q[2 + 3 * k], q[3 * k]);
            }
            ++pet.Quality;
        }
        else
        {
            pet.Energy -= q[1 + 3 * kind];
            AddToBag(link.UserID, q[2 + 3 * kind], 1);
            SendItem(link, q[2 + 3 * kind]);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(Join(new object[] { (int)CustomServer.CustomServer_Pet_UpQuality, kind, pet.ID }, PetUnits(pet))));
    }

    /// <summary>
    /// Request: pet, new name. Answer: the pet and its name (pet 0 when there is no such pet or name).
    /// </summary>
    void OnPetRename(CServerLink link, List<object> units)
    {
        CPetState pet = FindPet(link.UserID, units.Count > 1 ? units[1] : null);
        string name = units.Count > 2 ? units[2] as string : null;
        if (null == pet || string.IsNullOrEmpty(name))
        {
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_ChangePetName_Result, 0L, ""));
            return;
        }
        pet.Name = name;
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_ChangePetName_Result, pet.ID, name));
    }

    /// <summary>
    /// Request: pet. The pet is let go (it no longer follows the role); answer: the pet following
    /// (-1 none), then the list.
    /// </summary>
    void OnPetRelease(CServerLink link, List<object> units)
    {
        CPetState pet = FindPet(link.UserID, units.Count > 1 ? units[1] : null);
        long following;
        if (null != pet && Pets(link.UserID).Remove(pet) && m_PetFollowing.TryGetValue(link.UserID, out following) && following == pet.ID)
        {
            m_PetFollowing[link.UserID] = -1;
        }
        OnPetFollow(link, new List<object>());
        OnPetList(link, units);
    }

    /// <summary>
    /// Request: pet, 1 to follow the role or 0 to go home. Answer: the pet following (-1 none).
    /// </summary>
    void OnPetFollow(CServerLink link, List<object> units)
    {
        CPetState pet = FindPet(link.UserID, units.Count > 1 ? units[1] : null);
        if (null != pet)
        {
            m_PetFollowing[link.UserID] = 1 == Arg(units, 2) ? pet.ID : -1;
        }
        long following;
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_Pet_Carry_Back,
            m_PetFollowing.TryGetValue(link.UserID, out following) ? following : -1L));
    }

    /// <summary>
    /// Request: pet, potion, count. Small potions are bought as used, in diamonds for the bound diamonds
    /// the role lacks (a role here has none), the others taken from the bag; the pet gains their
    /// experience and levels by text/Pet/PetLevelExperienceCfg up to its quality's top level.
    /// Answer: the potion, the pet and its units (pet 0 when refused, after a hint of why).
    /// </summary>
    void OnPetPotion(CServerLink link, List<object> units)
    {
        CAccount acc = FindUser(link.UserID);
        CPetState pet = FindPet(link.UserID, units.Count > 1 ? units[1] : null);
        int[] potion = System.Array.Find(s_PetPotions, p => p[0] == Arg(units, 2));
        int count = Arg(units, 3);
        if (null == pet || null == potion || count <= 0 || (14 == potion[0] ? acc.Diamond : Owned(link.UserID, potion[0])) < count)
        {
            SendHint(link, null != potion && 14 == potion[0] ? "shop_buy_result_2" : "PetExpMedNotEnough");
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_Pet_Upgrade, Arg(units, 2), 0L));
            return;
        }
        if (14 == potion[0])
        {
            acc.Diamond -= count;
            SendMoney(link, acc);
        }
        else
        {
            TakeFromBag(link, potion[0], count);
        }
        int[] need = ReadInts(Path.Combine("Pet", "PetLevelExperienceCfg.xml"), "/root/l", "needExperience");
        for (pet.Experience += potion[1] * count; pet.Level < s_PetQualities[pet.Quality - 1][1] && pet.Experience >= need[pet.Level - 1]; ++pet.Level)
        {
            pet.Experience -= need[pet.Level - 1];
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(Join(new object[] { (int)CustomServer.CustomServer_Pet_Upgrade, potion[0], pet.ID }, PetUnits(pet))));
    }
}
