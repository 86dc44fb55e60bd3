/*
 * Defines goal conditions checked against the live beat-key session: a count of hit judgements of
 * a given grade, a number of won rounds, a score and a maximum combo. Each condition keeps a
 * target value that is written to and read from XML attributes. It reads its current value through
 * IHelp's beat-key manager or the dance-mode manager. Pass compares that value with the target
 * now, IsAlreadyPass says whether success is assured before play ends, and IsFailed says whether
 * the target can no longer be met given the keys or rounds still left. Checks that get a negative
 * current value treat the data as unavailable and return false.
 */
using UnityEngine;
using System.Xml;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Contract for the four condition classes. Each GetCurValue implementation returns -1 when the
    /// beat-key manager is missing.
    /// </summary>
    public abstract class IBeatKeyFactor
    {
        public abstract bool Pass();
        public abstract bool IsAlreadyPass();
        public abstract bool IsFailed();
        public abstract int GetCurValue();
        public abstract int GetFactorType();
        /// <summary>
        /// Implementations write their target as string attributes on the element they are given.
        /// None of them reassigns the ref parameter.
        /// </summary>
        public abstract void SerialToXml(XmlDocument document, ref XmlElement element);
        public abstract void DeserialFromXml(XmlElement element);
        public abstract string GetFactorString();
        public abstract string GetFactorStringShort();
    }

    /// <summary>
    /// Condition on how many judgements of grade m_Result have been made, with m_Count as the
    /// target.
    /// </summary>
    public class CFactorBeatKeyResult : IBeatKeyFactor
    {
        public ZaldaDor.DanceMode.enumJudgeResult m_Result;
        public int m_Count;
             
        public override int GetCurValue()
        {
            if (null == IHelp.GetBeatKeyManager())
            {
                return -1;
            }
            ZaldaDor.DanceMode.BeatKeyResult result = IHelp.GetBeatKeyManager().GetCtrlNode().GetBeatkeyTotalResult();
            if (null == result)
            {
                return -1;
            }
            // Misses are returned on their own and never mix with the hit grades below.
            if (ZaldaDor.DanceMode.enumJudgeResult.KEY_MISS == m_Result)
            {
                return result.m_MissCnt;
            }
            // Each grade includes the better ones. With 3 nice, 4 cool and 5 perfect, KEY_HIT
            // gives 12 and KEY_COOL gives 9. Any other value, KEY_INIT and KEY_PERFECT included,
            // gives 5.
            int count = 0;
            if (ZaldaDor.DanceMode.enumJudgeResult.KEY_HIT == m_Result)
            {
                count += result.m_NiceCnt;
                count += result.m_CoolCnt;
                count += result.m_PerfectCnt;
            }
            else if (ZaldaDor.DanceMode.enumJudgeResult.KEY_COOL == m_Result)
            {
                count += result.m_CoolCnt;
                count += result.m_PerfectCnt;
            }
            else
            {
                count += result.m_PerfectCnt;
            }
            return count;
        }
        public override bool Pass()
        {
            int count = GetCurValue();
            if (0 > count)
			{
				return false;
			}
			// KEY_INIT inverts the test and passes only while the count stays below m_Count. With
			// m_Count 3, a count of 2 passes and a count of 3 does not.
			if (ZaldaDor.DanceMode.enumJudgeResult.KEY_INIT == m_Result)
			{
				if (m_Count > count)
				{
					return true;
				}
				return false;
			}
			// Every other grade passes once the counted total reaches m_Count.
			if (m_Count <= count)
			{
				return true;
			}
			return false;
        }
        public override bool IsAlreadyPass()
        {
            // For KEY_INIT, success is assured only when the count would stay below m_Count even
            // if every remaining key were added to it.
            if (ZaldaDor.DanceMode.enumJudgeResult.KEY_INIT == m_Result)
			{
				int count = GetCurValue();
				if (0 > count)
				{
					return false;
				}
				int keysLeft = 1000;
				// Keys left is the sequence's judgeCount minus the keys already judged, clamped at
				// zero. Without sequence info it stays 1000, so success is reported only for
				// m_Count above count plus 1000.
				ZaldaDor.DanceMode.CBeatKeySequenceInfo cBeatKeySequenceInfo = IHelp.GetBeatKeyManager().GetCurBeatKeyTotalInfo();
				if (null != cBeatKeySequenceInfo)
				{
					keysLeft = cBeatKeySequenceInfo.judgeCount - IHelp.GetBeatKeyManager().GetJudgedBeatKeyCnt();
					keysLeft = Mathf.Max(0, keysLeft);
				}
				// With m_Count 10 and count 4, five keys left give 10 > 9, so the result is
				// already assured. Six keys left give 10 <= 10, so it is not.
				if (m_Count <= count + keysLeft)
				{
					return false;
				}
				return true;
			}
			// For every other grade, success counts as assured exactly when Pass holds.
			return Pass();
        }
        public override bool IsFailed()
        {
            int count = GetCurValue();
			if (0 > count)
			{
				return false;
			}
			// The dance-mode total result is only null-checked here; the compared count still
			// comes from GetCurValue.
			ZaldaDor.DanceMode.BeatKeyResult myTotalBeatKeyResult = ZaldaDor.DanceMode.CDanceModeManager.GetDanceModeIns().GetMyTotalBeatKeyResult();
			if (null == myTotalBeatKeyResult)
			{
				return false;
			}
			// For KEY_INIT, the factor has failed once the count reaches m_Count, which is the
			// exact opposite of Pass.
			if (ZaldaDor.DanceMode.enumJudgeResult.KEY_INIT == m_Result)
			{
				if (m_Count > count)
				{
					return false;
				}
				return true;
			}
			// Other grades fail when the target is above the current count plus every remaining
			// key. With m_Count 20, count 12 and 6 keys left, 20 > 18, so the factor has failed.
			int keysLeft = 1000;
			ZaldaDor.DanceMode.CBeatKeySequenceInfo cBeatKeySequenceInfo = IHelp.GetBeatKeyManager().GetCurBeatKeyTotalInfo();
			if (null != cBeatKeySequenceInfo)
			{
				keysLeft = cBeatKeySequenceInfo.judgeCount - IHelp.GetBeatKeyManager().GetJudgedBeatKeyCnt();
				keysLeft = Mathf.Max(0, keysLeft);
			}
			if (m_Count <= count + keysLeft)
			{
				return false;
			}
			return true;
        }
        public override int GetFactorType()
        {
            return 0;
        }
        public override void SerialToXml(XmlDocument document, ref XmlElement element)
        {
            // The grade is stored as its integer enum value, and DeserialFromXml casts it back.
            // Both methods must therefore use the same two attribute names.
            element.SetAttribute("FactorBeatKeyResult", ((int)m_Result).ToString());
			element.SetAttribute("FactorBeatKeyResultCount", m_Count.ToString());
        }
        public override void DeserialFromXml(XmlElement element)
        {
            m_Result = (ZaldaDor.DanceMode.enumJudgeResult)CMiscHelp.GetXmlElemInt(element, "FactorBeatKeyResult");
			m_Count = CMiscHelp.GetXmlElemInt(element, "FactorBeatKeyResultCount");
        }
        /// <summary>
        /// KEY_HIT takes the nice text because it counts from nice upward. KEY_INIT and any
        /// unmapped grade yield null.
        /// </summary>
        public override string GetFactorString()
        {
            if (ZaldaDor.DanceMode.enumJudgeResult.KEY_MISS == m_Result)
			{
				return string.Format(CTextHelp.GetInstance().GetText("MissCnt"), m_Count);
			}
			if (ZaldaDor.DanceMode.enumJudgeResult.KEY_HIT == m_Result)
			{
				return string.Format(CTextHelp.GetInstance().GetText("NiceCnt"), m_Count);
			}
			if (ZaldaDor.DanceMode.enumJudgeResult.KEY_COOL == m_Result)
			{
				return string.Format(CTextHelp.GetInstance().GetText("CoolCnt"), m_Count);
			}
			if (ZaldaDor.DanceMode.enumJudgeResult.KEY_PERFECT == m_Result)
			{
				return string.Format(CTextHelp.GetInstance().GetText("PerfectCnt"), m_Count);
			}
			return null;
        }
        /// <summary>
        /// Uses the same grade-to-text mapping as GetFactorString but with the short text keys, and
        /// also returns null for unmapped grades.
        /// </summary>
        public override string GetFactorStringShort()
        {
            if (ZaldaDor.DanceMode.enumJudgeResult.KEY_MISS == m_Result)
			{
				return string.Format(CTextHelp.GetInstance().GetText("MissCntShort"), m_Count);
			}
			if (ZaldaDor.DanceMode.enumJudgeResult.KEY_HIT == m_Result)
			{
				return string.Format(CTextHelp.GetInstance().GetText("NiceCntShort"), m_Count);
			}
			if (ZaldaDor.DanceMode.enumJudgeResult.KEY_COOL == m_Result)
			{
				return string.Format(CTextHelp.GetInstance().GetText("CoolCntShort"), m_Count);
			}
			if (ZaldaDor.DanceMode.enumJudgeResult.KEY_PERFECT == m_Result)
			{
				return string.Format(CTextHelp.GetInstance().GetText("PerfectCntShort"), m_Count);
			}
			return null;
        }
    }

    /// <summary>
    /// Condition on the number of rounds the main role has won, with m_WinCount as the target. The
    /// wins are read from the dance-mode total record found by user ID.
    /// </summary>
    public class CFactorBeatKeyWinPoint : IBeatKeyFactor
    {
        public int m_WinCount;
             
        public override int GetCurValue()
        {
            if (null == IHelp.GetBeatKeyManager())
            {
                return -1;
            }
            long userId = IHelp.GetMainRole().GetUserId();
			int rank = 0;
			ZaldaDor.DanceMode.CRoleBeatKeyData_Total data_TotalByUserID = ZaldaDor.DanceMode.CDanceModeManager.GetDanceModeIns().GetData_TotalByUserID(userId, ref rank);
			if (null == data_TotalByUserID)
			{
				return -1;
			}
			return data_TotalByUserID.winCount;
        }
        public override bool Pass()
        {
            int winCount = GetCurValue();
			if (0 > winCount)
			{
				return false;
			}
			if (m_WinCount > winCount)
			{
				return false;
			}
			return true;
        }
        /// <summary>
        /// Success counts as assured as soon as the current wins reach the target.
        /// </summary>
        public override bool IsAlreadyPass()
        {
            return Pass();
        }
        public override bool IsFailed()
        {
            if (null == IHelp.GetBeatKeyManager())
			{
				return false;
			}
			long userId = IHelp.GetMainRole().GetUserId();
			int myWins = 0;
			int othersWins = 0;
			// Sums winCount across every total record, splitting the records whose userId is the
			// main role's from all the others.
			for (int i = 0; i < ZaldaDor.DanceMode.CDanceModeManager.GetDanceModeIns().GetData_TotalCount(); i++)
			{
				ZaldaDor.DanceMode.CRoleBeatKeyData_Total data_TotalByIndex = ZaldaDor.DanceMode.CDanceModeManager.GetDanceModeIns().GetData_TotalByIndex(i);
				// The index lookup result is dereferenced without a null check, so each index
				// below GetData_TotalCount must yield a record.
				if (userId == data_TotalByIndex.userId)
				{
					myWins += data_TotalByIndex.winCount;
				}
				else
				{
					othersWins += data_TotalByIndex.winCount;
				}
			}
			// The number of rounds is the node count of the musicSection sequence, or 7 when that
			// sequence is missing. Rounds won by others are then subtracted from it, clamped at
			// zero.
			ZaldaDor.Framework.Movie.CAnimSequence cAnimSequence = IHelp.GetMovieSystem().GetSequence("musicSection");
			int totalRounds = (null == cAnimSequence) ? 7 : cAnimSequence.GetNodeCount();
			int roundsLeft = Mathf.Max(0, totalRounds - othersWins);
			// For example 7 rounds with 2 taken by others leaves 5, own wins included; any
			// m_WinCount of 5 or less is still reachable.
			if (m_WinCount <= roundsLeft)
			{
				return false;
			}
			return true;
        }
        public override int GetFactorType()
        {
            return 1;
        }
        public override void SerialToXml(XmlDocument document, ref XmlElement element)
        {
            element.SetAttribute("FactorWinCount", m_WinCount.ToString());
        }
        public override void DeserialFromXml(XmlElement element)
        {
            m_WinCount = CMiscHelp.GetXmlElemInt(element, "FactorWinCount");
        }
        public override string GetFactorString()
        {
            return string.Format(CTextHelp.GetInstance().GetText("WinCnt"), m_WinCount);
        }
        public override string GetFactorStringShort()
        {
            return string.Format(CTextHelp.GetInstance().GetText("WinCntShort"), m_WinCount);
        }
    }

    /// <summary>
    /// Condition on a score target, m_Score. Pass reads the main role's score from the dance-mode
    /// total record. IsAlreadyPass and IsFailed use the live score from the beat-key control node.
    /// </summary>
    public class CFactorBeatKeyScore : IBeatKeyFactor
    {
        public int m_Score;
             
        public override int GetCurValue()
        {
            if (null == IHelp.GetBeatKeyManager())
            {
                return -1;
            }
            return IHelp.GetBeatKeyManager().GetCtrlNode().GetScore();
        }
        public override bool Pass()
        {
            if (null == IHelp.GetBeatKeyManager())
			{
				return false;
			}
			long userId = IHelp.GetMainRole().GetUserId();
			int rank = 0;
			ZaldaDor.DanceMode.CRoleBeatKeyData_Total data_TotalByUserID = ZaldaDor.DanceMode.CDanceModeManager.GetDanceModeIns().GetData_TotalByUserID(userId, ref rank);
			// A missing total record fails the check rather than counting as a score of zero.
			if (null == data_TotalByUserID || m_Score > data_TotalByUserID.score)
			{
				return false;
			}
			return true;
        }
        public override bool IsAlreadyPass()
        {
            int score = GetCurValue();
			if (0 > score)
			{
				return false;
			}
			if (m_Score > score)
			{
				return false;
			}
			return true;
        }
        public override bool IsFailed()
        {
            int score = GetCurValue();
			if (0 > score)
			{
				return false;
			}
			ZaldaDor.DanceMode.CBeatKeySequenceInfo cBeatKeySequenceInfo = IHelp.GetBeatKeyManager().GetCurBeatKeyTotalInfo();
			// Like the hit result factor, 1000 stands in for the remaining keys when no sequence
			// info exists.
			int keysLeft = (null == cBeatKeySequenceInfo) ? 1000 : Mathf.Max(0, cBeatKeySequenceInfo.judgeCount - IHelp.GetBeatKeyManager().GetJudgedBeatKeyCnt());
			// The score still reachable comes from GetShouldGetMaxScore, given the current combo
			// and the keys left. The factor fails only when the target is above the current score
			// plus that amount.
			int shouldGetMaxScore = ZaldaDor.DanceMode.CBeatKeyCtrlNode.GetShouldGetMaxScore(IHelp.GetBeatKeyManager().GetCombo(), keysLeft);
			if (m_Score <= score + shouldGetMaxScore)
			{
				return false;
			}
			return true;
        }
        public override int GetFactorType()
        {
            return 2;
        }
        public override void SerialToXml(XmlDocument document, ref XmlElement element)
        {
            element.SetAttribute("FactorScore", m_Score.ToString());
        }
        public override void DeserialFromXml(XmlElement element)
        {
            m_Score = CMiscHelp.GetXmlElemInt(element, "FactorScore");
        }
        public override string GetFactorString()
        {
            return string.Format(CTextHelp.GetInstance().GetText("ScoreCnt"), m_Score);
        }
        public override string GetFactorStringShort()
        {
            return string.Format(CTextHelp.GetInstance().GetText("ScoreCntShort"), m_Score);
        }
    }

    /// <summary>
    /// Condition on the longest combo reached, with m_Combo as the target. It is compared with the
    /// control node's combo maximum, while IsFailed also projects the running combo forward.
    /// </summary>
    public class CFactorBeatKeyCombo : IBeatKeyFactor
    {
        public int m_Combo;
             
        public override int GetCurValue()
        {
            if (null == IHelp.GetBeatKeyManager())
            {
                return -1;
            }
            return IHelp.GetBeatKeyManager().GetCtrlNode().GetComboMax();
        }
        public override bool Pass()
        {
            int maxCombo = GetCurValue();
			if (0 > maxCombo)
			{
				return false;
			}
			if (m_Combo > maxCombo)
			{
				return false;
			}
			return true;
        }
        public override bool IsAlreadyPass()
        {
            return Pass();
        }
        public override bool IsFailed()
        {
            int maxCombo = GetCurValue();
			if (0 > maxCombo)
			{
				return false;
			}
			// A maximum that already reaches the target can never fail, so the projection below is
			// skipped.
			if (m_Combo <= maxCombo)
			{
				return false;
			}
			ZaldaDor.DanceMode.CBeatKeySequenceInfo cBeatKeySequenceInfo = IHelp.GetBeatKeyManager().GetCurBeatKeyTotalInfo();
			int keysLeft = (null == cBeatKeySequenceInfo) ? 1000 : Mathf.Max(0, cBeatKeySequenceInfo.judgeCount - IHelp.GetBeatKeyManager().GetJudgedBeatKeyCnt());
			// Otherwise the factor fails only if extending the current combo through every
			// remaining key still falls short. With m_Combo 50, combo 20 and 25 keys left, 45 <
			// 50, so it has failed.
			if (m_Combo <= IHelp.GetBeatKeyManager().GetCombo() + keysLeft)
			{
				return false;
			}
			return true;
        }
        public override int GetFactorType()
        {
            return 3;
        }
        public override void SerialToXml(XmlDocument document, ref XmlElement element)
        {
            element.SetAttribute("FactorCombo", m_Combo.ToString());
        }
        public override void DeserialFromXml(XmlElement element)
        {
            m_Combo = CMiscHelp.GetXmlElemInt(element, "FactorCombo");
        }
        public override string GetFactorString()
        {
            return string.Format(CTextHelp.GetInstance().GetText("ComboCnt"), m_Combo);
        }
        public override string GetFactorStringShort()
        {
            return string.Format(CTextHelp.GetInstance().GetText("ComboCntShort"), m_Combo);
        }
    }
}
