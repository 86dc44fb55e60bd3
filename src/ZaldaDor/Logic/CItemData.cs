/*
 * Concrete CItemBase that adds nothing; the empty constructor passes zero ids, default quality, a
 * fresh empty property, Clothing type and 1 for canRenew and tag.
 */
using UnityEngine;


namespace ZaldaDor.Logic
{
    public class CItemData : CItemBase
    {
        public CItemData()
            : this(0, 0, 0, ItemQuality.DEFAULT, new CDataProperty(), PackageItemType.Clothing, 1, 1)
        {

        }

        public CItemData(int configId, int serverId, int fashion, ItemQuality quality, CDataProperty property, PackageItemType type, int canRenew, int tag)
            : base(configId, serverId, fashion, quality, property, type, canRenew, tag)
        {

        }
    }
}
