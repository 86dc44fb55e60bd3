/*
 * Defines currency kinds for publishing and for TREVI_TYPE, plus rank photo size codes.
 * PHOTO_SIZE_TYPE_MAX is 3, which counts the three sizes.
 */
using ZaldaDor.Net;
using System.Web;

namespace ZaldaDor.Logic
{
    public enum PublishCashType
    {
        Gold = 0, // 平台币
        Diamond, // 人民币
        Max, // 最大值
    }

    public enum TREVI_TYPE
    {
        TREVI_TYPE_GCASH = 1, // 人民币
        TREVI_TYPE_DCASH, // 东方币
    }

    public enum RankPhotoSize
    {
        PHOTO_SIZE_MAXIMUM = 0, // 80x80
        PHOTO_SIZE_NORMAL = 1, // 40x40
        PHOTO_SIZE_MINIMUM = 2, // 20x20
        PHOTO_SIZE_TYPE_MAX,            // 最大类型
    }
}
