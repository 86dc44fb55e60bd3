using ZaldaDor.Logic;

namespace ZaldaDor.Net
{
    /// <summary>
    /// Idol show replies, handed to CIdolShowManager. An idol is always sent as: user id, name,
    /// sex, head box, head photo, rank now, rank last week, best rank, weeks on the list,
    /// popularity, praises, whether the main role praised, gifts, clothes, collected flag and
    /// whether it is a favourite no longer on the idol list.
    /// </summary>
    public static class cbIdolShow
    {
        static CIdolInfo ReadIdol(CDataArray msg, ref int pos)
        {
            CIdolInfo info = new CIdolInfo();
            info._userID = msg.GetLong(++pos, 0);
            info._name = msg.GetWideStr(++pos, string.Empty);
            info._sex = msg.GetInt(++pos, 0);
            info._headBox = msg.GetInt(++pos, 0);
            info._photoHeadID = msg.GetLong(++pos, 0);
            info._CurrRankIndex = msg.GetInt(++pos, 0);
            info._nUpWeekRankIndex = msg.GetInt(++pos, 0);
            info._nMaxRanking = msg.GetInt(++pos, 0);
            info._nlnRankWeekCount = msg.GetInt(++pos, 0);
            info._nWelcomeValue = msg.GetInt(++pos, 0);
            info._nPraise = msg.GetInt(++pos, 0);
            info._nHasPraised = msg.GetInt(++pos, 0);
            info._nGiveGiftCount = msg.GetInt(++pos, 0);
            info._nGiveFashCount = msg.GetInt(++pos, 0);
            info._nStoreFlag = msg.GetInt(++pos, 0);
            info._isNotIdol = msg.GetInt(++pos, 0);
            return info;
        }

        // A count, then that many idols, filed under the page.
        static int ReadIdolList(CDataArray msg, ref int pos, enumIdolShowPage page)
        {
            int count = msg.GetInt(++pos, 0);
            for (int i = 0; i < count; ++i)
            {
                CIdolShowManager.GetInstance().Add(ReadIdol(msg, ref pos), page);
            }
            return count;
        }

        /// <summary>
        /// The main role's rank in last week's top ten (0 none).
        /// </summary>
        public static void OnPromptLastWeekRank(CDataArray msg)
        {
            CIdolShowManager.GetInstance().SetLastWeekTop10Rank(msg.GetInt(1, 0));
            CIdolShowManager.GetInstance().ShowLastWeekRank();
        }

        /// <summary>
        /// The main role as an idol, then the popularity list.
        /// </summary>
        public static void OnHitRankList(CDataArray msg)
        {
            int pos = 0;
            CIdolShowManager mgr = CIdolShowManager.GetInstance();
            CIdolInfo self = ReadIdol(msg, ref pos);
            mgr.ClearPerList(enumIdolShowPage.enumIdolShowPageHitRankList);
            if (0 == ReadIdolList(msg, ref pos, enumIdolShowPage.enumIdowShowPageHitRank))
            {
                mgr.RefreshNoRankList(msg);
            }
            mgr.SetSelfInfo(self);
        }

        /// <summary>
        /// Year, volume, date, whether the first and the last volume are reached (1), then the
        /// list.
        /// </summary>
        public static void OnTop10IdolsList(CDataArray msg)
        {
            int pos = 0;
            CIdolShowManager mgr = CIdolShowManager.GetInstance();
            mgr.CurNYear = msg.GetInt(++pos, 0);
            mgr.CurNVolume = msg.GetInt(++pos, 0);
            mgr.Top10Date = msg.GetWideStr(++pos, "");
            mgr.IsTopLeftEnd = msg.GetInt(++pos, 0);
            mgr.IsTopRightEnd = msg.GetInt(++pos, 0);
            mgr.ClearPerList(enumIdolShowPage.enumIdolShowPageTop10);
            ReadIdolList(msg, ref pos, enumIdolShowPage.enumIdolShowPageTop10);
            mgr.SetTop10TitleRefresh();
        }

        /// <summary>
        /// The main role's collected idols.
        /// </summary>
        public static void OnCollectList(CDataArray msg)
        {
            int pos = 0;
            CIdolShowManager mgr = CIdolShowManager.GetInstance();
            mgr.ClearPerList(enumIdolShowPage.enumIdolShowPageCollect);
            mgr.CurrentCollectNum = ReadIdolList(msg, ref pos, enumIdolShowPage.enumIdolShowPageCollect);
            mgr.RefreshCollectList();
            mgr.SetCollectTitle(mgr.CurrentCollectNum);
        }

        /// <summary>
        /// 1 added or 0 removed, the idol's user id and the number collected now.
        /// </summary>
        public static void OnAddOrDeleteIdol(CDataArray msg)
        {
            int pos = 0;
            CIdolShowManager mgr = CIdolShowManager.GetInstance();
            int isAdd = msg.GetInt(++pos, 0);
            long userId = msg.GetLong(++pos, 0);
            mgr.CurrentCollectNum = msg.GetInt(++pos, 0);
            if (0 == isAdd)
            {
                mgr.DeleteCollectIdol(userId);
            }
            mgr.RefreshCollectState(isAdd, userId);
            mgr.SetCollectTitle(mgr.CurrentCollectNum);
        }

        /// <summary>
        /// Present type, the idol's user id, the value added and the idol's count of that present now.
        /// </summary>
        public static void OnGetPresent(CDataArray msg)
        {
            int pos = 0;
            int present = msg.GetInt(++pos, 0);
            long userId = msg.GetLong(++pos, 0);
            int addValue = msg.GetInt(++pos, 0);
            CIdolShowManager.GetInstance().GetPresent(present, userId, addValue, msg.GetInt(++pos, 0));
        }

        /// <summary>
        /// Most clothes, praises and gifts an idol can take a day.
        /// </summary>
        public static void OnGetIdolConfig(CDataArray msg)
        {
            int pos = 0;
            CIdolShowManager mgr = CIdolShowManager.GetInstance();
            mgr.MaxClothNum = msg.GetInt(++pos, 0);
            mgr.MaxPraiseNum = msg.GetInt(++pos, 0);
            mgr.MaxGiftNum = msg.GetInt(++pos, 0);
        }

        public static void OnGetIdolDetail(CDataArray msg)
        {
            CIdolShowManager.GetInstance().SetIdolDetail(msg);
        }

        /// <summary>
        /// State (0 found, 1 no such player, 2 not an idol), then the idol when found.
        /// </summary>
        public static void OnSearchResult(CDataArray msg)
        {
            int pos = 0;
            CIdolShowManager mgr = CIdolShowManager.GetInstance();
            int state = msg.GetInt(++pos, 0);
            if (0 == state)
            {
                mgr.ClearPerList(enumIdolShowPage.enumIdolShowPageSearch);
                mgr.AddSearchResult(ReadIdol(msg, ref pos));
            }
            else
            {
                mgr.GetSearchPrompt(state, mgr.LastSearchId == IHelp.GetMainRole().GetUserId());
            }
        }

        /// <summary>
        /// What one player gave an idol: user id, name, sex, head photo, then the counts of
        /// praises, roses, lilies, perfumes, crystals, charm, clothes, blue diamonds, meat, fruit
        /// pies, cakes, cocktails and lipsticks.
        /// </summary>
        public static void OnGetPopularityDetailLog(CDataArray msg)
        {
            int pos = 0;
            PopularInfo info = new PopularInfo();
            info.nUserId = msg.GetLong(++pos, 0);
            info.wstrName = msg.GetWideStr(++pos, string.Empty);
            info.nSex = msg.GetInt(++pos, 0);
            info.nHeadId = msg.GetLong(++pos, 0);
            info.nPraiseCount = msg.GetInt(++pos, 0);
            info.nRoseCount = msg.GetInt(++pos, 0);
            info.nLilyCount = msg.GetInt(++pos, 0);
            info.nPerfumeCount = msg.GetInt(++pos, 0);
            info.nCrystalCount = msg.GetInt(++pos, 0);
            info.nTotalChamCount = msg.GetInt(++pos, 0);
            info.nGiveFashionCount = msg.GetInt(++pos, 0);
            info.nTotalBlueDiamond = msg.GetInt(++pos, 0);
            info.nTotalMoreMeat = msg.GetInt(++pos, 0);
            info.nTotalFruitPie = msg.GetInt(++pos, 0);
            info.nTotalCake = msg.GetInt(++pos, 0);
            info.nTotalCocktail = msg.GetInt(++pos, 0);
            info.nTotalLipstick = msg.GetInt(++pos, 0);
            CIdolShowManager.GetInstance().SetPopularityDetail(info);
        }

        /// <summary>
        /// Status (2 hides the list), totals of praises, roses, lilies, perfumes, crystals and
        /// clothes, totals of blue diamonds, meat, fruit pies, cakes, cocktails and lipsticks, then
        /// a count and the user ids of the givers.
        /// </summary>
        public static void OnGetPopularityPlayerList(CDataArray msg)
        {
            int pos = 0;
            CIdolShowManager mgr = CIdolShowManager.GetInstance();
            int status = msg.GetInt(++pos, 0);
            int praise = msg.GetInt(++pos, 0);
            int rose = msg.GetInt(++pos, 0);
            int lily = msg.GetInt(++pos, 0);
            int perfume = msg.GetInt(++pos, 0);
            int crystal = msg.GetInt(++pos, 0);
            mgr.SetPopularitySelfData(status, praise, rose, lily, perfume, crystal, msg.GetInt(++pos, 0));
            PopularInfo info = new PopularInfo();
            info.nTotalBlueDiamond = msg.GetInt(++pos, 0);
            info.nTotalMoreMeat = msg.GetInt(++pos, 0);
            info.nTotalFruitPie = msg.GetInt(++pos, 0);
            info.nTotalCake = msg.GetInt(++pos, 0);
            info.nTotalCocktail = msg.GetInt(++pos, 0);
            info.nTotalLipstick = msg.GetInt(++pos, 0);
            mgr.RefreshSelfPopularityInfo(info);
            mgr.m_PopularityPlayId.Clear();
            int count = msg.GetInt(++pos, 0);
            for (int i = 0; i < count; ++i)
            {
                mgr.m_PopularityPlayId.Add(msg.GetLong(++pos, 0));
            }
            mgr.PopularityChanged = true;
        }

        // The gift panel reads the gifts from the idol config and the bag.
        public static void ReceiveIdolGiftList(CDataArray msg)
        {
            CIdolShowManager.GetInstance().RefreshGiftPanel(msg);
        }
    }
}
