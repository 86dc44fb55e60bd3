
/*
 * Defines music region codes: 0 for other, then 1 to 3.
 */
namespace ZaldaDor.Logic
{
    public enum enumMusicArea
    {
        enumMusicArea_Other = 0, //
        enumMusicArea_JK, // 日
        enumMusicArea_CN, // 中
        enumMusicArea_EN, // 英
    }
}
