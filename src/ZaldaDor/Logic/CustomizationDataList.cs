/*
 * Defines one customization catalogue entry and the list that holds the entries of one type.
 * CustomItemList lookups are linear searches by ID. Its setters change ownership, equip state or
 * remaining time on the first item with that ID, and report whether such an item was found.
 * Duplicate entries are rejected on add by comparing catalogue fields only.
 */
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    public class CustomItem
    {
        public int ID;              // 物品ID 数据库ID
        public string Name;         // 物品名字 多语言string 
        public int Gold;            // 金币价格
        public int Diamond;         // 钻石价格
        public int FixedSex;        // 性别(0无性别，1男，2女)
        public int Validation;      // 有效期：天数 (0:永久)
        public int VipLevel;        // VIP等级
        public bool IsOwned;        // 是否已拥有
        public bool IsEquiped;      // 是否已装备
        public long RemainderTime;  // 剩余时间
        
        public CustomItem()
        {
            ID = -1;
            Name = "";
            Gold = 0;
            Diamond = 0;
            FixedSex = 0;
            Validation = 0;
            VipLevel = -1;
            IsOwned = false;
            IsEquiped = false;
            RemainderTime = 0;
        }

        /// <summary>
        /// Compares only the catalogue fields and ignores IsOwned, IsEquiped and RemainderTime. So
        /// the same item with a different ownership or equip state counts as equal.
        /// </summary>
        public bool IsEqual(CustomItem another)
        {
            if (another == null)
            {
                return false;
            }

            return ID == another.ID &&
                Name == another.Name &&
                Gold == another.Gold &&
                Diamond == another.Diamond &&
                FixedSex == another.FixedSex &&
                Validation == another.Validation &&
                VipLevel == another.VipLevel;                
        }

        public override string ToString()
        {
            return string.Format(
                "ID:{0}, Name:{1}, Gold:{2}, Diamond:{3}, FixedSex:{4}, Validation:{5}, VipLevel:{6}, IsOwned:{7}, IsEquiped:{8}, RemainderTime:{9}",
                ID, Name, Gold, Diamond, FixedSex, Validation, VipLevel, IsOwned ? "true" : "false", IsEquiped ? "true" : "false", RemainderTime
                );
        }
    }

    public class CustomItemList
    {
        private List<CustomItem> m_ItemList;

        public CustomItemList()
        {
            m_ItemList = new List<CustomItem>();
        }

        public bool AddItem(CustomItem item)
        {
            if (item == null)
            {
                return false;
            }

            // An item with the same ID but a different price or name is not equal and is still
            // added. That leaves two entries for one ID, and the ID lookups below see only the
            // first.
            CustomItem existItem = m_ItemList.Find((curItem) =>
            {
                return item.IsEqual(curItem);
            });

            if (existItem != null)
            {
                return false;
            }

            m_ItemList.Add(item);
            return true;
        }

        public void Clear()
        {
            m_ItemList.Clear();
        }

        public int GetItemCount()
        {
            return m_ItemList.Count;
        }

        public CustomItem GetItemByIndex(int index)
        {
            if (index < 0 || index >= GetItemCount())
            {
                return null;
            }

            return m_ItemList[index];
        }

        public CustomItem GetItemByID(int ID)
        {
            // Returns the first item with this ID, or null when none matches.
            return m_ItemList.Find((curItem) =>
            {
                return curItem.ID == ID;
            });
        }

        public bool SetOwnState(int ID, bool ownState)
        {
            CustomItem targetItem = GetItemByID(ID);
            if (targetItem == null)
            {
                // A false result tells the caller the ID is not listed; nothing is changed.
                return false;
            }

            targetItem.IsOwned = ownState;
            return true;
        }

        public bool SetEquipState(int ID, bool equipState)
        {
            CustomItem targetItem = GetItemByID(ID);
            if (targetItem == null)
            {
                return false;
            }

            targetItem.IsEquiped = equipState;
            return true;
        }

        public bool SetRemainderTime(int ID, long remainderTime)
        {
            CustomItem targetItem = GetItemByID(ID);
            if (targetItem == null)
            {
                return false;
            }

            targetItem.RemainderTime = remainderTime;
            return true;
        }
    }
}
