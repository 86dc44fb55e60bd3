/*
 * Keeps the player's owned clothing items in per-slot lists and tracks which item is worn in each
 * model category. Item config IDs pack sex, category and index as decimal digits, and most methods
 * decode them through GetSubModelInfo. AddGroupItem files each item into one aggregate list
 * (EquipAll or EquipOrnament) and also into its slot list. ChangeItemProperty and DeleteGroupItem
 * find copies by server ID across all lists, and the aggregate-list copy drives the worn-item map.
 * Lookups read the lists directly, or through a filter delegate that builds a temporary list.
 */
namespace ZaldaDor.Logic
{
    public class CItemManager
    {
        /// <summary>
        /// Filter used by the filtered GetGroup: it returns the item (or a replacement) to keep it
        /// in the result, or null to leave it out; parm is passed through unchanged.
        /// </summary>
        public delegate CItemData CheckItemByProperty(CItemData itemData, CDataArray parm);
        /// <summary>
        /// One list of items; the manager owns one per enumShopClothingType value below Equip_Max,
        /// indexed by that value.
        /// </summary>
        private class CItemGroup
        {
            public System.Collections.Generic.List<CItemData> listDatas = new System.Collections.Generic.List<CItemData>();
        }
        public static int ITEM_COUNT_ONE_PAGE = 6;
        /// <summary>
        /// Indexed by enumShopClothingType. Slot lists hold items of one type, while EquipAll and
        /// EquipOrnament act as aggregate lists that AddGroupItem fills in addition to the slot
        /// list.
        /// </summary>
        private CItemManager.CItemGroup[] m_listItemGroup;
        /// <summary>
        /// Created on the first GetInstance call and never replaced afterwards.
        /// </summary>
        private static CItemManager s_Instance = null;
        /// <summary>
        /// -1 means no active item; SetActiveItem stores any value without checking it against the
        /// lists.
        /// </summary>
        private int m_uiActiveItem;
        /// <summary>
        /// Worn item per model subcategory (the middle digits of the config ID). Unequipping or
        /// deleting stores null instead of removing the key, so TryGetValue can succeed and still
        /// yield null.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, CItemData> m_DicActiveModel;
        public static CItemManager GetInstance()
        {
            if (CItemManager.s_Instance != null)
            {
                return CItemManager.s_Instance;
            }
            return CItemManager.s_Instance = new CItemManager();
        }
        /// <summary>
        /// Empties every list and the worn map but keeps the list objects, so lists already
        /// obtained from GetItems are the same lists, now empty.
        /// </summary>
        public void ClearAll()
        {
            this.m_uiActiveItem = -1;
            this.m_DicActiveModel.Clear();
            for (int i = 0; i < this.m_listItemGroup.Length; i++)
            {
                this.m_listItemGroup[i].listDatas.Clear();
            }
        }
        public void SetActiveItem(int index)
        {
            this.m_uiActiveItem = index;
        }
        public int GetActiveItem()
        {
            return this.m_uiActiveItem;
        }
        private CItemManager()
        {
            this.m_uiActiveItem = -1;
            // One group per enumShopClothingType value from 0 up to Equip_Max; every slot is
            // filled below, so GetGroup never returns null for an index in range.
            this.m_listItemGroup = new CItemManager.CItemGroup[(int)enumShopClothingType.Equip_Max];
            this.m_DicActiveModel = new System.Collections.Generic.Dictionary<int, CItemData>();
            for (int i = 0; i < this.m_listItemGroup.Length; i++)
            {
                this.m_listItemGroup[i] = new CItemManager.CItemGroup();
            }
        }
        /// <summary>
        /// Decodes the decimal layout sex*10000000 + category*100000 + index. Example: 10300042
        /// gives sex 1, category (10300042 - 10000000) / 100000 = 3, and index 300042 - 300000 =
        /// 42.
        /// </summary>
        public static void GetSubModelInfo(int nSubModelId, ref int nModelSex, ref int nSubCategory, ref int nSubModelIndex)
        {
            nModelSex = nSubModelId / 10000000;
            nSubCategory = (nSubModelId - nModelSex * 10000000) / 100000;
            nSubModelIndex = nSubModelId - nModelSex * 10000000 - nSubCategory * 100000;
        }
        /// <summary>
        /// Inverse of GetSubModelInfo: 1, 3, 42 gives 10300042. The round trip holds only while the
        /// category stays below 100 and the index below 100000; larger values spill into the next
        /// field.
        /// </summary>
        public static int GetSubModelID(int nModelSex, int nSubCategory, int nSubModelIndex)
        {
            int result = 0;
            result += nModelSex * 10000000;
            result += nSubCategory * 100000;
            return result + nSubModelIndex;
        }
        /// <summary>
        /// Builds the resource path from the decoded parts, padding the category to two digits and
        /// the index to five: 10300042 gives "ModelItems/1/03/00042/icon".
        /// </summary>
        public static string GetItemIconPath(int nSubModelId)
        {
            int modelSex = 0;
            int subCategory = 0;
            int subModelIndex = 0;
            CItemManager.GetSubModelInfo(nSubModelId, ref modelSex, ref subCategory, ref subModelIndex);
            return string.Concat(new object[]
            {
                "ModelItems/",
                modelSex,
                "/",
                subCategory.ToString("D2"),
                "/",
                subModelIndex.ToString("D5"),
                "/icon"
            });
        }
        /// <summary>
        /// Maps a model category onto a shop slot type. Several categories share a slot (back and
        /// tail, bag and hand grasp, both suit kinds), underwear maps to trousers, and any category
        /// not listed falls back to EquipJeweler.
        /// </summary>
        public static enumShopClothingType SubCategoryToEquipType(int category)
        {
            switch ((ZaldaDor.Framework.Scene.enumModelCategory)category)
            {
                case ZaldaDor.Framework.Scene.enumModelCategory.CategoryHair:
                    return enumShopClothingType.EquipHair;
                case ZaldaDor.Framework.Scene.enumModelCategory.CategoryFace:
                    return enumShopClothingType.EquipFace;
                case ZaldaDor.Framework.Scene.enumModelCategory.CategoryCoat:
                    return enumShopClothingType.EquipCoat;
                case ZaldaDor.Framework.Scene.enumModelCategory.CategoryUnderwear:
                    return enumShopClothingType.EquipTrousers;
                case ZaldaDor.Framework.Scene.enumModelCategory.CategoryShoes:
                    return enumShopClothingType.EquipShoes;
                case ZaldaDor.Framework.Scene.enumModelCategory.CategoryBack:
                case ZaldaDor.Framework.Scene.enumModelCategory.CategoryTail:
                    return enumShopClothingType.EquipBack;
                case ZaldaDor.Framework.Scene.enumModelCategory.CategoryHands:
                    return enumShopClothingType.EquipGlove;
                case ZaldaDor.Framework.Scene.enumModelCategory.CategoryBag:
                case ZaldaDor.Framework.Scene.enumModelCategory.CategoryHandGrasp:
                    return enumShopClothingType.EquipHandle;
                case ZaldaDor.Framework.Scene.enumModelCategory.CategorySocks:
                    return enumShopClothingType.EquipSocks;
                case ZaldaDor.Framework.Scene.enumModelCategory.CategorySuitDefault:
                case ZaldaDor.Framework.Scene.enumModelCategory.CategorySuitDress:
                    return enumShopClothingType.EquipSuit;
                case ZaldaDor.Framework.Scene.enumModelCategory.CategoryVehicle:
                    return enumShopClothingType.EquipHorse;
            }
            return enumShopClothingType.EquipJeweler;
        }
        /// <summary>
        /// Returns only the category digits of the config ID, for example 3 for 10300042.
        /// </summary>
        public int GetPartIDByClothConfigID(int configID)
        {
            int modelSex = 0;
            int subCategory = 0;
            int subModelIndex = 0;
            CItemManager.GetSubModelInfo(configID, ref modelSex, ref subCategory, ref subModelIndex);
            return subCategory;
        }
        /// <summary>
        /// Returns false only for hair, coat, underwear and shoes; every other value, including one
        /// outside the enum, counts as misc.
        /// </summary>
        public static bool IfMiscType(int category)
        {
            switch (category)
            {
                case (int)ZaldaDor.Framework.Scene.enumModelCategory.CategoryHair:
                case (int)ZaldaDor.Framework.Scene.enumModelCategory.CategoryCoat:
                case (int)ZaldaDor.Framework.Scene.enumModelCategory.CategoryUnderwear:
                case (int)ZaldaDor.Framework.Scene.enumModelCategory.CategoryShoes:
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the worn item for the category, or null when none was ever equipped or the slot
        /// was cleared by an unequip or a delete.
        /// </summary>
        public CItemData GetEquipItemPtr(ZaldaDor.Framework.Scene.enumModelCategory category)
        {
            int key = (int)category;
            CItemData result = null;
            this.m_DicActiveModel.TryGetValue(key, out result);
            return result;
        }
        /// <summary>
        /// Sorts every list in place, the aggregate ones included; until this runs, lists keep the
        /// newest-first order that SetItemData produces.
        /// </summary>
        public void PackageSort()
        {
            for (int i = 0; i < this.m_listItemGroup.Length; i++)
            {
                CItemManager.CItemGroup group = this.GetGroup(i);
                group.listDatas.Sort(new System.Comparison<CItemData>(this._SortFunctor));
            }
        }
        /// <summary>
        /// Compares by five keys in order and moves to the next key only on a tie: equipped flag,
        /// quality, fashion star value, config ID, then validation, which is passed with the
        /// opposite flag from the others. Only an equipState of exactly 1 counts as equipped.
        /// </summary>
        private int _SortFunctor(CItemData lth, CItemData rth)
        {
            int lthEquipped = (lth.equipState != 1) ? 0 : 1;
            int rthEquipped = (rth.equipState != 1) ? 0 : 1;
            int lthQuality = (int)lth.quality;
            int rthQuality = (int)rth.quality;
            int lthFashionStarValue = lth.fashionStarValue;
            int rthFashionStarValue = rth.fashionStarValue;
            int lthConfigID = lth.configID;
            int rthConfigID = rth.configID;
            int lthValidation = lth.validation;
            int rthValidation = rth.validation;
            return CSortTemplete.SortFunctor5<int>(new SortKeyInfo<int>(lthEquipped, rthEquipped, false), new SortKeyInfo<int>(lthQuality, rthQuality, false), new SortKeyInfo<int>(lthFashionStarValue, rthFashionStarValue, false), new SortKeyInfo<int>(lthConfigID, rthConfigID, false), new SortKeyInfo<int>(lthValidation, rthValidation, true));
        }
        /// <summary>
        /// Decodes the category from the config ID, then files the item twice. It goes into
        /// EquipOrnament if its slot type comes after EquipOrnament in the enum, otherwise into
        /// EquipAll, and it also goes into its own slot list. SetItemData merges by server ID, so
        /// re-adding a known item updates its properties instead of duplicating it. Always returns
        /// true.
        /// </summary>
        public bool AddGroupItem(CItemData itemValue)
        {
            int modelSex = 0;
            int subCategory = 0;
            int subModelIndex = 0;
            CItemManager.GetSubModelInfo(itemValue.configID, ref modelSex, ref subCategory, ref subModelIndex);
            enumShopClothingType equipType = CItemManager.SubCategoryToEquipType(subCategory);
            // Worn state here comes from the property bag, where any nonzero EquipState counts,
            // unlike the sort, which reads the equipState field.
            bool isEquipped = itemValue.property.GetInt("EquipState", 0) != 0;
            CItemManager.CItemGroup group = this.GetGroup((equipType > enumShopClothingType.EquipOrnament) ? (int)enumShopClothingType.EquipOrnament : (int)enumShopClothingType.EquipAll);
            if (isEquipped)
            {
                // Replaces whatever was worn in that category; adding an unequipped item leaves
                // the current entry as it is.
                this.m_DicActiveModel[subCategory] = itemValue;
            }
            this.SetItemData(group, itemValue);
            CItemManager.CItemGroup typeGroup = this.GetGroup((int)equipType);
            this.SetItemData(typeGroup, itemValue);
            return true;
        }
        /// <summary>
        /// Scans every list and removes every entry with this server ID, so an item filed in both
        /// an aggregate list and a slot list is removed from both. Returns true if any entry was
        /// removed.
        /// </summary>
        public bool DeleteGroupItem(int nItemServerID)
        {
            bool result = false;
            for (int i = 0; i < this.m_listItemGroup.Length; i++)
            {
                CItemManager.CItemGroup group = this.m_listItemGroup[i];
                int index = 0;
                while (index < group.listDatas.Count)
                {
                    if (nItemServerID == group.listDatas[index].serverID)
                    {
                        result = true;
                        // The worn-slot check runs for groups 0 and 10, which together hold every
                        // item.
                        if (i == (int)enumShopClothingType.EquipAll || i == (int)enumShopClothingType.EquipOrnament)
                        {
                            int modelSex = 0;
                            int subCategory = 0;
                            int subModelIndex = 0;
                            CItemManager.GetSubModelInfo(group.listDatas[index].configID, ref modelSex, ref subCategory, ref subModelIndex);
                            CItemData activeItem = null;
                            if (this.m_DicActiveModel.TryGetValue(subCategory, out activeItem) && activeItem != null && nItemServerID == activeItem.serverID)
                            {
                                // Keeps the key with a null value. The slot is cleared only when
                                // the worn item is this one, so deleting an unworn item of the
                                // same category leaves the worn entry intact.
                                this.m_DicActiveModel[subCategory] = null;
                            }
                        }
                        // Runs once per removed entry, so an item held in two lists notifies the
                        // shop twice.
                        CShopManager.GetInstance().UpdataShopItemState(group.listDatas[index].configID, false);
                        // No index++ after RemoveAt: the next entry has shifted into this position
                        // and must be checked as well.
                        group.listDatas.RemoveAt(index);
                    }
                    else
                    {
                        index++;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Merges prop into every entry with this server ID across all lists and returns whether
        /// any matched. If prop carries EquipState, the worn map is updated from the aggregate-list
        /// copy. A nonzero value puts the item in its category slot, and zero clears the slot only
        /// if this item is the one worn.
        /// </summary>
        public bool ChangeItemProperty(int nItemServerID, CDataProperty prop)
        {
            bool result = false;
            CItemData mainItem = null;
            for (int i = 0; i < this.m_listItemGroup.Length; i++)
            {
                CItemManager.CItemGroup group = this.m_listItemGroup[i];
                for (int j = 0; j < group.listDatas.Count; j++)
                {
                    if (nItemServerID == group.listDatas[j].serverID)
                    {
                        // A match in group 0 or group 10 is used to update the worn slot.
                        if (i == (int)enumShopClothingType.EquipAll || i == (int)enumShopClothingType.EquipOrnament)
                        {
                            mainItem = group.listDatas[j];
                        }
                        result = true;
                        group.listDatas[j].property.Append(prop);
                    }
                }
            }
            if (prop.Exist("EquipState"))
            {
                bool isEquipped = prop.GetInt("EquipState", 0) != 0;
                // When no aggregate list held the item, the worn map is left alone even though any
                // slot-list copies were updated.
                if (mainItem != null)
                {
                    int modelSex = 0;
                    int subCategory = 0;
                    int subModelIndex = 0;
                    CItemManager.GetSubModelInfo(mainItem.configID, ref modelSex, ref subCategory, ref subModelIndex);
                    if (isEquipped)
                    {
                        this.m_DicActiveModel[subCategory] = mainItem;
                    }
                    else
                    {
                        CItemData activeItem = null;
                        if (this.m_DicActiveModel.TryGetValue(subCategory, out activeItem) && activeItem != null && nItemServerID == activeItem.serverID)
                        {
                            this.m_DicActiveModel[subCategory] = null;
                        }
                    }
                }
            }
            // Plays the animation for any nonzero EquipState in prop, even when no item matched; a
            // missing key reads as 0.
            if (prop.GetInt("EquipState", 0) != 0)
            {
                IHelp.GetMainRole().PlayChangeItemAnim();
            }
            return result;
        }
        /// <summary>
        /// Gives the count after filtering, building a new filtered list on each call. Returns 0
        /// for a type outside the group range.
        /// </summary>
        public int GetItemGroupCount(int type, CItemManager.CheckItemByProperty func, CDataArray cd)
        {
            CItemManager.CItemGroup group = this.GetGroup(type, func, cd);
            if (group == null)
            {
                return 0;
            }
            return group.listDatas.Count;
        }
        public int GetItemGroupCount(int type)
        {
            CItemManager.CItemGroup group = this.GetGroup(type);
            if (group == null)
            {
                return 0;
            }
            return group.listDatas.Count;
        }
        /// <summary>
        /// The index refers to the filtered list, which is rebuilt on each call, so walking all
        /// items this way runs func over the whole group once per index. An out-of-range type or
        /// index returns null.
        /// </summary>
        public CItemData GetItem(int type, int index, CItemManager.CheckItemByProperty parm, CDataArray cd)
        {
            CItemManager.CItemGroup group = this.GetGroup(type, parm, cd);
            if (group == null)
            {
                return null;
            }
            if (group.listDatas.Count <= index || 0 > index)
            {
                return null;
            }
            return group.listDatas[index];
        }
        public CItemData GetItem(int type, int index)
        {
            CItemManager.CItemGroup group = this.GetGroup(type);
            if (group == null)
            {
                return null;
            }
            if (group.listDatas.Count <= index || 0 > index)
            {
                return null;
            }
            return group.listDatas[index];
        }
        /// <summary>
        /// Searches EquipAll first, then EquipOrnament. AddGroupItem puts every item into one of
        /// these two, so the slot lists need not be searched.
        /// </summary>
        public CItemData GetItemByServerId(int serverId)
        {
            CItemManager.CItemGroup group;
            group = this.GetGroup((int)enumShopClothingType.EquipAll);
            if (group != null)
            {
                int count = group.listDatas.Count;
                for (int i = 0; i < count; i++)
                {
                    if (group.listDatas[i].serverID == serverId)
                    {
                        return group.listDatas[i];
                    }
                }
            }
            group = this.GetGroup((int)enumShopClothingType.EquipOrnament);
            if (group == null)
            {
                return null;
            }
            int ornamentCount = group.listDatas.Count;
            for (int j = 0; j < ornamentCount; j++)
            {
                if (group.listDatas[j].serverID == serverId)
                {
                    return group.listDatas[j];
                }
            }
            return null;
        }
        /// <summary>
        /// Does the same decoding as GetSubModelInfo inline (10300042 gives category 3), then maps
        /// the category through SubCategoryToEquipType.
        /// </summary>
        public enumShopClothingType GetClothTypeByConfigID(int configID)
        {
            int modelSex = configID / 10000000;
            int category = (configID - modelSex * 10000000) / 100000;
            return CItemManager.SubCategoryToEquipType(category);
        }
        /// <summary>
        /// Returns the stored list itself, not a copy, so changes made by the caller alter the
        /// manager's state. Returns null only for a type outside the group range.
        /// </summary>
        public System.Collections.Generic.List<CItemData> GetItems(enumShopClothingType type)
        {
            CItemManager.CItemGroup group = this.GetGroup((int)type);
            if (group == null)
            {
                return null;
            }
            return group.listDatas;
        }
        /// <summary>
        /// Returns the first item with this config ID. Lists merge only by server ID, so several
        /// owned items can share one config ID.
        /// </summary>
        public CItemData GetItemByID(int configID)
        {
            System.Collections.Generic.List<CItemData> items = this.GetItems(enumShopClothingType.EquipAll);
            if (items == null)
            {
                return null;
            }
            int count = items.Count;
            for (int i = 0; i < count; i++)
            {
                if (items[i].configID == configID)
                {
                    return items[i];
                }
            }
            items = this.GetItems(enumShopClothingType.EquipOrnament);
            if (items == null)
            {
                return null;
            }
            int ornamentCount = items.Count;
            for (int j = 0; j < ornamentCount; j++)
            {
                if (items[j].configID == configID)
                {
                    return items[j];
                }
            }
            return null;
        }
        /// <summary>
        /// Works like GetItemByID but skips entries whose equipState field is not exactly 1.
        /// </summary>
        public CItemData GetItemByIDAndIsEquipOn(int configID)
        {
            System.Collections.Generic.List<CItemData> items = this.GetItems(enumShopClothingType.EquipAll);
            if (items == null)
            {
                return null;
            }
            int count = items.Count;
            for (int i = 0; i < count; i++)
            {
                if (items[i].configID == configID && items[i].equipState == 1)
                {
                    return items[i];
                }
            }
            items = this.GetItems(enumShopClothingType.EquipOrnament);
            if (items == null)
            {
                return null;
            }
            int ornamentCount = items.Count;
            for (int j = 0; j < ornamentCount; j++)
            {
                if (items[j].configID == configID && items[j].equipState == 1)
                {
                    return items[j];
                }
            }
            return null;
        }
        /// <summary>
        /// Merges by server ID. On a match, itemPtr's properties are appended and the stored object
        /// is kept; otherwise itemPtr is inserted at the front, so unsorted lists run newest first.
        /// Null arguments are ignored.
        /// </summary>
        private void SetItemData(CItemManager.CItemGroup groupPtr, CItemData itemPtr)
        {
            if (groupPtr == null || itemPtr == null)
            {
                return;
            }
            bool found = false;
            for (int i = 0; i < groupPtr.listDatas.Count; i++)
            {
                if (itemPtr.serverID == groupPtr.listDatas[i].serverID)
                {
                    found = true;
                    groupPtr.listDatas[i].property.Append(itemPtr.property);
                    break;
                }
            }
            if (false == found)
            {
                groupPtr.listDatas.Insert(0, itemPtr);
            }
        }
        /// <summary>
        /// Returns null for an index below 0 or at or above Equip_Max.
        /// </summary>
        private CItemManager.CItemGroup GetGroup(int type)
        {
            int index = type;
            if (0 > index || this.m_listItemGroup.Length <= index)
            {
                return null;
            }
            return this.m_listItemGroup[index];
        }
        /// <summary>
        /// Returns a fresh group holding func's non-null result for each item of the stored group;
        /// the stored group is not modified.
        /// </summary>
        private CItemManager.CItemGroup GetGroup(int type, CItemManager.CheckItemByProperty func, CDataArray cd)
        {
            int index = type;
            if (0 > index || this.m_listItemGroup.Length <= index)
            {
                return null;
            }
            CItemManager.CItemGroup filteredGroup = new CItemManager.CItemGroup();
            for (int i = 0; i < this.m_listItemGroup[index].listDatas.Count; i++)
            {
                CItemData item = func.Invoke(this.m_listItemGroup[index].listDatas[i], cd);
                if (item != null)
                {
                    filteredGroup.listDatas.Add(item);
                }
            }
            return filteredGroup;
        }
    }
}
