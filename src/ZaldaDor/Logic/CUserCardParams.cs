/*
 * Holds one user's profile card. Card values live in a CDataProperty keyed by the enumCardParams
 * integer written as a decimal string, next to a list of owned title IDs and a list of photo IDs.
 * DeSerialFromMsg reads a card out of a CDataArray message and uses GetUnitType to decide how each
 * value is read; GetInt, GetLong and GetWideStr read values back by the same string key. Photo IDs
 * are pushed in separately, and CallPhotoLoad hands them to the user's card photo library.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    public class CUserCardParams
    {
        private List<int> m_TitleArray;
        private List<long> m_PhotoIDArray;
        private CDataProperty m_propAll;

        public CUserCardParams()
        {
            m_propAll = new CDataProperty();
            m_TitleArray = new List<int>();
            m_PhotoIDArray = new List<long>();
        }

        /// <summary>
        /// Titles are replaced (cleared, then copied from other), while properties are merged
        /// through CDataProperty.Append. Photo IDs are not touched.
        /// </summary>
        public void Append(CUserCardParams other)
        {
            m_TitleArray.Clear();
            if(null != other.m_TitleArray)
            {
                m_TitleArray.AddRange(other.m_TitleArray);
            }
            m_propAll.Append(other.m_propAll);
        }

        public CDataProperty GetPropPtr()
        {
            return m_propAll;
        }

        /// <summary>
        /// Maps each card field to the value type it has on the wire. Fields not listed map to
        /// UNIT_TYPE_MAX. DeSerialFromMsg stores only DWORD, LONG and WIDESTR values.
        /// </summary>
        public static emUnitType GetUnitType(enumCardParams param)
        {
            switch (param)
            {
                case enumCardParams.enumCardParam_UserID:
                case enumCardParams.enumCardParam_HeadPhotoID:
                    return emUnitType.UNIT_TYPE_LONG;
                case enumCardParams.enumCardParam_Sex:
                case enumCardParams.enumCardParam_VIP:
                case enumCardParams.enumCardParam_Charm:
                case enumCardParams.enumCardParam_Level:
                case enumCardParams.enumCardParam_TitleID:
                case enumCardParams.enumCardParam_StarSign:
                case enumCardParams.enumCardParam_Distance:
                case enumCardParams.enumCardParam_Praise:
                case enumCardParams.enumCardParam_EnablePraise:
                case enumCardParams.enumCardParam_EnableFocus:
                case enumCardParams.enumCardParam_Fashion:
                case enumCardParams.enumCardParam_CurExp:
                case enumCardParams.enumCardParam_LevelUpExp:
                case enumCardParams.enumCardParam_Guide:
                case enumCardParams.enumCardParam_MemberLevel:
                case enumCardParams.enumCardParam_HeadBox:
                case enumCardParams.enumCardParam_Background:
                    return emUnitType.UNIT_TYPE_DWORD;
                case enumCardParams.enumCardParam_Name:
                case enumCardParams.enumCardParam_Home:
                case enumCardParams.enumCardParam_ProfileSign:
                case enumCardParams.enumCardParam_Description:
                case enumCardParams.enumCardParam_GuildName:
                    return emUnitType.UNIT_TYPE_WIDESTR;
                case enumCardParams.enumCardParam_RechargedValue:
                    return emUnitType.UNIT_TYPE_FLOAT;
            }
            return emUnitType.UNIT_TYPE_MAX;
        }

        public bool IsOwnTitle(int titleId)
        {
            // Title 0 counts as owned even when the list is empty.
            if (titleId == 0)
            {
                return true;
            }

            if (null == m_TitleArray
                || 0 == m_TitleArray.Count)
            {
                return false;
            }

            return m_TitleArray.Contains(titleId);
        }

        public int GetTitleCount()
        {
            return m_TitleArray.Count;
        }

        public int GetTitleID(int index)
        {
            if (0 <= index
                && m_TitleArray.Count > index)
            {
                return m_TitleArray[index];
            }

            // -1 means the index is out of range; GetPhotoID uses 0 for the same case.
            return -1;
        }

        public int GetPhotoCount()
        {
            return m_PhotoIDArray.Count;
        }

        public Int64 GetPhotoID(int index)
        {
            if (0 <= index
                && m_PhotoIDArray.Count > index)
            {
                return m_PhotoIDArray[index];
            }
            return 0;
        }

        public void ClearPhoto()
        {
            m_PhotoIDArray.Clear();
        }

        public void PushPhotoID(Int64 id)
        {
            m_PhotoIDArray.Add(id);
        }

        public void CallPhotoLoad(Int64 userID)
        {
            CPlayerPhotoLib curLib = CPhotoManager.GetInstance().GetPlayerPhotoLib(EPhotoType.EPhotoType_Card, userID);
            if (null != curLib)
            {
                // Sends the current photo IDs to the card photo library for userID; nothing
                // happens if that library is not found.
                curLib.FreshPhotoID(m_PhotoIDArray.ToArray());
            }
        }

        public int GetInt(enumCardParams paramIndex, int nDefault)
        {
            // The key is the enum's integer as a string, matching how DeSerialFromMsg stores
            // values.
            return m_propAll.GetInt(((int)paramIndex).ToString(), nDefault);
        }

        public Int64 GetUserID()
        {
            return GetLong(enumCardParams.enumCardParam_UserID, 0);
        }

        public Int64 GetLong(enumCardParams paramIndex, Int64 lDefault)
        {
            return m_propAll.GetLong(((int)paramIndex).ToString(), lDefault);
        }

        public String GetWideStr(enumCardParams paramIndex)
        {
            return m_propAll.GetWideStr(((int)paramIndex).ToString(), "");
        }

        /// <summary>
        /// Message layout from nStartIndex: a count N, then N (key, value) pairs, then a title
        /// count and that many title IDs. With nStartIndex 3, N is at 3, the first key at 4, its
        /// value at 5 and the next key at 6.
        /// </summary>
        public void DeSerialFromMsg(CDataArray msg, int nStartIndex)
        {
            int curIndex = nStartIndex;
            int Num = msg.GetInt(curIndex++, 0);
            // The loop's ++curIndex steps past the value slot, so each pair takes exactly two
            // slots, even for types that are not stored.
            for (int index = 0; index < Num; index++, ++curIndex)
            {
                int iValueKey = msg.GetInt(curIndex++, 0);
                emUnitType iUnitType = GetUnitType((enumCardParams)iValueKey);
                switch (iUnitType)
                {
                    case emUnitType.UNIT_TYPE_DWORD:
                        m_propAll.Add(iValueKey.ToString(), msg.GetInt(curIndex, 0));
                        break;
                    case emUnitType.UNIT_TYPE_LONG:
                        m_propAll.Add(iValueKey.ToString(), msg.GetLong(curIndex, 0));
                        break;
                    case emUnitType.UNIT_TYPE_WIDESTR:
                        m_propAll.Add(iValueKey.ToString(), msg.GetWideStr(curIndex, ""));
                        break;
                }
            }

            int titleNum = msg.GetInt(curIndex++, 0);
            // A zero title count returns early and leaves the titles already held.
            if (0 == titleNum)
            {
                return;
            }

            for (int titleIndex = 0; titleIndex < titleNum; titleIndex++)
            {
                int titleId = msg.GetInt(curIndex++, 0);
                // Titles build up across calls and duplicates are skipped; this method never
                // clears the list.
                if (!m_TitleArray.Contains(titleId))
                {
                    m_TitleArray.Add(titleId);
                }
            }
        }
    }
}
