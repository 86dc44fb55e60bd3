/*
 * Keeps the player's customer-service questions in a lazily created singleton and exchanges them
 * with a web service. Each Request, Submit or Remove method reads a URL from CNetServerConfig,
 * builds a query string or form body, and queues a nested message on the web thread. Most of these
 * requests are signed with a lowercase MD5 hex of "name=value#secret=SIGN_SECRET". Each nested
 * class handles its own reply in OnEndExcute and writes the result back into this singleton,
 * CSignsManager or the UI. Submit and reply set InCD and m_checkState to Begin before sending, and
 * their handlers reset both and stop CheckTimeOut. Detail replies are stored into whichever
 * question SetActiveQuestionID last selected.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZaldaDor.Framework.Thread;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Net;
using LitJson;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Security.Cryptography;
using ZaldaDor.Framework;
using S_VALUE_TYPE = System.Int32;


/// <summary>
/// 问题管理器
/// </summary>
namespace ZaldaDor.Logic
{
    public class CQuestionManger
    {
        /// <summary>
        /// Overwritten in the constructor by CPriroNorApi.GetSecret(). It is appended after
        /// "#secret=" in the signed strings and is never sent as a parameter itself.
        /// </summary>
        private string SIGN_SECRET = "<SIGN_SECRET>";
        /// <summary>
        /// Overwritten in the constructor by CPriroNorApi.GetAppKey() and sent as the "key"
        /// parameter on every signed request.
        /// </summary>
        public string Key = "<APP_KEY>";
        public string ChennelId = "<CHANNEL_ID>";
        /// <summary>
        /// Not reassigned in this class. It is the signed value for the list and submit requests,
        /// so those signatures change only if this field is changed.
        /// </summary>
        public string OpenID = "<OPEN_ID>";
        /// <summary>
        /// Used as the "gameid" parameter and as the first format argument of the sign-list URL
        /// template.
        /// </summary>
        public string GameID = "1";

        /// <summary>
        /// The four device fields are captured once in the constructor and sent only by
        /// SubmitQuestion.
        /// </summary>
        private string PhoneName = "";
        private string PhoneMemory = "";
        private string PhoneNetwork = "";
        private string PhoneOS = "";
        /// <summary>
        /// Stays -1 until SetActiveQuestionID is called. The detail and reply handlers look the
        /// question up by this value, not by the id they requested.
        /// </summary>
        private int CurrentSelectQuestionID = -1;
        /// <summary>
        /// Only the list handler sets this, and only when the server returns code "1". This class
        /// never sets it back to false.
        /// </summary>
        public bool isRefresh= false;//检查是否需要刷新问题列表;


        private static CQuestionManger s_Instance = null;

        /// <summary>
        /// Begin while a submit or reply is in flight, End otherwise. CheckTimeOut treats any value
        /// other than End as a timed-out request.
        /// </summary>
        public enumCheckState m_checkState;   //点击提交按钮之后的反馈时间状态
        public bool InCD = false;       //提交按钮的冷却状态
        public float BugSubmitCDTime = 0;  //是否在CD期间
        public float BugTimeout = 0;       //提交超时时间，提交超时时间大于BugSubmitCDTime

        /// <summary>
        /// Replaced wholesale by each successful list response and capped at MaxShowQuestionNum
        /// entries.
        /// </summary>
        private List<CQuestionDetail> m_QuestionList;//玩家问题列表
        /// <summary>
        /// Filled only through AddChangeQuestionID, which keeps ids unique.
        /// </summary>
        private List<int> m_ChangeQuestionList;//改变回答状态的问题列表

        //构造
        private CQuestionManger()
        {
            m_QuestionList = new List<CQuestionDetail>();
            m_ChangeQuestionList = new List<int>();
            InCD = false;
            // Both timing values are read from CMiscConfig once, at construction, and written into
            // the fields by ref.
            CMiscHelp.ToFloat(CMiscConfig.GetInstance().GetValue("BugSubmitCD"), ref  BugSubmitCDTime);
            CMiscHelp.ToFloat(CMiscConfig.GetInstance().GetValue("BugTimeout"), ref  BugTimeout);
            m_checkState = enumCheckState.enumCheckState_End;
            // Because the instance is a singleton, these three values are fixed after the first
            // GetInstance call.
            ChennelId = CPriroNorApi.GetInstance().GetChannelId();
            SIGN_SECRET = CPriroNorApi.GetInstance().GetSecret();
            Key = CPriroNorApi.GetInstance().GetAppKey();
            PhoneName = SystemInfo.deviceModel;
            PhoneMemory = SystemInfo.systemMemorySize.ToString();
            // Reachability is sampled once. ReachableViaCarrierDataNetwork falls to "mobile", and
            // later network changes are not reflected in submitted questions.
            if (Application.internetReachability == NetworkReachability.NotReachable)
                PhoneNetwork = "noSignal";
            else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                PhoneNetwork = "wifi";
            else
                PhoneNetwork = "mobile";
            PhoneOS = SystemInfo.operatingSystem;
        }
        //获取Instance实例
        public static CQuestionManger GetInstance()
        {
            // Created on the first call with no locking, and the constructor reads Unity's
            // SystemInfo and Application there.
            if (s_Instance == null)
            {
                s_Instance = new CQuestionManger();
            }
            return s_Instance;
        }

        //问题提交初始化检查
        public void InitCheckState(bool firstCall, float fTimeDelta, int userData)
        {
            // Only ends the submit cooldown. Its (bool, float, int) signature matches the
            // event-callback shape that CheckTimeOut also uses with the event manager.
            InCD = false;
        }
        //问题提交超时检查
        public void CheckTimeOut(bool firstCall, float fTimeDelta, int userData)
        {
            // The submit and reply handlers set End and stop this event when their response
            // arrives. So if this still sees a non-End state, no response came in time: the player
            // gets the BugSubmitTimeout hint and the state is closed.
            if (m_checkState != enumCheckState.enumCheckState_End)
            {
                CMsgManager.GetInstance().PushHintUseTextHelp("BugSubmitTimeout", true);
                m_checkState = enumCheckState.enumCheckState_End;

            }


        }
        #region 签名相关

        /// <summary>
        /// 问题改变回答列表标记
        /// </summary>
        public void RequestQuestionChangeList()
        {
            // Uses the main role's user id, so the main role must exist when this is called.
            RequestQuestionChangeList(IHelp.GetMainRole().GetUserId());
        }
        /// <summary>
        /// Unsigned GET whose whole request lives in the URL template; the reply is a bare "0" or
        /// "1".
        /// </summary>
        public void RequestQuestionChangeList(long roleID)
        {
            CQuestionChangeListMsg request = new CQuestionChangeListMsg();

            string request_url = CNetServerConfig.GetInstance().GetConfigString("GetQuestionSignsURL", "");
            string roleIDComplete = "";
            // Left-pads the id with zeros to at least 16 characters. For example, 1234567 (7
            // digits) becomes "0000000001234567". An id longer than 16 characters is not padded,
            // and only its first 16 characters are split.
            for (int i = 0; i < Mathf.Max(16 - roleID.ToString().Length, 0); i++)
            {
                roleIDComplete += "0";
            }
            roleIDComplete += roleID.ToString();
            // For the example above, the arguments are GameID, "0000", "0000", "0123", "4567" and
            // then 1234567 unpadded. Which of them appear depends on the placeholders in the
            // configured template.
            request_url = string.Format(request_url, GameID, roleIDComplete.Substring(0, 4), roleIDComplete.Substring(4, 4), roleIDComplete.Substring(8, 4), roleIDComplete.Substring(12, 4), roleID);
            request.SetUrl(request_url);
            CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, request);
        }
        /// <summary>
        /// 客服回复标记移除请求
        /// </summary>
        /// <param name="questionId">问题id</param>
        public void RequestionRemoveSigns(int questionId)
        {
            CQuestionSignsRemove request = new CQuestionSignsRemove();
            // Stored on the message so the handler knows which local question to update.
            request.id = questionId;
            string request_url = CNetServerConfig.GetInstance().GetConfigString("RemoveQuestionSignsURL", "");
            //签名构造
            string needSignString = "fid={0}#secret={1}";
            string calString = string.Format(needSignString, questionId, SIGN_SECRET);
            // HashPasswordForStoringInConfigFile returns uppercase hex, so ToLower gives the
            // 32-character lowercase form. The same scheme is used by detail and reply (fid) and
            // by delete (id).
            String sign = FormsAuthentication.HashPasswordForStoringInConfigFile(calString, "MD5").ToLower();
            // Starts with "&" and goes through SetParams as the POST body. The GET requests
            // instead append a "?"-led query to the URL.
            string m_params = "&key=" + Key + "&fid=" + questionId + "&sign=" + sign;
            request.SetUrl(request_url);
            request.SetParams(m_params);
            CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, request);

        }
        //客服回复标记移除请求返回结果

        private class CQuestionSignsRemove : CThreadMsgWebPost
        {
            public int id;
            public override void OnEndExcute()
            {
                if (!IsSuccess())
                {
                    base.OnEndExcute();
                    return;
                }

                // The POST handlers read body text from RequestRefuse, while the GET handlers
                // decode GetBuffer() as UTF-8.
                string response = this.RequestRefuse;
                if (!string.IsNullOrEmpty(response))
                {
                    JsonReader read = new JsonReader(response);
                    JsonData data = JsonMapper.ToObject(read);
                    // Comparing ToString() against "1" lets both a JSON number 1 and a JSON string
                    // "1" pass.
                    if (data["code"].ToString() == "1")
                    {
                        CQuestionManger.GetInstance().GetQuestiondetailByNumber(id).IsNeedShowSigns = false;
                        CQuestionManger.GetInstance().GetQuestiondetailByNumber(id).SignsChanged = true;

                        if (!CQuestionManger.GetInstance().CheckIsNeedShowSignsButton())
                        {
                            CSignsManager.GetInstance().DeleteType((int)ENSignType.ENSIGN_TYPE_QUESTION, (int)ENSignIndex.ENSIGN_QUESTION_ROOT);
                            CSignsManager.GetInstance().RefreshSigns();
                        }
                    }
                }
                // Every path, including the early failure return, ends with base.OnEndExcute().
                base.OnEndExcute();
            }
        }

        /// <summary>
        /// The body is compared as plain text, not parsed as JSON. Only exactly "1" adds the root
        /// question sign; any other body leaves the signs as they are and never removes one.
        /// </summary>
        private class CQuestionChangeListMsg : CThreadMsgWebGet
        {
            //问题改变回答列表
            public override void OnEndExcute()
            {
                if (!IsSuccess())
                {
                    base.OnEndExcute();
                    return;
                }
                string response = string.Empty;
                // A size of zero or less yields an empty string, so no decoding is attempted and
                // nothing changes.
                response = (0 >= GetSize()) ? string.Empty : System.Text.Encoding.UTF8.GetString(GetBuffer(), 0, GetSize());
                if (!string.IsNullOrEmpty(response))
                {
                    if (response == "1")
                    {
                        CSignsManager.GetInstance().AddSetMainType(new CSignsManager.TypeClass((int)ENSignType.ENSIGN_TYPE_QUESTION, (int)ENSignIndex.ENSIGN_QUESTION_ROOT));
                        CSignsManager.GetInstance().RefreshSigns();
                    }
                    //0代表没有需要改变回答状态的
                    //1代表有需要改变回答状态的

                }
                base.OnEndExcute();
            }
        }
        #endregion
        #region  客服系统相关
        /// <summary>
        /// 发起问题列表请求
        /// </summary>
        public void RequestQuestionList()
        {
            RequestQuestionList(IHelp.GetMainRole().GetUserId());
        }
        /// <summary>
        /// The signature covers only OpenID. roleID is sent as userId but is not part of the signed
        /// string.
        /// </summary>
        public void RequestQuestionList(long roleID)
        {
            CContactCustomerListMsg request = new CContactCustomerListMsg();
            //URL拼接
            string request_url = CNetServerConfig.GetInstance().GetConfigString("QuestionList", "");
            //签名构造
            string needSignString = "openid={0}#secret={1}";
            string calString = string.Format(needSignString, OpenID, SIGN_SECRET);
            String sign = FormsAuthentication.HashPasswordForStoringInConfigFile(calString, "MD5").ToLower();
            //构造URL
            string m_params = "?key=" + Key + "&gameid=" + GameID + "&sign=" + sign + "&openid=" + OpenID + "&userId=" + roleID.ToString();
            request_url += m_params;
            request.SetUrl(request_url);
            CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, request);
        }
        /// <summary>
        /// 问题列表返回结果
        /// </summary>
        private class CContactCustomerListMsg : CThreadMsgWebGet
        {
            /// <summary>
            /// On code "1", rebuilds the question list from data["data"] and marks isRefresh.
            /// Otherwise it shows the server's msg text as a hint.
            /// </summary>
            public override void OnEndExcute()
            {
                if (!IsSuccess())
                {
                    base.OnEndExcute();
                    return;
                }

                //搜索返回的内容
                string response = string.Empty;
                response = (0 >= GetSize()) ? string.Empty : System.Text.Encoding.UTF8.GetString(GetBuffer(), 0, GetSize());
                if (!string.IsNullOrEmpty(response))
                {
                    JsonReader read = new JsonReader(response);
                    JsonData data = JsonMapper.ToObject(read);
                    if (data["code"].ToString() == "1")
                    {
                        JsonData jd = data["data"];
                        //先清空现有的问题集合
                        CQuestionManger.GetInstance().ClearAllQuestion();
                        //问题列表最大显示数量
                        int maxShowQuestionNum = 0;
                        // If the text is missing or not a number, TryParse leaves 0 and the loop
                        // adds nothing. With 12 returned items and a limit of 10, only the first
                        // 10 are kept.
                        int.TryParse(CTextHelp.GetInstance().GetText("MaxShowQuestionNum"), out maxShowQuestionNum);
                        bool isNeddShowSigns = false;
                        for (int i = 0; i < Math.Min(jd.Count, maxShowQuestionNum); i++)
                        {
                            JsonData o = jd[i];
                            CQuestionDetail cqd = new CQuestionDetail();
                            int questionNumber = -1;
                            // A non-numeric id becomes -1. status, type and isRead use int.Parse,
                            // which throws on non-numeric text.
                            int.TryParse(o["id"].ToString(), out questionNumber);
                            cqd.QuestionNumber = questionNumber;
                            cqd.QuestionContent = o["content"].ToString();
                            cqd.QuestionSendTime = o["createTime"].ToString();
                            // The casts accept any integer, including values not defined in
                            // QuestionHandleState or QuestionType.
                            cqd.QuestionState = (QuestionHandleState)int.Parse(o["status"].ToString());
                            cqd.QuestionType = (QuestionType)int.Parse(o["type"].ToString());
                            // Only an isRead value of exactly 1 marks the question as needing a
                            // sign.
                            cqd.IsNeedShowSigns = (int.Parse(o["isRead"].ToString()) == 1) ? true : false;
                            if (cqd.IsNeedShowSigns)
                            {
                                isNeddShowSigns = true;
                            }
                            // Every loaded question is flagged as changed, so its sign state is
                            // re-evaluated after a reload.
                            cqd.SignsChanged = true;
                            CQuestionManger.GetInstance().AddQuestionList(cqd);
                        }
                        // This only adds the root sign. When no loaded question needs one, a sign
                        // already set is not removed here.
                        if (isNeddShowSigns)
                        {
                            CSignsManager.GetInstance().AddSetMainType(new CSignsManager.TypeClass((int)ENSignType.ENSIGN_TYPE_QUESTION, (int)ENSignIndex.ENSIGN_QUESTION_ROOT));
                            CSignsManager.GetInstance().RefreshSigns();
                        }
                        CQuestionManger.GetInstance().isRefresh = true;
                    }
                    else
                    {
                        CMsgManager.GetInstance().PushHint(data["msg"].ToString(), true);
                    }
                }

                base.OnEndExcute();
            }
        }
        /// <summary>
        /// 请求某个问题的详情列表
        /// </summary>
        public void RequestQuestionDetail(int questionNumber)
        {
            CContactCustomerDetailListMsg request = new CContactCustomerDetailListMsg();
            //URL拼接
            string request_url = CNetServerConfig.GetInstance().GetConfigString("QuestionDetailList", "");
            //签名构造
            string needSignString = "fid={0}#secret={1}";
            // Signed over "fid=<questionNumber>#secret=..." and sent as a GET query.
            string calString = string.Format(needSignString, questionNumber, SIGN_SECRET);
            String sign = FormsAuthentication.HashPasswordForStoringInConfigFile(calString, "MD5").ToLower();
            //构造URL
            string m_params = "?key=" + Key + "&fid=" + questionNumber + "&sign=" + sign;
            request_url += m_params;
            request.SetUrl(request_url);
            CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, request);
        }
        /// <summary>
        /// 查看问题详情列表
        /// </summary>
        private class CContactCustomerDetailListMsg : CThreadMsgWebGet
        {
            /// <summary>
            /// On code "1", the chat list of the currently selected question is replaced by
            /// data["data"], one CQuestionChat per entry.
            /// </summary>
            public override void OnEndExcute()
            {
                if (!IsSuccess())
                {
                    base.OnEndExcute();
                    return;
                }

                //搜索返回的内容
                string response = string.Empty;
                response = (0 >= GetSize()) ? string.Empty : System.Text.Encoding.UTF8.GetString(GetBuffer(), 0, GetSize());
                if (!string.IsNullOrEmpty(response))
                {
                    JsonReader read = new JsonReader(response);
                    JsonData data = JsonMapper.ToObject(read);
                    if (data["code"].ToString() == "1")
                    {
                        JsonData jd = data["data"];
                        // The reply goes to CurrentSelectQuestionID, not to the question that was
                        // requested. The selection therefore has to stay on the requested question
                        // until the response arrives, and that question must be in m_QuestionList.
                        int currentNum = CQuestionManger.GetInstance().CurrentSelectQuestionID;
                        CQuestionDetail currentQuestionDetail = CQuestionManger.GetInstance().GetQuestiondetailByNumber(currentNum);
                        // The chat history is replaced, not appended to.
                        currentQuestionDetail.ClearAllList();
                        for (int i = 0; i < jd.Count; i++)
                        {
                            JsonData jdc = jd[i];
                            CQuestionChat chat = new CQuestionChat();
                            int sender = -1;
                            // A non-numeric fUser becomes -1.
                            int.TryParse(jdc["fUser"].ToString(), out sender);
                            chat.RoleSendChat = sender;
                            chat.ChatContent = jdc["content"].ToString();
                            chat.ChatTime = jdc["createTime"].ToString();
                            currentQuestionDetail.AddChatList(chat);
                        }
                        // Set so the display side knows the chat list was refilled.
                        currentQuestionDetail.IsNeedFresh = true;
                    }
                    else
                    {
                        // Any code other than "1" shows this fixed BugContentExistSensitiveWord
                        // hint, regardless of the server's msg.
                        CMsgManager.GetInstance().PushHintUseTextHelp("BugContentExistSensitiveWord", true);
                    }
                }
                base.OnEndExcute();
            }
        }
        /// <summary>
        /// 提交问题
        /// </summary>
        public void SubmitQuestion(CQuestionDetail questionDetail)
        {
            CContactCustomerAddMsg request = new CContactCustomerAddMsg();
            //URL拼接
            string request_url = CNetServerConfig.GetInstance().GetConfigString("QuestionAdd", "");

            //签名构造
            string needSignString = "openid={0}#secret={1}";
            string calString = string.Format(needSignString, OpenID, SIGN_SECRET);
            String sign = FormsAuthentication.HashPasswordForStoringInConfigFile(calString, "MD5").ToLower();
            //构造URL
            string userId = IHelp.GetMainRole().GetUserId().ToString();
            string roleName = IHelp.GetMainRole().GetNetProperty().GetWideStr("Name", "");
            int type = (int)questionDetail.QuestionType;
            string content = questionDetail.QuestionContent;
            string contactType = "testtype";
            string contactContent = questionDetail.QuestionContactContent;
            // Player-entered values are URL-encoded before they are joined into the form body.
            string m_params = "&key=" + Key + "&gameid=" + GameID + "&channelid=" + ChennelId + "&sign=" + sign + "&openid=" + OpenID + "&userId=" + userId + "&roleName=" + Uri.EscapeDataString(roleName) + "&phoneName=" + PhoneName + "&phoneMemory=" + PhoneMemory + "&phoneNetwork=" + PhoneNetwork + "&phoneOS=" + PhoneOS + "&type=" + type + "&content=" + Uri.EscapeDataString(content) + "&contactType=" + contactType + "&contactContent=" + Uri.EscapeDataString(contactContent);
            // InCD and m_checkState are set before the message is queued, so the handler's reset
            // cannot run first. Nothing in this method starts CheckTimeOut; the handlers only stop
            // it.
            InCD = true;
            request.SetUrl(request_url);
            request.SetParams(m_params);
            m_checkState = enumCheckState.enumCheckState_Begin;
            CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, request);
        }
        /// <summary>
        /// 提交问题资讯请求的返回
        /// </summary>
        private class CContactCustomerAddMsg : CThreadMsgWebPost
        {
            /// <summary>
            /// Resets InCD, m_checkState and the CheckTimeOut event on every path. On code "1" it
            /// also closes the ContactCustomer window. The question list is not reloaded here.
            /// </summary>
            public override void OnEndExcute()
            {
                if (!IsSuccess())
                {
                    CQuestionManger.GetInstance().InCD = false;
                    IHelp.GetEventManager().StopEvent(CQuestionManger.GetInstance().CheckTimeOut);
                    CQuestionManger.GetInstance().m_checkState = enumCheckState.enumCheckState_End;
                    base.OnEndExcute();
                    return;
                }

                //搜索返回的内容
                string response = this.RequestRefuse;
                if (!string.IsNullOrEmpty(response))
                {
                    JsonReader read = new JsonReader(response);
                    JsonData data = JsonMapper.ToObject(read);
                    if (data["code"].ToString() == "1")
                    {
                        // GameObject.Find returns only active objects, so the window is closed
                        // only if it is currently active under that name.
                        GameObject QuestionNear = GameObject.Find("ContactCustomer");
                        if ((QuestionNear != null))
                        {
                            uiManageQuestion QuestionControll = QuestionNear.GetComponent<uiManageQuestion>();
                            if (QuestionControll != null)
                            {
                                QuestionControll.SetClose();
                            }
                        }
                    }
                    else
                    {
                        // Any code other than "1" shows the fixed BugSubmitFailed hint.
                        CMsgManager.GetInstance().PushHintUseTextHelp("BugSubmitFailed", true);
                    }
                }
                // This runs for an empty body as well as for success and error codes, so the
                // cooldown always ends once a response is handled.
                CQuestionManger.GetInstance().InCD = false;
                CQuestionManger.GetInstance().m_checkState = enumCheckState.enumCheckState_End;
                IHelp.GetEventManager().StopEvent(CQuestionManger.GetInstance().CheckTimeOut);
                base.OnEndExcute();
            }
        }


        /// <summary>
        /// 删除问题
        /// </summary>
        public void RequestDeleteQuestion(int fid)
        {
            CContactCustomerDeleteMsg request = new CContactCustomerDeleteMsg();
            //URL拼接
            string request_url = CNetServerConfig.GetInstance().GetConfigString("QuestionDelete", "");
            //签名构造
            string needSignString = "id={0}#secret={1}";
            string calString = string.Format(needSignString, fid, SIGN_SECRET);
            String sign = FormsAuthentication.HashPasswordForStoringInConfigFile(calString, "MD5").ToLower();
            //构造URL
            string m_params = "?key=" + Key + "&id=" + fid + "&sign=" + sign;
            request_url += m_params;
            request.SetUrl(request_url);
            CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, request);
        }
        /// <summary>
        /// 删除问题请求的消息返回
        /// </summary>
        private class CContactCustomerDeleteMsg : CThreadMsgWebGet
        {
            /// <summary>
            /// Sets m_checkState to End on every path and does not change m_QuestionList.
            /// </summary>
            public override void OnEndExcute()
            {
                if (!IsSuccess())
                {
                    CQuestionManger.GetInstance().m_checkState = enumCheckState.enumCheckState_End;
                    base.OnEndExcute();
                    return;
                }

                //搜索返回的内容
                string response = string.Empty;
                response = (0 >= GetSize()) ? string.Empty : System.Text.Encoding.UTF8.GetString(GetBuffer(), 0, GetSize());
                if (!string.IsNullOrEmpty(response))
                {
                    JsonReader read = new JsonReader(response);
                    JsonData data = JsonMapper.ToObject(read);
                    data["code"].ToString();
                }
                CQuestionManger.GetInstance().m_checkState = enumCheckState.enumCheckState_End;
                base.OnEndExcute();
            }
        }

        /// <summary>
        /// 我要回复
        /// </summary>
        public void RequestReplyQuestion(int fid, string contentOfReply)
        {
            CContactCustomerReplyMsg request = new CContactCustomerReplyMsg();
            //URL拼接
            string request_url = CNetServerConfig.GetInstance().GetConfigString("QuestionReply", "");
            //签名构造
            string needSignString = "fid={0}#secret={1}";
            string calString = string.Format(needSignString, fid, SIGN_SECRET);
            String sign = FormsAuthentication.HashPasswordForStoringInConfigFile(calString, "MD5").ToLower();
            //构造URL
            string m_params = "&key=" + Key + "&fid=" + fid + "&sign=" + sign + "&content=" + Uri.EscapeDataString(contentOfReply);
            InCD = true;
            request.SetUrl(request_url);
            request.SetParams(m_params);
            m_checkState = enumCheckState.enumCheckState_Begin;
            CThreadManager.GetInstance().PushMsg(enumThreadID.enumThread_Web, request);
        }
        /// <summary>
        /// 回复问题提交返回请求
        /// </summary>
        private class CContactCustomerReplyMsg : CThreadMsgWebPost
        {
            /// <summary>
            /// On code "1", reloads the chat of the selected question. Otherwise it shows
            /// ReplyFailed. Either way, it resets the cooldown, state and timeout event.
            /// </summary>
            public override void OnEndExcute()
            {
                if (!IsSuccess())
                {
                    CQuestionManger.GetInstance().InCD = false;
                    CQuestionManger.GetInstance().m_checkState = enumCheckState.enumCheckState_End;
                    IHelp.GetEventManager().StopEvent(CQuestionManger.GetInstance().CheckTimeOut);
                    base.OnEndExcute();
                    return;
                }

                //搜索返回的内容
                string response = this.RequestRefuse;
                if (!string.IsNullOrEmpty(response))
                {
                    JsonReader read = new JsonReader(response);
                    JsonData data = JsonMapper.ToObject(read);
                    if (data["code"].ToString() == "1")
                    {
                        //刷新聊天记录列表
                        CQuestionManger.GetInstance().RequestQuestionDetail(CQuestionManger.GetInstance().CurrentSelectQuestionID);
                    }
                    else
                    {
                        CMsgManager.GetInstance().PushHintUseTextHelp("ReplyFailed", true);
                    }
                }
                CQuestionManger.GetInstance().InCD = false;
                CQuestionManger.GetInstance().m_checkState = enumCheckState.enumCheckState_End;
                IHelp.GetEventManager().StopEvent(CQuestionManger.GetInstance().CheckTimeOut);
                base.OnEndExcute();
            }
        }

        //设置激活的问题
        public void SetActiveQuestionID(int index)

        {
            // Not validated, so any id is accepted, including one that is not in the list.
            CurrentSelectQuestionID = index;
        }
        /// <summary>
        /// 设置对应ID的问题需要被改变问题状态
        /// </summary>
        /// <param name="id">问题ID</param>
        public void AddChangeQuestionID(int id)
        {
            // Adds the id only if it is not already present, so repeated calls leave a single
            // entry.
            if (!m_ChangeQuestionList.Contains(id))
            {
                m_ChangeQuestionList.Add(id);
            }
        }
        #endregion

        /// <summary>
        /// 清空问题列表
        /// </summary>
        public void ClearAllQuestion()
        {
            // The list object itself is kept, so references from GetQuestionList see it become
            // empty.
            m_QuestionList.Clear();
        }
        /// <summary>
        /// 加入问题列表
        /// </summary>
        /// <param name="questionDetail"></param>
        public void AddQuestionList(CQuestionDetail questionDetail)
        {
            // No duplicate check by QuestionNumber.
            m_QuestionList.Add(questionDetail);
        }
        /// <summary>
        /// 获得当前的问题列表
        /// </summary>
        public List<CQuestionDetail> GetQuestionList()
        {
            // Returns the live list, so changes made by the caller affect this manager.
            return m_QuestionList;
        }
        /// <summary>
        /// 问题列表删除问题
        /// </summary>
        /// <param name="fid"></param>
        public void DeleteQuestion(int fid)
        {
            // Removes only the first match, does nothing if fid is absent, and sends no server
            // request.
            CQuestionDetail cq = m_QuestionList.Find(ctemp => ctemp.QuestionNumber == fid);
            if (cq != null)
            {
                m_QuestionList.Remove(cq);
            }
        }
        /// <summary>
        /// 获得对应问题号的问题detail
        /// </summary>
        /// <param name="QuestionNumber"></param>
        /// <returns></returns>
        public CQuestionDetail GetQuestiondetailByNumber(int QuestionNumber)
        {
            // Returns the first match, or null when no question has that number.
            return m_QuestionList.Find(ctemp => ctemp.QuestionNumber == QuestionNumber);
        }
        /// <summary>
        /// 检查所有的问题列表是否需要显示小菲符号
        /// </summary>
        public bool CheckIsNeedShowSignsButton()
        {
            // Returns false for an empty list.
            foreach (var item in m_QuestionList)
            {
                if (item.IsNeedShowSigns)
                {
                    return true;
                }
            }
            return false;
        }
    }

}
