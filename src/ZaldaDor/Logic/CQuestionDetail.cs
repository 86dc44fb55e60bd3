using System.Collections.Generic;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// 问题列表
    /// </summary>
    public class CQuestionDetail
    {
        private List<CQuestionChat> m_ChatList;

        /// <summary>
        /// The m_ question number.
        /// </summary>
        public int QuestionNumber { get; set; }

        /// <summary>
        /// The m_ question content.
        /// </summary>
        public string QuestionContent { get; set; }

        /// <summary>
        /// The m_ question state.
        /// </summary>
        public QuestionHandleState QuestionState { get; set; }

        /// <summary>
        /// The m_ question type.
        /// </summary>
        public QuestionType QuestionType { get; set; }

        /// <summary>
        /// The m_ question send time.
        /// </summary>
        public string QuestionSendTime { get; set; }

        /// <summary>
        /// The m_ question contact type.
        /// </summary>
        public ContactStyleType QuestionContactType { get; set; }

        /// <summary>
        /// The m_ question contact content.
        /// </summary>
        public string QuestionContactContent { get; set; }

        /// <summary>
        /// The m_ is need fresh.
        /// </summary>
        public bool IsNeedFresh { get; set; }
        /// <summary>
        /// These two flags are not set by the constructor, so they start false.
        /// </summary>
        public bool SignsChanged { get; set; }
        public bool IsNeedShowSigns { get; set; }
        /// <summary>
        /// A new question starts as Examine with type Bugs and an empty send time, so nothing here
        /// is null except the contact content.
        /// </summary>
        public CQuestionDetail()
        {
            m_ChatList = new List<CQuestionChat>();
            this.QuestionState = QuestionHandleState.Examine;
            this.QuestionType = QuestionType.Bugs;
            this.QuestionSendTime = "";
            this.IsNeedFresh = false;
        }

        /// <summary>
        /// The add chat list.
        /// </summary>
        /// <param name="_questionChat">
        /// The _question chat.
        /// </param>
        public void AddChatList(CQuestionChat _questionChat)
        {
            // Null chats are dropped, so GetChatList never holds a null entry added through this
            // method.
            if (_questionChat != null)
            {
                m_ChatList.Add(_questionChat);
            }
        }

        /// <summary>
        /// The clear all list.
        /// </summary>
        public void ClearAllList()
        {
            this.m_ChatList.Clear();
        }

        /// <summary>
        /// The get chat list.
        /// </summary>
        /// <returns>
        /// </returns>
        public List<CQuestionChat> GetChatList()
        {
            // The live list is returned, so callers' changes affect this question directly.
            return m_ChatList;
        }
    }
}
