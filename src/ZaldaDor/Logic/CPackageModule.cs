/*
 * Defines package item categories, crafting tab indexes closed by Count, and quality material
 * kinds starting at 1.
 */
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    public enum PackageItemType
    {
        Clothing = 0, //时装
        Props, //道具
        Count
    }

    public enum TabType
    {
        Compose = 0, // 合成
        Decompose, // 分解
        HeCheng, // 合成
        Count
    };

    public enum QualityMaterialType
    {
        Eat = 1,
        Study,
        Drill,
        LevelUp,
    }
}
