using ZaldaDor.PacketCommand.Packets;

namespace ZaldaDor.Logic
{
    public enum enumIdolPresentType
    {
        /// <summary>
        /// Starts at 1, so cloth is 3.
        /// </summary>
        praise = 1,//赞
        gift,//送礼
        cloth,//赠装备
    }

    public enum enumIdolShowPage
    {
        enumIdolShowPageHitRankList = 0, //偶像榜排行榜
        enumIdolShowPageTop10 = 1, //偶像榜排行榜人气前20的玩家
        enumIdolShowPageCollect = 2, //偶像榜关注列表
        enumIdolShowPageSearch= 3, //偶像榜搜索
        enumIdolShowFromCard= 4, //偶像榜从玩家名片跳转过来
        /// <summary>
        /// Set to 6 while the highest page is 4, so 5 names no page.
        /// </summary>
        enumIdolShowPageMax = 6, //最大值
    };
    
}
