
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

    
}
