/*
 * Defines a mail-style message record and its attachments. IAttachMent.Alloc picks a concrete
 * attachment class by type. Each class writes or reads its fields in a fixed order to or from a
 * CDataArray, so Serial and Deserial must stay in step with each other and with the wire layout.
 * CMessageData holds sender, text, time and read or claim state, and collects attachments. Its
 * static helpers turn a message type and content into display text or a charm value; both parse
 * gift content as "id,count" through _GetGiftInfo.
 */
using System;
using System.Collections.Generic;
using ZaldaDor.Net.Protocol;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    // Attachment
    public abstract class IAttachMent
    {
        public abstract void Serial(CDataArray data);
        public abstract void Deserial(CDataArray data, ref int index);
        /// <summary>
        /// Returns null for any type other than goods or gold; AddAttachMent ignores such a null.
        /// </summary>
        public static IAttachMent Alloc(AttachmentType Type)
        {
            switch (Type)
            {
                case AttachmentType.TYPE_GOODS:
                    return new CAttachMentGoods();
                case AttachmentType.TYPE_GOLD:
                    return new CAttachMentGold();
                default:
                    return null;
            }
        }
    }

    public class CAttachMentGoods : IAttachMent
    {
        public int m_GoodsID = 0;
        public int m_Count = 0;
        public int m_Valid = 0;

        public override void Serial(CDataArray data)
        {
            data.Push(m_GoodsID);
            data.Push(m_Count);
            data.Push(m_Valid);
        }

        /// <summary>
        /// index is the last position already consumed, and each field pre-increments it. Goods
        /// reads three slots and leaves index on the last one; gold reads one. Absent values become
        /// -1.
        /// </summary>
        public override void Deserial(CDataArray data, ref int index)
        {
            m_GoodsID = data.GetInt(++index, -1);
            m_Count = data.GetInt(++index, -1);
            m_Valid = data.GetInt(++index, -1);
        }
    }

    public class CAttachMentGold : IAttachMent
    {
        public int m_GoldNumber = 0;

        public override void Serial(CDataArray data)
        {
            data.Push(m_GoldNumber);
        }

        public override void Deserial(CDataArray data, ref int index)
        {
            m_GoldNumber = data.GetInt(++index, -1);
        }
    }

    public  class CMessageData  //CMessageData 对应一条相应的消息，消息类型
    {
        public enumMessageType m_Type;
        public enumPlayerMessageType m_SubType;
        public long m_SenderPhoto = 0;
        public long m_SenderID;
        public string m_SenderName;
        public int m_SenderSex;
        public string m_Title;
        public string m_Description;
        public string m_Time;
        public int m_CharmValue = 0;

        public int m_MsgID = 0;                              //消息ID
        public bool m_HasAttachment = false;           //是否带附件
        public bool m_IsReadAlready = false;         //是否已读
        public bool m_IsGetAttachment = false;      //是否已领取附件
        /// <summary>
        /// Created by the first AddAttachMent and null until then, which the count and index
        /// getters treat as empty.
        /// </summary>
        private   List<IAttachMent> m_listAttachMent=null;


        //更加消息的类型和内容解析出实际应该提示的文本
        public static string GetDescription(enumMessageType type, enumPlayerMessageType subType, bool bHasAttachment, string content,string sender_name)
        {
            string description = "";
            // Attached messages and system messages show the raw content. For player messages each
            // subtype picks a text template. Gift fills it with the sender name and a gift label
            // ending in "X3" for a count of 3; rename fills it with the content; the common
            // subtype returns the content as is. Any other type or subtype returns an empty
            // string.
            if (bHasAttachment == true)
            {
                return content;
            }
            if (type == enumMessageType.enumMessageType_System) 
            {
                {
                    return content;
                }
                
            }

            if (type == enumMessageType.enumMessageType_Player)
            {
                if (subType == enumPlayerMessageType.PlayerMsgType_Praise)
                {
                    description = CTextHelp.GetInstance().GetText("messagebox_player_praise");
                }
                else if (subType == enumPlayerMessageType.PlayerMsgType_Gift)
                {
                    int giftID = 0;
                    int giftCount = 0;
                    CDataProperty giftConfigInfo = null;
                    _GetGiftInfo(content, ref giftID, ref giftCount, ref giftConfigInfo);
					// Falls back to "???" when the gift id is not positive, the property lookup
					// returns nothing, or the config has no name.
					string giftName = null != giftConfigInfo ? giftConfigInfo.GetWideStr("name", "???") : "???";
                    giftName = giftName + "X" + giftCount.ToString();
                    description = CTextHelp.GetInstance().GetText("messagebox_player_give_gift");
                    description = string.Format(description, sender_name, giftName);
                }
                else if (subType == enumPlayerMessageType.PlayerMsgType_BeAttention)
                {
                    description = CTextHelp.GetInstance().GetText("messagebox_player_be_attention");
                }
                else if (subType == enumPlayerMessageType.PlayerMsgType_BeFriend)
                {
                    description = CTextHelp.GetInstance().GetText("messagebox_player_be_friend");
                }
                else if (subType == enumPlayerMessageType.PlyaerMsgType_Commaon) 
                {
                    return content;
                }
                else if(subType == enumPlayerMessageType.PlayerMsgType_Rename)
                {
                    description = CTextHelp.GetInstance().GetText("change_name_mail");
                    description = string.Format(description, content);
                }
                else if (subType == enumPlayerMessageType.PlayerMsgType_EnterIdolShow) 
                {
                    description = CTextHelp.GetInstance().GetText("enter_idolshow");
                }
            }
            return description;
        }
        public static int GetCharmValue(enumMessageType type, enumPlayerMessageType subtype, string content)
        {
            // Only player gift messages with content score: charmPower from the gift config times
            // the count. charmPower 10 with content "5,3" gives 30. A missing config or any other
            // message gives 0.
            if (type == enumMessageType.enumMessageType_Player && subtype == enumPlayerMessageType.PlayerMsgType_Gift && string.IsNullOrEmpty(content) == false)
            {
                int giftID = 0;
                int giftCount = 0;
                CDataProperty giftConfigInfo = null;
                _GetGiftInfo(content, ref giftID, ref giftCount, ref giftConfigInfo);
                int charmValue = null != giftConfigInfo ? giftConfigInfo.GetInt("charmPower", 0) : 0;
                charmValue *= giftCount;
                return charmValue;
            }
            
            return 0;
        }
        public CMessageData()
        { }
        public CMessageData(enumMessageType type, long photoID, Int64 senderID, string senderName, int senderSex, string title, string desc, string time, int charmValue, int messageID, bool hasAttachment, bool isRead, bool isReceived)
        {
            m_Type = type;
            m_SenderPhoto = photoID;
            m_SenderID = senderID;
            m_SenderName = senderName;
            m_SenderSex = senderSex;
            m_Title = title;
            m_Description = desc;
            m_Time = time;
            m_CharmValue = charmValue;
            m_MsgID = messageID;
            m_HasAttachment = hasAttachment;
            m_IsReadAlready = isRead;
            m_IsGetAttachment = isReceived;
            return;
        }

        public int GetAttachmentCount()
        {
            if (null == m_listAttachMent )
                return 0;
            return m_listAttachMent.Count;
        }
        public IAttachMent GetAttachment(int nIndex)
        {
            // Returns null for a negative or out-of-range index instead of throwing.
            if ( null == m_listAttachMent || 0 > nIndex || m_listAttachMent.Count <= nIndex)
                return null;
            return m_listAttachMent[nIndex];
        }
        public void AddAttachMent(IAttachMent ptr)
        {
            if (null == ptr)
                return;
            if (null == m_listAttachMent)
                m_listAttachMent = new List<IAttachMent>();
            m_listAttachMent.Add(ptr);
        }

        public bool SetState(string type, bool isHappend)
        {
            if (string.IsNullOrEmpty(type))
                return false;
            // Matches the trimmed, lower-cased key, so " Read " sets the read flag. Unknown or
            // empty keys change nothing and return false.
            switch (type.ToLower().Trim())
            {
                case "receive":
                    m_IsGetAttachment = isHappend;
                    break;
                case "read":
                    m_IsReadAlready = isHappend;
                    break;
                default:
                    return false;
               
            }
            return true;
        }

        private static bool _GetGiftInfo(string strGiftInfo, ref int giftID, ref int giftCount, ref CDataProperty configInfo)
        {
            // Outputs are reset first, so a false return leaves zeros and null. Content is parsed
            // as "id,count" with extra fields ignored. Non-numeric fields make Convert.ToInt32
            // throw.
            giftID = 0;
            giftCount = 0;
            configInfo = null;
            if (String.IsNullOrEmpty(strGiftInfo))
            {
                return false;
            }

            string[] giftInfos = strGiftInfo.Split(',');
            if (giftInfos.Length >= 2)
            {
                giftID = System.Convert.ToInt32(giftInfos[0]);
                giftCount = System.Convert.ToInt32(giftInfos[1]);
                // Ids above 30000 are looked up as they are. Positive ids up to 30000 are offset
                // by 20001, so 5 becomes 20006. Ids of 0 or below get no config.
                configInfo = giftID > 0 ? CPropManager.GetLocalProperty(giftID > 30000 ? giftID : giftID + 20001) : null;
                return true;
            }

            return false;
        }


    }




}
