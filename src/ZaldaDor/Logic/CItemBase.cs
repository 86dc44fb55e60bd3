/*
 * Holds one inventory item. Its config and server IDs, quality, type, renew flag and tag are plain
 * fields, alongside a CDataProperty bag. The buyTime, validation and equipState properties read
 * the bag by key on every access and return a fixed fallback when the bag is null or the key is
 * absent, so their values change whenever the bag is replaced.
 */
using System;
using UnityEngine;

namespace ZaldaDor.Logic
{
    public class CItemBase
    {
        /// <summary>
        /// Default item: zero IDs and star value, DEFAULT quality, an empty property bag,
        /// PackageItemType.Count as type, and canRenew and tag both set to 1.
        /// </summary>
        public CItemBase() : this(0, 0, 0, ItemQuality.DEFAULT, new CDataProperty(), PackageItemType.Count, 1, 1)
        {
        }
        public CItemBase(int _configId, int _serverId, int _fashionStarValue, ItemQuality _quality, CDataProperty _property, PackageItemType _type, int _canRenew, int _tag)
        {
            m_ConfigID = _configId;
            m_ServerID = _serverId;
            m_FashionStarValue = _fashionStarValue;
            m_Quality = _quality;
            m_Property = _property;
            m_Type = _type;
            m_CanRenew = _canRenew;
            m_tag = _tag;
        }

        public static int GoldID
        {
            get
            {
                return 1;
            }
        }
        
        public static int DiamondID
        {
            get
            {
                return 5;
            }
        }

        public static int ExpID
        {
            get
            {
                return 4;
            }
        }
        
        /// <summary>
        /// 道具购入的时间
        /// </summary>
        public long buyTime
        {
            get
            {
                // A null bag gives -1, the same value passed as the default for a missing
                // "BuyTime" key, so callers only need to test one sentinel.
                if (property == null)
                {
                    return -1;
                }
                return property.GetLong("BuyTime", -1);
            }
        }

        /// <summary>
        /// 道具购入后到期时间。单位，天
        /// </summary>
        public int validation
        {
            get
            {
                if (property == null)
                {
                    return -1;
                }
                // Read from the "ValidTime" key, or -1 when absent.
                // CMyPackageManager.IsEnableRenew treats negative values and values of 999 or more
                // as not renewable.
                return property.GetInt("ValidTime", -1);
            }
        }

        /// <summary>
        /// 判断道具是否已经穿戴。穿过之后此属性为1
        /// </summary>
        public int equipState
        {
            get
            {
                if (property == null)
                {
                    // Unlike buyTime and validation, the fallback here is 0, so a missing bag
                    // reads the same as an item that was never equipped.
                    return 0;
                }
                return property.GetInt("EquipState", 0);
            }
        }

        public int configID
        {
            get
            {
                return m_ConfigID;
            }
            set
            {
                m_ConfigID = value;
            }
        }

        public int serverID
        {
            get
            {
                return m_ServerID;
            }
            set
            {
                m_ServerID = value;
            }
        }

        public int fashionStarValue
        {
            get
            {
                return m_FashionStarValue;
            }
            set
            {
                m_FashionStarValue = value;
            }
        }

        public ItemQuality quality
        {
            get
            {
                return m_Quality;
            }
            set
            {
                m_Quality = value;
            }
        }

        public CDataProperty property
        {
            get
            {
                return m_Property;
            }
            set
            {
                m_Property = value;
            }
        }

        public PackageItemType type
        {
            get
            {
                return m_Type;
            }
            set
            {
                m_Type = value;
            }
        }

        public int Tag
        {
            get
            {
                return m_tag;
            }
            set
            {
                m_tag = value;
            }
        }

        int m_ConfigID;
        int m_ServerID;
        int m_FashionStarValue;
        ItemQuality m_Quality;
        CDataProperty m_Property;
        PackageItemType m_Type;
        /// <summary>
        /// Read by CMyPackageManager.IsEnableRenew, where 0 blocks renewal. Any other value allows
        /// renewal if the other checks pass.
        /// </summary>
        int m_CanRenew;

        int m_tag;

        public int canRenew
        {
            get { return m_CanRenew; }
            set { m_CanRenew = value; }
        }
    };
}
