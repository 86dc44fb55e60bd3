/*
 * Holds the state of one rename operation: which module it belongs to, the current name, fee
 * settings, retry counters and three callbacks. Request and Response pass the current
 * OperationType to the Requestor and Responsor delegates, so both must be assigned before they are
 * called. Clear resets every field to its "unset" value. FeeType works out how the rename is paid
 * for from CardID, GoldCount and DiamondCount.
 */
using ZaldaDor.Framework;
using UnityEngine;
using ZaldaDor.Framework.Ini;
using ZaldaDor.Framework.Localization;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

namespace ZaldaDor.Logic
{
    public class CChangeNameInfo
    {
        public enumChangeNameModule OperationType;
        public string CurrentName;
        public enumItemID CardID;
        public int GoldCount;
        public int DiamondCount;
        public bool IsRandomType;
        public int Sex;
        public bool IsUnique;
        public int MaxRetryTimes;
        public int RequestedTimes;
        public string MaxCharNum;
        public OnChangeNameCallback Requestor; // 请求购买改名卡的回调函数
        public OnChangeNameCallback Responsor; // 响应上下文的回调函数
        public OnChangeNameCallback CancelCallback; // 操作失败后的改名卡缓存数据清理函数
        public CDataArray CustomParams;

        public CChangeNameInfo()
        {
            CustomParams = new CDataArray();
            Clear();
        }

        public void Clear()
        {
            // Count acts as the "no module" value here, and as the "no card" value for CardID,
            // which FeeType checks.
            OperationType = enumChangeNameModule.Count;
            CurrentName = string.Empty;
            CardID = enumItemID.Count;
            // -1 means "not priced": FeeType only counts strictly positive gold or diamond
            // amounts.
            GoldCount = -1;
            DiamondCount = -1;
            IsRandomType = false;
            Sex = 0;
            IsUnique = true;
            MaxRetryTimes = 3;
            RequestedTimes = 0;
            Requestor = null;
            Responsor = null;
            CancelCallback = null;
            // The array is emptied rather than replaced, so anyone holding CustomParams keeps the
            // same instance.
            CustomParams.Clear();
        }

        public void Request()
        {
            // CustomParams is the request payload; a requestor can read back values pushed into it
            // before this call.
            Requestor(OperationType, CustomParams);
        }

        public void Response(CDataArray retParameter)
        {
            Responsor(OperationType, retParameter);
        }

        /// <summary>
        /// A card ID other than Count means the fee is paid with an item; with no card ID set, a
        /// positive gold count means GOLD, else a positive diamond count DIAMOND, else Free.
        /// </summary>
        public enumFeeType FeeType
        {
            get
            {
                enumFeeType curType = enumFeeType.Free;
                // The card check comes first, so CardID = Change_name_card with DiamondCount = 499
                // still yields ITEM.
                if (enumItemID.Count != CardID)
                {
                    curType = enumFeeType.ITEM;
                }
                else if (enumFeeType.Free == curType)
                {
                    if (0 < GoldCount)
                    {
                        curType = enumFeeType.GOLD;
                    }
                    else if (0 < DiamondCount)
                    {
                        curType = enumFeeType.DIAMOND;
                    }
                }
                return curType;
            }
        }
    }
}
