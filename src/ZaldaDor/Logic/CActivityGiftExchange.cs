/*
 * Holds a gift-code exchange result as public fields read from a server data array starting at
 * slot 2: key, key status, gift type, then gift name.
 */
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;

namespace ZaldaDor.Logic
{
    public class CActivityGiftExchange : IActivityDetail
    {
        public string m_giftKey;
        public int m_giftType;
        public int m_keyStatus;
        public string m_giftName;
        public CActivityGiftExchange()
        {

        }

        protected override bool Deserial(CDataArray msg)
        {
            int index = 1;
            m_giftKey = msg.GetWideStr(++index, "");
            m_keyStatus = msg.GetInt(++index, 0);
            m_giftType = msg.GetInt(++index, 0);
            m_giftName = msg.GetWideStr(++index, "");
            return true;
        }
    }
}
