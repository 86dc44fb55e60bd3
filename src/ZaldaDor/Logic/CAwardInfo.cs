/*
 * Award data types. CAwardItem holds one reward with a sex restriction, and CAwardList is an
 * ordered list of items. CGiftPackage sorts items into a male and a female list and returns the
 * one matching the main role. CAwardInfo<T> pairs an award list with a progress value, a condition
 * and an award state. Sex codes are 0 for male, 1 for female, and any other value means no
 * restriction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaDor.Logic
{
	public class CAwardItem
	{
		//0男，1女，2无限制
		int m_configId = -1;
		int m_amount = 0;
		int m_valid = 0;//所需要的有效日期
		int m_sex = 2;//0男，1女，2无限制
		
		/// <summary>
		/// Defaults: config id -1, amount 0, valid 0, and no sex restriction.
		/// </summary>
		public CAwardItem()
		{
			Init( -1, 0, 0, 2 );
		}
		public CAwardItem(int configId, int amount, int valid)
		{
			Init( configId, amount, valid, 2 );
		}
		public CAwardItem( int configId, int amount, int valid, int sex )
		{
			Init( configId, amount, valid, sex );
		}
		
		private void Init( int configId, int amount, int valid, int sex )
		{
			this.m_configId = configId;
			this.m_amount = amount;
			this.m_valid = valid;
			this.m_sex = sex;
		}
		
		//bool bMale  true 男  false 女
		public bool IsSexValid( bool bMale )
		{
			//只有男
			if ( 0 == m_sex && bMale==false )
				return false;
			//只有女
			else if ( 1 == m_sex )
			{
				// For example, sex 1 with bMale true is rejected, and sex 0 with bMale false is
				// rejected above.
				if( bMale == true )
					return false;
			}
			
			// Reached for matching sexes and for code 2 or any other unknown code.
			return true;		
		}
		
		/// <summary>
		/// Changes the restriction after construction. A CGiftPackage that already sorted the item
		/// keeps it in the list chosen when it was added.
		/// </summary>
		public void SetItemSex( int sex )
		{
			m_sex = sex;
		}
		//////////////////////////////////////////////////////////////////////////
		public int ConfigId
		{
			get { return m_configId; }
		}

		public int Amount
		{
			get { return m_amount; }
		}

		public int Valid
		{
			get { return m_valid; }
		}
		
		public int Sex
		{
			get { return m_sex; }
		}
	}

    // 包括了道具ID， 道具数量，道具的有效天数
    public class CAwardList
    {
		private List<CAwardItem> m_AwardList;
		public CAwardList()
        {
            m_AwardList = new List<CAwardItem>();
        }
        public bool Add(int configId, int amount, int valid)
        {
            return this.Add(configId, amount, valid, 2);
        }

		public bool Add(int configId, int amount, int valid, int sex)
		{
			return this.Add( new CAwardItem( configId, amount, valid, sex ) );
		}

		public bool Add( CAwardItem item )
		{
            // Nothing is rejected, null included, and the result is always true.
            this.m_AwardList.Add(item);
            return true;
		}

		public void Clear()
		{
			m_AwardList.Clear();
		}

		public CAwardItem GetItemByIndex(int index)
		{
			// Out-of-range indexes give null instead of throwing.
			if (index < 0 || index >= Count)
			{
				return null;
			}

			return m_AwardList[index];
		}

		public CAwardItem GetItemByID( int configID )
		{
			//目前没有需要根据ID查找礼物
			return null;
		}

        public List<CAwardItem> AwardData
        {
            get { return m_AwardList; }
        }

		public int Count
		{
			get { return m_AwardList.Count; }
		}        
    }
	
	/// <summary>
	/// 礼物包
	/// </summary>
	public class CGiftPackage
	{
		private CAwardList m_awardMale;
		private CAwardList m_awardFemale;
		
		public CGiftPackage()
		{
			m_awardMale = new CAwardList();
			m_awardFemale = new CAwardList();
		}

        public bool Add( List<CAwardItem> itemList )
        {
            return this.Add(itemList.ToArray());
        }
		
		public bool Add( params CAwardItem[] itemList )
		{
			// Returns false only for a null or empty array. Null elements inside the array are
			// skipped without affecting the result.
			if ( itemList == null || itemList.Length == 0 )
			{
				return false;
			}
			for( int i = 0; i < itemList.Length; i++ )
			{
				CAwardItem item = itemList[i];
				if ( item != null )
				{
					switch( item.Sex )
					{
					case 0:
						m_awardMale.Add( item );
						break;
					case 1:
						m_awardFemale.Add( item );
						break;
					// Sex 2 and any unknown code put the same instance into both lists.
					default:
						m_awardMale.Add( item );
						m_awardFemale.Add( item );
						break;
					}
				}
			}
			
			return true;
		}

		public void Clear()
		{
			m_awardMale.Clear();
			m_awardFemale.Clear();
		}

		public CAwardList Get()
		{
			// Any sex other than 0 gets the female list. The stored list is returned itself, so
			// callers share it.
			if ( IHelp.GetMainRole().GetSex() == 0 )
			{
				return m_awardMale;
			}
			else
			{
				return m_awardFemale;
			}			
		}
	}

	public class CAwardInfo<T> where T : IComparable<T>  
	{
		private T m_currentValue;
		private T m_condition;
		private enumAwardState m_award_state;

		private CAwardList m_award_array;

		/// <summary>
		/// This constructor leaves the values at their defaults, and AwardState ends up as enum
		/// value 0, Accepted, rather than DisableAccept.
		/// </summary>
		public CAwardInfo( bool is_accepted )
		{
			m_award_array = new CAwardList();
		}

		/// <summary>
		/// Starts as DisableAccept with default values.
		/// </summary>
		public CAwardInfo()
		{
			m_currentValue = default( T );
			m_condition = default( T );
			m_award_state = enumAwardState.DisableAccept;

			m_award_array = new CAwardList();
		}
		
		/// <summary>
		/// Only the awards are emptied; the current value, condition and state are kept.
		/// </summary>
		public void Clear()
		{
			m_award_array.Clear();
		}

		public T CurrentValue
		{
			get{return m_currentValue;}
			set { m_currentValue = value; }
		}

		public T Condition
		{
			get{ return m_condition;}
			set{m_condition = value;}
		}

		public enumAwardState AwardState
		{
			get { return m_award_state; }
			set { m_award_state = value; }
		}

		public int AwardCount
		{
			get
			{
				if (m_award_array != null)
				{
					return m_award_array.Count;
				}

				return 0;
			}
		}

        public CAwardList AwardList
        {
            get { return m_award_array; }
        }

		public CAwardItem GetAwardItem(int index)
		{
			return m_award_array.GetItemByIndex(index);
		}

		public void SetAwardItem(int configId, int amount, int valid)
		{
			// Appends an unrestricted item and keeps the existing ones.
			m_award_array.Add(configId, amount, valid);
		}
	}

}
