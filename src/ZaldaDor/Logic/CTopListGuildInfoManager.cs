/*
 * Lazily created singleton that tracks which guild's info page is open from the rankings, with
 * GuildID -1 meaning none. OnShowGuildInfo stores the guild id and close callback, runs the
 * before-callback, then shows the GuildInfo page. OnHideGuildInfo runs the stored callback, hides
 * the page and resets both fields, so each show is meant to be paired with one hide.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Level;
using ZaldaDor.Logic;

namespace ZaldaDor.Logic
{
    /*!
      *  @brief 
      *  排行榜公会信息单例
      */
    public class CTopListGuildInfoManager
    {
        /// <summary>
        /// Held from show until hide. A second show before a hide replaces it without calling the
        /// first.
        /// </summary>
        private OnItemClickEnd m_CallbackEnd;

        /*!
          *  @brief 
          *  获取单例入口
          */
        public static CTopListGuildInfoManager GetInstance()
        {
            // The instance is created on the first call and reused afterwards.
            if (s_instance == null)
            {
                s_instance = new CTopListGuildInfoManager();
            }
            return s_instance;
        }
        /*!
          *  @brief 
          *  打开公会信息界面
          *  @param[in] int guild_id 公会ID
          *  @param[in] OnItemClickBefore cbBefore 打开界面前回调
          *  @param[in] OnItemClickEnd cbEnd 关闭面板的回调
          *  @return void
          */
        public void OnShowGuildInfo(int guild_id, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd)
        {
            // The id is stored before cbBefore and ShowUI run, so anything they trigger that reads
            // GuildID already sees the new guild.
            GuildID = guild_id;
            m_CallbackEnd = cbEnd;

            if (cbBefore != null)
                cbBefore();

            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_GuildInfo);
        }

        /*!
          *  @brief 
          *  隐藏公会信息界面
          *  @return void
          */
        public void OnHideGuildInfo()
        {
            // The close callback runs before the page is hidden and before GuildID is reset, so it
            // can still read the id.
            if (m_CallbackEnd != null)
                m_CallbackEnd();

            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_GuildInfo);
            GuildID = -1;
			m_CallbackEnd = null;
        }


        /******************************************* Attributions ****************************************************/

        // 公会ID

        public int GuildID { get; set; }

        /******************************************* Moethds ****************************************************/

        // 构造函数
        private CTopListGuildInfoManager()
        {
            GuildID = -1;
			m_CallbackEnd = null;
        }
        /******************************************* Variables ****************************************************/

        // 单例

        private static CTopListGuildInfoManager s_instance;
    }
}
