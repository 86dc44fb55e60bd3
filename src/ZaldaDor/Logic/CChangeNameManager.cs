using ZaldaDor.Framework.Misc;
using ZaldaDor.Net.Protocol;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// New names: a random one comes from the name library and, when it must be unique, is checked
    /// with the server, another being tried until the retry limit; the page polls IsNeedRefreshName.
    /// </summary>
    public class CChangeNameManager
    {
        static CChangeNameManager s_Instance;
        CChangeNameInfo m_Info = new CChangeNameInfo();

        public static CChangeNameManager GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new CChangeNameManager();
            }
            return s_Instance;
        }

        public CChangeNameInfo InformationContainer
        {
            get { return m_Info; }
        }

        public bool IsNeedRefreshName { get; set; }

        public string NewName { get; set; }

        public void GetRandomName(int sex, bool bUnique, int maxRetryTimes)
        {
            m_Info.IsRandomType = true;
            m_Info.Sex = sex;
            m_Info.IsUnique = bUnique;
            m_Info.MaxRetryTimes = maxRetryTimes;
            m_Info.RequestedTimes = 0;
            RequestRandomName();
        }

        // A random name for the page that is open, of the main role's sex.
        public void GetRandomName()
        {
            GetRandomName(IHelp.GetMainRole().GetSex(), m_Info.IsUnique, m_Info.MaxRetryTimes);
        }

        public bool IsChangeNameCard(int configID)
        {
            return (int)enumItemID.Change_name_card == configID || (int)enumItemID.Change_name_guild == configID;
        }

        // The module's initializer has filled the shared container; the page reads it when shown.
        public void ShowChangeNameWnd(CChangeNameInfo info)
        {
            m_Info = info;
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_ChangeName);
        }

        public void HideChangeNameWnd()
        {
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_ChangeName);
        }

        public string GetTitle(enumChangeNameModule type)
        {
            return CTextHelp.GetInstance().GetText("ChangeName_Title_" + (int)type);
        }

        // The message names the diamonds a change costs without a card.
        public string GetMessage(enumChangeNameModule type)
        {
            return string.Format(CTextHelp.GetInstance().GetText("ChangeName_Message_" + (int)type), m_Info.DiamondCount);
        }

        // Asks the module to send the new name; an empty name is not sent.
        public bool RequestChangeName()
        {
            if (string.IsNullOrEmpty(NewName) || null == m_Info.Requestor)
            {
                return false;
            }
            m_Info.Request();
            return true;
        }

        public void OnCheckNameResult(SMsgCheckNameResult msg)
        {
            if (0 == msg.result)
            {
                SetNewName(msg.new_name);
            }
            else if (m_Info.IsRandomType && m_Info.RequestedTimes < m_Info.MaxRetryTimes)
            {
                RequestRandomName();
            }
        }

        // A name change's result goes back to the module that asked for it.
        public void ResponseChangeName(CDataArray msg)
        {
            if (null != m_Info.Responsor)
            {
                m_Info.Response(msg);
            }
        }

        void RequestRandomName()
        {
            string name = CRandomRoleName.GetInstance().GetName(m_Info.Sex);
            ++m_Info.RequestedTimes;
            if (!m_Info.IsUnique || string.IsNullOrEmpty(name))
            {
                SetNewName(name);
                return;
            }
            CMsgCheckName msg = new CMsgCheckName();
            msg._newName = name;
            CRoot.GetInstance().GetNetService().SendMsgStruct(msg);
        }

        void SetNewName(string name)
        {
            NewName = name;
            IsNeedRefreshName = true;
        }
    }
}
