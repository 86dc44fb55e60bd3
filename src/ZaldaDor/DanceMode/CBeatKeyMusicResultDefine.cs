/*
 * Holds result data for a finished song. RevenueDetailData carries experience and gold figures,
 * each as a base value, an added value and a set of bonus flags. BeatKeyResult holds the judgement
 * counts and the score. Every revenue field starts at -1, so a field still at -1 was never
 * assigned after construction. BeatKeyResult keeps each value in a CEncrptHelp_Int behind an int
 * property that calls Get and Set, so callers read and write plain ints. Both ToString methods
 * format every value for logging.
 */
using System;
using System.Text;

using ZaldaDor.Framework.Misc;

namespace ZaldaDor.DanceMode
{
    public class RevenueDetailData
    {
        public int ExpBase;
        public int ExpAdd;
        public int ExpFirstWinFlag;
        public int ExpDoubleFlag;
        public int ExpVipFlag;
        public int ExpLoverFlag;
        public int ExpMemberFlag;
        public int ExpPetFlag;

        public int GoldBase;
        public int GoldAdd;
        public int GoldFirstWinFlag;
        public int GoldDoubleFlag;
        public int GoldVipFlag;
        public int GoldLoverFlag;
        public int GoldMemberFlag;
        public int GoldPetFlag;

        public RevenueDetailData()
        {
            ExpBase = -1;
            ExpAdd = -1;
            ExpFirstWinFlag = -1;
            ExpDoubleFlag = -1;
            ExpVipFlag = -1;
            ExpLoverFlag = -1;
            ExpMemberFlag = -1;
            ExpPetFlag = -1;

            GoldBase = -1;
            GoldAdd = -1;
            GoldFirstWinFlag = -1;
            GoldDoubleFlag = -1;
            GoldVipFlag = -1;
            GoldLoverFlag = -1;
            GoldMemberFlag = -1;
            GoldPetFlag = -1;
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            // Starts the text with a line break, so every field lands on its own line, including
            // the first.
            result.AppendLine("");

            result.AppendLine("ExpBase = " + ExpBase);
            result.AppendLine("ExpAdd = " + ExpAdd);
            result.AppendLine("ExpFirstWinFlag = " + ExpFirstWinFlag);
            result.AppendLine("ExpDoubleFlag = " + ExpDoubleFlag);
            result.AppendLine("ExpVipFlag = " + ExpVipFlag);
            result.AppendLine("ExpLoverFlag = " + ExpLoverFlag);
            result.AppendLine("ExpMemberFlag = " + ExpMemberFlag);
            result.AppendLine("ExpPetFlag = " + ExpPetFlag);

            result.AppendLine("GoldBase = " + GoldBase);
            result.AppendLine("GoldAdd = " + GoldAdd);
            result.AppendLine("GoldFirstWinFlag = " + GoldFirstWinFlag);
            result.AppendLine("GoldDoubleFlag = " + GoldDoubleFlag);
            result.AppendLine("GoldVipFlag = " + GoldVipFlag);
            result.AppendLine("GoldLoverFlag = " + GoldLoverFlag);
            result.AppendLine("GoldMemberFlag = " + GoldMemberFlag);
            result.AppendLine("GoldPetFlag = " + GoldPetFlag);

            return result.ToString();
        }
    }

    public class BeatKeyResult
    {
        /// <summary>
        /// Backing stores for the public properties below. Values are only written through Set and
        /// read through Get, never held as plain ints.
        /// </summary>
        private CEncrptHelp_Int _CoolCnt = new CEncrptHelp_Int();
        private CEncrptHelp_Int _NiceCnt = new CEncrptHelp_Int();
        private CEncrptHelp_Int _MissCnt = new CEncrptHelp_Int();
        private CEncrptHelp_Int _Score = new CEncrptHelp_Int();
        private CEncrptHelp_Int _PerfectCnt = new CEncrptHelp_Int();

        public int m_CoolCnt
        {
            get { return _CoolCnt.Get(); }
            set { _CoolCnt.Set(value); }
        }
        public int m_NiceCnt
        {
            get { return _NiceCnt.Get(); }
            set { _NiceCnt.Set(value); }
        }

        public int m_MissCnt
        {
            get { return _MissCnt.Get(); }
            set { _MissCnt.Set(value); }
        }

        public int m_Score
        {
            get { return _Score.Get(); }
            set { _Score.Set(value); }
        }

        public int m_PerfectCnt
        {
          get {return _PerfectCnt.Get();}
          set {_PerfectCnt.Set(value);}
        }

        public BeatKeyResult()
        {
            // Running Reset here passes each backing store through its setter once, starting all
            // five values at 0 before any read.
            Reset();
        }

        /// <summary>
        /// Clears every counter and the score.
        /// </summary>
        public void Reset()
        {
            m_PerfectCnt = 0;
            m_CoolCnt = 0;
            m_NiceCnt = 0;
            m_MissCnt = 0;
            m_Score = 0;
        }

        public override string ToString()
        {
            // Perfect is printed first, although it is declared last. Example output:
            // PerfectCnt<3>, CoolCnt<2>, NiceCnt<1>, MissCnt<0>, Score<500>.
            String text = String.Format("PerfectCnt<{0}>, CoolCnt<{1}>, NiceCnt<{2}>, MissCnt<{3}>, Score<{4}>",
                                        m_PerfectCnt, m_CoolCnt, m_NiceCnt, m_MissCnt, m_Score);
            return text;
        }
    }
}
