/*
 * Builds concrete prop objects from their config id and defines the prop subclasses, each of which
 * only reports its enumPropType and has an empty use action. Create picks the subclass from the
 * local config's logicTypeName when present, otherwise from the config id's ten-thousands bucket,
 * then fills in the inherited fields. Local config and live server data are not stored on the
 * item; they are fetched through CPropManager by configID and serverID each time they are asked
 * for.
 */
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    public abstract class CPropItem : CItemBase
    {
        /// <summary>
        /// Maps a logicTypeName string to a new subclass instance; any unrecognized name gives a
        /// MiscPropItem.
        /// </summary>
        public static CPropItem GetItemByName(string name)
        {
            CPropItem item = null;
            switch (name)
            {
                case "MiscProp":
                    item = new MiscPropItem();
                    break;
                case "InteractionProp":
                    item = new InteractionPropItem();
                    break;
                case "PresentProp":
                    item = new PresentPropItem();
                    break;
                case "FunctionProp":
                    item = new FunctionPropItem();
                    break;
                case "WorkShopProp":
                    item = new WorkShopPropItem();
                    break;
                case "PetProp":
                    item = new PetPropType();
                    break;
                case "ChatBubble":
                    item = new ChatBubbleType();
                    break;
                case "HeadBox":
                    item = new HeadBoxType();
                    break;
                case "EnterRoomAnim":
                    item = new EnterRoomAnimType();
                    break;
                default:
                    item = new MiscPropItem();
                    break;
            }
            return item;
        }

        /// <summary>
        /// Integer division selects the fallback bucket: 23015 / 10000 = 2 gives
        /// InteractionPropItem, and 110001 / 10000 = 11 gives PetPropType. Negative ids such as -5
        /// truncate to 0 and give MiscPropItem, as does any unlisted bucket such as 5 or 6.
        /// ChatBubble, HeadBox and EnterRoomAnim types are reachable only through logicTypeName.
        /// </summary>
        public static CPropItem Create(int configId, int serverId, int fashion, ItemQuality quality, CDataProperty property, PackageItemType type, int canRenew)
        {
            CPropItem item = null;
            CDataProperty configProperty = CPropManager.GetLocalProperty(configId);
            if (configProperty != null && configProperty.Exist("logicTypeName"))
            {
                item = GetItemByName(configProperty.GetWideStr("logicTypeName", ""));
            }
            else
            {
                int configCategory = configId / 10000;
                switch (configCategory)
                {
                    case 0:
                    case 9:
                        item = new MiscPropItem();
                        break;
                    case 2:
                        item = new InteractionPropItem();
                        break;
                    case 3:
                        item = new PresentPropItem();
                        break;
                    case 1:
                    case 4:
                        item = new FunctionPropItem();
                        break;
                    case 7:
                    case 8:
                    case 10:
                        item = new WorkShopPropItem();
                        break;
                    case 11:
                        item = new PetPropType();
                        break;
                    default:
                        item = new MiscPropItem();
                        break;
                }
            }

            if (item != null)
                item.init(configId, serverId, fashion, quality, property, type, canRenew);

            return item;
        }
        /// <summary>
        /// Copies the arguments into the inherited fields; the GetLocalConfig result is not kept.
        /// </summary>
        private void init(int _configId, int _serverId, int _fashion, ItemQuality _quality, CDataProperty _property, PackageItemType _type, int _canRenew)
        {
            configID = _configId;
            serverID = _serverId;
            fashionStarValue = _fashion;
            quality = _quality;
            property = _property;
            type = _type;
            canRenew = _canRenew;
            GetLocalConfig();
        }
        /// <summary>
        /// Returns null for negative config ids without consulting the config table; otherwise
        /// returns whatever CPropLocalConfig holds, which may also be null.
        /// </summary>
        public CDataProperty GetLocalConfig()
        {
            if (configID < 0)
            {
                return null;
            }
            return CPropManager.GetLocalProperty(configID);
        }

        /// <summary>
        /// Live server-side properties from the pool entry for this serverID; null when the pool
        /// has no such id.
        /// </summary>
        public CDataProperty GetNetProperty()
        {
            return CPropManager.GetNetProperty(serverID);
        }

        public abstract void DoUsePropItem();
        public abstract enumPropType GetPropType();

        /// <summary>
        /// Usable only when the config exists and its enableUse value is non-zero; a missing key
        /// reads as 0.
        /// </summary>
        public virtual bool IsEnableUsedActivie()
        {
            CDataProperty local_pro = CPropManager.GetLocalProperty(configID);
            if (local_pro == null) return false;

            if (0 == local_pro.GetInt("enableUse", 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The base and every subclass here refuse gifting, since none overrides this method.
        /// </summary>
        public virtual bool IsCanSendAsGift()
        {
            return false;
        }
    }

    /// <summary>
    /// Reports enumPropType_All, the same value CPropManager uses for its combined group.
    /// </summary>
    public class MiscPropItem : CPropItem
    {
        public override void DoUsePropItem()
        {

        }
        public override enumPropType GetPropType()
        {
            return enumPropType.enumPropType_All;
        }
    }

    public class InteractionPropItem : CPropItem
    {
        public override void DoUsePropItem()
        {

        }
        public override enumPropType GetPropType()
        {
            return enumPropType.enumPropType_Interaction;
        }
    }

    public class PresentPropItem : CPropItem
    {
        public override void DoUsePropItem()
        {

        }
        public override enumPropType GetPropType()
        {
            return enumPropType.enumPropType_Present;
        }
    }
    public class FunctionPropItem : CPropItem
    {
        public override void DoUsePropItem()
        {

        }
        public override enumPropType GetPropType()
        {
            return enumPropType.enumPropType_Function;
        }
    }

    public class WorkShopPropItem : CPropItem
    {
        public override void DoUsePropItem()
        {

        }
        public override enumPropType GetPropType()
        {
            return enumPropType.enumPropType_WorkShop;
        }
    }


    public class PetPropType : CPropItem
    {
        public override void DoUsePropItem()
        {

        }
        public override enumPropType GetPropType()
        {
            return enumPropType.enumPropType_Pet;
        }
    }

    public class EnterRoomAnimType : CPropItem
    {
        public override void DoUsePropItem()
        {

        }
        public override enumPropType GetPropType()
        {
            return enumPropType.enumPropType_EnterRoomAnim;
        }
    }

    public class HeadBoxType : CPropItem
    {
        public override void DoUsePropItem()
        {

        }
        public override enumPropType GetPropType()
        {
            return enumPropType.enumPropType_HeadBox;
        }
    }

    public class ChatBubbleType : CPropItem
    {
        public override void DoUsePropItem()
        {

        }
        public override enumPropType GetPropType()
        {
            return enumPropType.enumPropType_ChatBubble;
        }
    }
}
