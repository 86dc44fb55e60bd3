/*
 * Runs the double-reward activity page, which has two award slots, a shared countdown and a
 * weekday and time-range description. OnPageInit caches the child widgets once and sets the
 * countdown to its "not initialised" value of -1. OnEnable asks CActivityManager for the current
 * activity's details. Each frame, Update polls CActivityManager.CurrentActivityDetail and calls
 * OnFreshPage when new, ready data has arrived, and then ticks the countdown. OnFreshPage ORs each
 * entry's type bit into m_reward_type, keeps the largest remaining time, and calls SetPageInfo to
 * fill the slot that matches each entry's type. Update writes to labels that only OnPageInit
 * assigns.
 */
using UnityEngine;
using System.Collections.Generic;

using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Resource;

public class uiDoubleAward : MonoBehaviour {

    // remain_time接收到的不是以秒为单位的数字，以1分钟为单位剩余时长时，间隔时间为TIME_DELTA秒（60）
    const int TIME_DELTA = 60;
    
    // 按照页面结构，活动奖励项
    Transform[] m_award_items;
    UILabel m_total_left_time; //总倒计时
    UILabel m_total_desc; //总描述

    /// <summary>
    /// Optional label; it stays null when the "LabelDescription" child is absent, and the code
    /// below checks for that before writing text to it.
    /// </summary>
    UILabel m_active_text_desc;

    // 剩余时长，-1表示未初始化
    long m_left_time;
    // 按位表示当前开启的活动
    int m_reward_type;
    // 距离上次扣减剩余时长后累计的秒数
    float m_elapsed_seconds;

    /// <summary>
    /// Guards OnPageInit so that repeated calls do not search the hierarchy again or reset the
    /// countdown.
    /// </summary>
    private bool m_IsPageInit = false;
    public void OnPageInit()
    {
        if (m_IsPageInit)
            return;

        m_IsPageInit = true;

        // Slot 0 holds type 1 and slot 1 holds type 2; SetPageInfo indexes this array with
        // award_type - 1.
        m_award_items = new Transform[2];
        m_award_items[0] = transform.Find("activity_item/item0");
        m_award_items[1] = transform.Find("activity_item/item1");

        m_total_left_time = transform.Find("activity_desc/Timetxt").GetComponent<UILabel>();
        m_total_desc = transform.Find("activity_desc/txt").GetComponent<UILabel>();
        Transform lable = transform.Find("activity_desc/LabelDescription");
        m_active_text_desc = (null != lable) ? lable.GetComponent<UILabel>() : null;

        m_total_desc.text = "";
        m_total_left_time.text = "";
        // -1 keeps the countdown idle until OnFreshPage loads a remaining time from the server.
        m_left_time = -1; 
        m_reward_type = 0;
    }

    void Update()
    {
        IActivityDetail detail = CActivityManager.CurrentActivityDetail;
        if (detail == null)
            return;

        // OnFreshPage clears IsNewUpdate, so each batch of data refreshes the page only once.
        if (detail.IsNewUpdate && detail.IsDataReady)
        {
            OnFreshPage(detail);
        }
        
        if (m_left_time > 0)
        {
            // Frame time is accumulated and one unit is taken off for every TIME_DELTA seconds.
            m_elapsed_seconds += Time.deltaTime;
            // Worked example: if 61.3 seconds have built up, whole_units is 1 and 1.3 seconds
            // carry over toward the next unit.
            long whole_units = (long)(m_elapsed_seconds / TIME_DELTA);
            m_elapsed_seconds -= whole_units * TIME_DELTA;
            // Min stops the count from going below zero; after a 130 second stall with 1 unit
            // left, only 1 is taken off.
            m_left_time -= System.Math.Min(whole_units, m_left_time);// 服务器传过来的是按1分钟算的，需要用类似心跳的方式计数
            string time_desc = "";
            // A value of 3 means both bits are set, so both the exp reward and the gold reward are
            // running; with a single bit, the matching text is chosen.
            if (m_reward_type == 3)
            {
                time_desc = "double_reward_all_type";
            }
            else if ((m_reward_type & 1) == 1)
            {
                time_desc = "double_reward_exp_type";
            }
            else if ((m_reward_type & 2) == 2)
            {
                time_desc = "double_reward_gold_type";
            }
            else
            {
                // With no known type, the countdown is forced to zero so the check below switches
                // the label to the "not open" text.
                m_left_time = 0;
            }
            time_desc = CTextHelp.GetInstance().GetText(time_desc);
            // The unit count is split into two values for the format; for example, 125 passes 2
            // and 5.
            m_total_left_time.text = string.Format(time_desc, m_left_time / 60, m_left_time % 60);
        }

        // Setting -1 instead of leaving 0 means the "not open" text is written only once and both
        // branches stay idle afterwards.
        if (m_left_time == 0)
        {
            m_left_time = -1;
            m_total_left_time.text = CTextHelp.GetInstance().GetText("doubleActivityNotOpen");
        }
    }

    void OnEnable()
    {
        CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
    }

	void OnDisable()
	{
	}

    protected void OnFreshPage(IActivityDetail activityInfo)
    {
        // The cast assumes the current detail is a CActivityDoubleAward.
        CActivityDoubleAward real_info = (CActivityDoubleAward)activityInfo;
        real_info.IsNewUpdate = false;
        Dictionary<int, CActivityDoubleAward.DoubleAwardInfo> data_info = real_info.GetAwardInfo();
        if (data_info == null)
            return;
        bool have_valid_time_sections = false;
        // With fewer than two entries, both slots are first reset to the dimmed "none" state; any
        // entry that follows then overwrites its own slot.
        if (data_info.Count < 2) {
            SetPageInfo(1, 0, null);
            SetPageInfo(2, 0, null);
        }

        // The countdown and the carried-over seconds restart from the server's values on every
        // refresh.
        m_left_time = 0;
        m_elapsed_seconds = 0;
        Dictionary<int, CActivityDoubleAward.DoubleAwardInfo>.Enumerator info_iterator = data_info.GetEnumerator();
        while (info_iterator.MoveNext())
        {
            CActivityDoubleAward.DoubleAwardInfo award_detail_item = info_iterator.Current.Value;
            if (award_detail_item == null)
                continue;
            int award_type = award_detail_item._activity_type;
            // Type bits are only ever added here, so m_reward_type holds the union of every
            // entry's type seen so far.
            m_reward_type |= award_type;
            int award_state = award_detail_item._activity_state;
            // The countdown shows the longest remaining time among the entries.
            if (award_detail_item._remain_time > m_left_time)
                m_left_time = award_detail_item._remain_time;
            List<CActivityDoubleAward.ValidTimeSection> section_list = award_detail_item._valid_time;
            // The flag becomes true once any entry has at least one time section and never goes
            // back to false during the loop.
            have_valid_time_sections = (section_list.Count == 0) ? have_valid_time_sections : true;
            SetPageInfo(award_type, award_state, section_list);
        }

        // If no entry has a positive remaining time, the page goes straight to the idle "not open"
        // state.
        if (m_left_time == 0)
        {
            m_left_time = -1;
            m_total_left_time.text = CTextHelp.GetInstance().GetText("doubleActivityNotOpen");
        }
        
        // 只有在有有效的活动时间的情况下添加活动时间提示
        if (have_valid_time_sections)
        {
            CMiscHelp.SetActive(m_total_desc, true);
            CMiscHelp.SetActive(m_active_text_desc, true);
            if (null != m_active_text_desc)
            {
                m_active_text_desc.text = CActivityManager.GetInstance().GetCommonDescAndTimeRange(activityInfo.ActivityID, activityInfo.startTime, activityInfo.endTime);
            }

            // 添加显示有效星期的信息
            int[] weekday_valid = real_info.GetAwardValidDay();
            string weekday_desc = CTextHelp.GetInstance().GetText("double_weekday_desc");
            string weekday_string = "";
            bool everyday = true;
            // weekday_valid is read at indexes 0 to 6, where 1 marks a valid day; each valid day
            // adds its localised name taken from "double_weekday_" plus the index.
            for (int index = 0; index < 7; index++)
            {
                if (weekday_valid[index] == 1)
                {
                    weekday_string += CTextHelp.GetInstance().GetText("double_weekday_" + index);
                }
                else
                {
                    everyday = false;
                }
            }

            // When all seven days are valid, the fixed "every day" text replaces the format
            // string.
            if (everyday == true)
            {
                weekday_desc = CTextHelp.GetInstance().GetText("double_weekday_desc_erveryday");
                m_total_desc.text = weekday_desc;
            }
            else
            {
                // If no day is valid, m_total_desc keeps the text it already had.
                if (!string.IsNullOrEmpty(weekday_string))
                {
                    weekday_desc = string.Format(weekday_desc, weekday_string);
                    m_total_desc.text = weekday_desc;
                }
            }
        }
        else
        {
            CMiscHelp.SetActive(m_total_desc, false);
            CMiscHelp.SetActive(m_active_text_desc, false);
        }
    }

    /// <summary>
    /// Only types 1 and 2 map to a slot, so a type value of 3 or any other value returns false and
    /// changes nothing. The highlight is shown only when the state is 1. The method returns true
    /// only when time sections were rendered.
    /// </summary>
    private bool SetPageInfo(int award_type, int award_state, List<CActivityDoubleAward.ValidTimeSection> valid_time_sections)
    {
        // 判断类型有效性
        if (award_type < 1 || award_type >= 3)
            return false;
        Transform award_item = m_award_items[award_type - 1];
        Transform light = award_item.FindChild("lightBG");
        Transform bg = award_item.FindChild("bg");
        Transform icon = award_item.FindChild("pic");
        UILabel time_desc = award_item.FindChild("time").GetComponent<UILabel>();
        if (light == null || bg == null || icon == null || time_desc == null)
        {
            return false;
        }

        CMiscHelp.SetActive(light, (award_state == 1) ? true : false);
 
        // When there are sections, the slot gets its first set of colour values; when there are
        // none, the else branch uses a lower alpha, hides the highlight and shows the "none" text.
        if (valid_time_sections != null && valid_time_sections.Count > 0)
        {
            bg.GetComponent<UISprite>().color = new Color(255, 255, 255, 255);
            icon.GetComponent<UISprite>().color = new Color(255, 255, 255, 255);

            string time_text = "";
            // Each section becomes one line in the form "begin - end" followed by a newline.
            for (int index = 0; index < valid_time_sections.Count; ++index)
            {
                time_text += GetFormatTime(valid_time_sections[index]._begin_time) + " - "
                    + GetFormatTime(valid_time_sections[index]._end_time) + "\n";
            }
            time_desc.text = time_text;

            return true;
        }
        else
        {
            CMiscHelp.SetActive(light, false);
            bg.GetComponent<UISprite>().color = new Color(255, 255, 255, 100);
            icon.GetComponent<UISprite>().color = new Color(255, 255, 255, 100);
            time_desc.text = CTextHelp.GetInstance().GetText("double_weekday_none");
            return false;
        }
    }

    private string GetFormatTime(string str)
    {
        // The input must hold exactly one space, and the part after it must have three
        // colon-separated fields; for example, "… 12:30:05" returns "12:30".
        string[] splitTmp = str.Split(' ');
        if (splitTmp.Length == 2)
        {
            string[] splitTmp1 = splitTmp[1].Split(':');
            if (splitTmp1.Length == 3)
            {
                return splitTmp1[0] + ":" + splitTmp1[1];
            }
        }
        // Any other layout returns null, which adds nothing when concatenated in SetPageInfo.
        return null;
    }
}
