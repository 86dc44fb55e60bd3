using System.Collections.Generic;
using ZaldaDor.Logic;

namespace ZaldaDor.Net
{
    /// <summary>
    /// Mail replies, handed to CMessageManager.
    /// </summary>
    public static class CCustomMsgProcMessage
    {
        // The result code of a sent mail; nothing in the client sends mail, so it is only logged.
        public static void OnSendMailResult(CDataArray msg)
        {
            IHelp.GetLogManager().Log("send mail result:" + msg.GetInt(1, 0));
        }

        // The type of the new mail; its tab in the mailbox gets a sign.
        public static void OnNewMailNotify(CDataArray msg)
        {
            CSignsManager.GetInstance().AddSetMainType(new CSignsManager.TypeClass((int)ENSignType.ENSIGN_TYPE_MAIL, msg.GetInt(1, 0)));
            CSignsManager.GetInstance().RefreshSigns();
        }

        /// <summary>
        /// Type, the mailbox's total for it and the page's count, then each mail: id, sub type,
        /// sender id, photo, name and sex, title, content, time, attachment, read and received
        /// flags.
        /// </summary>
        public static void OnMailListData(CDataArray msg)
        {
            int pos = 0;
            enumMessageType type = (enumMessageType)msg.GetInt(++pos, 0);
            int serverCount = msg.GetInt(++pos, 0);
            int count = msg.GetInt(++pos, 0);
            List<CMessageData> page = new List<CMessageData>();
            for (int i = 0; i < count; ++i)
            {
                int msgID = msg.GetInt(++pos, 0);
                enumPlayerMessageType subType = (enumPlayerMessageType)msg.GetInt(++pos, 0);
                long senderID = msg.GetLong(++pos, 0);
                long photo = msg.GetLong(++pos, 0);
                string name = msg.GetWideStr(++pos, "");
                int sex = msg.GetInt(++pos, 0);
                string title = msg.GetWideStr(++pos, "");
                string content = msg.GetWideStr(++pos, "");
                string time = msg.GetWideStr(++pos, "");
                bool hasAttachment = 0 != msg.GetInt(++pos, 0);
                bool isRead = 0 != msg.GetInt(++pos, 0);
                bool isReceived = 0 != msg.GetInt(++pos, 0);
                CMessageData data = new CMessageData(type, photo, senderID, name, sex, title,
                    CMessageData.GetDescription(type, subType, hasAttachment, content, name), time,
                    CMessageData.GetCharmValue(type, subType, content), msgID, hasAttachment, isRead, isReceived);
                data.m_SubType = subType;
                page.Add(data);
            }
            CMessageManager.GetInstance().OnMessagePage(type, serverCount, page);
        }

        /// <summary>
        /// An opened mail: its id, content and attachment count, then each attachment's type and
        /// fields.
        /// </summary>
        public static void OnMailInfoData(CDataArray msg)
        {
            int pos = 0;
            CMessageData data = CMessageManager.GetInstance().GetMessageByID(msg.GetInt(++pos, 0));
            string content = msg.GetWideStr(++pos, "");
            if (null == data)
            {
                return;
            }
            data.m_Description = CMessageData.GetDescription(data.m_Type, data.m_SubType, data.m_HasAttachment, content, data.m_SenderName);
            int count = msg.GetInt(++pos, 0);
            for (int i = 0; i < count; ++i)
            {
                IAttachMent attachment = IAttachMent.Alloc((AttachmentType)msg.GetInt(++pos, 0));
                if (null == attachment)
                {
                    return;
                }
                attachment.Deserial(msg, ref pos);
                data.AddAttachMent(attachment);
            }
        }

        // Nothing in the client deletes mail either, so this result is only logged too.
        public static void OnDeleteMailResult(CDataArray msg)
        {
            IHelp.GetLogManager().Log("delete mail result:" + msg.GetInt(1, 0));
        }
    }
}
