using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    public enum enumFeeType
    {
        /// <summary>
        /// Free is 0, so a fee type left at its default counts as free.
        /// </summary>
        Free = 0,
        ITEM, //IT:规则未发生变化
        GOLD,
        DIAMOND,
        COUNT,
    }

    public enum enumCurrencyType
    {
        /// <summary>
        /// Not the same order as enumFeeType: GOLD is 0 here but 2 there, so the two enums cannot
        /// be cast into each other.
        /// </summary>
        GOLD = 0,
        DIAMOND,
        ENERGY, //能量值
        BINDDIAMOND,
        COUNT,
    }

    public enum enumShopClothingType
    {
        /// <summary>
        /// Slot ids skip 7 to 9, so Equip_Max, set to 17, does not count the members.
        /// </summary>
        EquipAll = 0,
        EquipSuit = 1,	//套装头套大衣一体装备
        EquipHair = 2,	//发型 头盔上面的 头架也属于发型 再前就是脑后
        EquipCoat = 3,	//大衣 裤子上面的部位
        EquipTrousers = 4,	//裤子 鞋子和裤子的中间部分
        EquipShoes = 5,	//鞋子
        EquipSocks = 6,//袜子
        EquipOrnament = 10,//装饰部位 就是 炫舞需要拼装的部位
        EquipHorse = 11,	//马
        EquipBack = 12,		//背后物
        EquipHandle = 13,	//手上拿的 比如说：雨伞 琵琶
        EquipGlove = 14,	//手套
        EquipFace = 15,	    //脸谱
        EquipJeweler = 16,	//首饰
        Equip_Max = 17,
        // The special offers: the shop list's page 71.
        enumShopClothingType_activity = 71,
    }

    public enum enumMainType
    {
        enumMainType_Elder = 0, //长辈
        enumMainType_Peers = 1, //平辈
        enumMainType_Junior = 2, //晚辈
    }

    public enum enumFamilyType
    {	
        /// <summary>
        /// The hundreds digit gives the generation: 1xx elder, 2xx peer, 3xx junior, matching
        /// enumMainType 0, 1 and 2.
        /// </summary>
        enumFamilyType_none   = 0,//空 

        enumFamilyType_father         = 100, //父
        enumFamilyType_mother         = 101, //母
        enumFamilyType_god_father     = 102, //干爹
        enumFamilyType_god_mother     = 103, //干妈
        enumFamilyType_father_in_law  = 104, //公公
        enumFamilyType_mother_in_law  = 105, //婆婆

        enumFamilyType_older_brother    = 200, //哥哥
        enumFamilyType_second_older_brother = 201,//二哥
        enumFamilyType_second_younger_brother = 202,//二弟
        enumFamilyType_younger_brother = 203,//弟弟
        enumFamilyType_older_sister = 204,//姐姐
        enumFamilyType_second_older_sister  = 205,//二姐
        enumFamilyType_second_younger_sister  = 206,//二妹
        enumFamilyType_younger_sister  = 207,//妹妹
        enumFamilyType_lovers       = 208,    //情侣

        enumFamilyType_son          = 300,//儿子
        enumFamilyType_daughter = 301,//女儿
        enumFamilyType_god_son  = 302,//干儿子
        enumFamilyType_god_daughter = 303,//干女儿
        enumFamilyType_son_in_law   = 304,//女婿
        enumFamilyType_daughter_in_law = 305,//儿媳妇
    }

    public enum enumCustomizationType
    {
        /// <summary>
        /// Starts at 1, so Max is 4, one above the highest type.
        /// </summary>
        DanceShowAction = 1,    // 舞台秀动作
        LoverAction = 2,        // 情侣拍拍
        HeadPhotoFrame = 3,     // 头像框
        Max = 4,
    }

    public enum enumBuyResult
    {
        /// <summary>
        /// Results start at 1, so 0 matches no member; PersonalBuyResult uses the same values.
        /// </summary>
        enumBuyResult_Success = 1,
        enumBuyResult_NotEnough,
        enumBuyResult_ErrorData,
    }

    public enum PersonalBuyResult
    {
        enumBuyResult_Success = 1,
        enumBuyResult_NotEnough,
        enumBuyResult_ErrorData,
    }

    public enum PersonalItemTag
    {
        /// <summary>
        /// The tags have gaps such as 3, 5 and 9, so COUNT at 14 is not the number of members.
        /// </summary>
        NORMAL = 2,
        HOT = 4,
        DISCOUNT = 6,
        NEW = 8,
        LIMTP = 10,
        LIMTT = 11,
        LIMTN = 12,
        GROUP = 13,
        COUNT = 14,
    }

    public enum enumGroupType
    {
        /// <summary>
        /// None is 0 and the real group types are 1 and 2.
        /// </summary>
        enumGroupType_none = 0,
        enumGroupType_growth = 1,
        enumGroupType_Special = 2,
    }
}
