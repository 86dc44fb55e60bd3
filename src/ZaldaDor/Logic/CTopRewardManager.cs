/*
 * Lazily created singleton caching rank-range rewards and rank titles per leaderboard type.
 * RequestRewardList sends the request code. PushRewardsList clears both caches, rebuilds them from
 * the reply and then sets the ready flag. The getters look up a type and use a zero-based grade as
 * an index into that type's list, returning 0 or null for an unknown type or an out-of-range
 * grade. GetTitlesByGrade also checks the title's rank against the reward range at the same grade.
 */
using System.Collections.Generic;
using ZaldaDor.Framework.Level;
using UnityEngine;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /*!
      *  @brief 
      *  排行榜奖励单例
      */
    public class CTopRewardManager
    {
        /*!
          *  @brief 
          *  物品单元
          */
        public class RewardItem
        {
            /// <summary>
            /// Filled in the order id, count, valid by PushRewardsList.
            /// </summary>
            public int _item_id;
            public int _item_count;
            public int _item_valid;

            public RewardItem()
            {
                _item_id = 0;
                _item_count = 0;
                _item_valid = 0;
            }
        }
        /*!
          *  @brief 
          *  单个排行榜奖励数据结构
          */
        public class TopReward
        {
            /// <summary>
            /// An inclusive rank range, as GetTitlesByGrade tests it: a rank below the minimum or
            /// above the maximum is outside.
            /// </summary>
            public int _min_rank;
            public int _max_rank;
            public List<RewardItem> _items;

            public TopReward()
            {
                _min_rank = 0;
                _max_rank = 0;
                _items = new List<RewardItem>();
            }
        }
        /*!
          *  @brief 
          *  排行榜称号数据结构
          */
        public class TopTitle
        {
            public int _rank;
            public int _title_id;

            public TopTitle()
            {
                _rank = 0;
                _title_id = 0;
            }
        }

        /*!
          *  @brief 
          *  获取单例入口
          */
        public static CTopRewardManager GetInstance()
        {
            if (s_instance == null)
            {
                s_instance = new CTopRewardManager();
            }
            return s_instance;
        }
        /*!
          *  @brief 
          *  请求服务器奖励信息
          *  @return void
          */
        public void RequestRewardList()
        {
            CDataArray request = new CDataArray();
            request.Push((int)CustomClient.CustomClient_Get_Reward_List_From_Server);
            request.Flush();
        }
        /*!
          *  @brief 
          *  处理网络中传过来的奖励信息
          *  @param[in] CDataArray msg 网络消息
          *  @return void
          */
        public void PushRewardsList(CDataArray msg)
        {
            if (msg == null)
                return;

            // Both caches are rebuilt from scratch, so a type missing from the latest reply
            // disappears. A null message changes nothing, including the ready flag.
            _top_rewards.Clear();
            _top_titles.Clear();

            // The reply holds a type count, then for each type: the type plus one and a reward
            // count. Each reward carries its minimum, maximum and item count, then the id, count
            // and valid of each item. A title count follows, then the rank and title id of each
            // title. For example, one type sent as 2, with one range 1–3 holding one item and one
            // title, reads 1,2,1,1,3,1,id,count,valid,1,rank,titleId and is stored under key 1.
            int rankProp = 0;
            int rankTypeCount = msg.GetInt(++rankProp);
            for (int i = 0; i < rankTypeCount; ++i )
            {
                // 拉取单类型排行榜数据
                int current_rank_type = msg.GetInt(++rankProp) - 1;
                List<TopReward> reward_single_type_list = new List<TopReward>();
                {
                    int single_type_count = msg.GetInt(++rankProp);
                    for (int j = 0; j < single_type_count; ++j)
                    {
                        TopReward single = new TopReward();
                        single._min_rank = msg.GetInt(++rankProp);
                        single._max_rank = msg.GetInt(++rankProp);

                        int items_count = msg.GetInt(++rankProp);
                        for (int k = 0; k < items_count; ++k)
                        {
                            RewardItem item = new RewardItem();
                            item._item_id = msg.GetInt(++rankProp);
                            item._item_count = msg.GetInt(++rankProp);
                            item._item_valid = msg.GetInt(++rankProp);
                            single._items.Add(item);
                        }

                        reward_single_type_list.Add(single);
                    }
                    // Indexer assignment means a type repeated in the same reply replaces the
                    // earlier entry instead of throwing.
                    _top_rewards[current_rank_type] = reward_single_type_list;
                }

                // 拉取单类型称号数据
                List<TopTitle> title_single_type_list = new List<TopTitle>();
                {
                    int title_type_count = msg.GetInt(++rankProp);
                    for( int j = 0; j < title_type_count; ++j )
                    {
                        TopTitle title_data = new TopTitle();
                        title_data._rank = msg.GetInt(++rankProp);
                        title_data._title_id = msg.GetInt(++rankProp);

                        title_single_type_list.Add(title_data);
                    }
                    _top_titles[current_rank_type] = title_single_type_list;
                }
            }

            _is_reward_data_ready = true;
        }
        /*!
          *  @brief 
          *  获取有多少个名次可配置
          *  @param[in] int top_type 排行榜类型
          *  @return int 返回名次
          */
        public int GetTotalRewardsCount( int top_type )
        {
            if( _top_rewards.ContainsKey(top_type) )
                return _top_rewards[top_type].Count;

            return 0;
        }
        /*!
          *  @brief 
          *  根据名次获取物品数据
          *  @param[in] int top_type 排行榜类型
          *  @param[in] int grade 排位
          *  @return int 返回名次奖励物品的个数
          */
        public int GetRewardsCountByGrade( int top_type, int grade )
        {
            if (!_top_rewards.ContainsKey(top_type))
                return 0;

            List<TopReward> reward_list = _top_rewards[top_type];
            // The grade is a position in the server's list, not a rank: grade 0 is the first range
            // sent.
            if (grade >= 0 && grade < reward_list.Count)
            {
                return reward_list[grade]._items.Count;
            }

            return 0;
        }
        /*!
          *  @brief 
          *  获取物品数据
          *  @param[in] int top_type 排行榜类型
          *  @param[in] int grade 排位
          *  @return TopReward 返回名次物品数据结构
          */
        public TopReward GetRewardsByGrade(int top_type, int grade)
        {
            if (!_top_rewards.ContainsKey(top_type))
                return null;

            List<TopReward> reward_list = _top_rewards[top_type];
            if (grade >= 0 && grade < reward_list.Count)
            {
                return reward_list[grade];
            }

            return null;
        }
        
        /*!
          *  @brief 
          *  获取称号总数
          *  @param[in] int top_type 排行榜类型
          *  @return int 返回名次称号的总数
          */
        public int GetTotalTitlesCount(int top_type)
        {
            if (_top_titles.ContainsKey(top_type))
                return _top_titles[top_type].Count;

            return 0;
        }
        /*!
          *  @brief 
          *  获取称号数据
          *  @param[in] int top_type 排行榜类型
          *  @param[in] int grade 排位
          *  @return TopTitle 返回名次称号数据结构
          */
        public TopTitle GetTitlesByGrade(int top_type, int grade)
        {
            if (!_top_titles.ContainsKey(top_type))
                return null;

            List<TopTitle> title_list = _top_titles[top_type];
            // The title at a grade is checked against the reward range at the same grade. For
            // example, reward 0 covering ranks 1–3 with title 0 at rank 5 gives null, while rank 2
            // returns the title. With no reward at that grade, the title is returned unchecked.
            TopReward single_reward = GetInstance().GetRewardsByGrade( top_type, grade );
            if (grade >= 0 && grade < title_list.Count)
            {
                if( single_reward != null )
                {
                    if( title_list[grade]._rank > single_reward._max_rank ||
                        title_list[grade]._rank < single_reward._min_rank)
                    {
                        return null;
                    }
                }

                return title_list[grade];
            }

            return null;
        }

        /******************************************* Attributions ****************************************************/

        // 奖励数据是否就绪

        public bool IsRewardsDataReady
        {

            get
            {
                return _is_reward_data_ready;
            }
            set
            {
                _is_reward_data_ready = value;
            }
        }
        /******************************************* Moethds ****************************************************/

        // 构造函数
        private CTopRewardManager()
        {
            _top_rewards = new Dictionary<int, List<TopReward>>();
            _top_titles = new Dictionary<int, List<TopTitle>>();

            _is_reward_data_ready = false;
        }
        /******************************************* Variables ****************************************************/

        // 单例

        private static CTopRewardManager s_instance;

        /// <summary>
        /// Set to true by PushRewardsList. The public setter lets callers reset it; nothing here
        /// sets it back to false.
        /// </summary>
        private bool _is_reward_data_ready;

        // 奖励数据
        private Dictionary<int, List<TopReward>> _top_rewards;

        // 称号数据
        private Dictionary<int, List<TopTitle>> _top_titles;

    }
}
