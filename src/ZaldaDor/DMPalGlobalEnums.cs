/*
 * Gives the game's namespaces one shared set of enums, fixed string values and delegate
 * signatures, and holds no state and runs no code of its own. The only behaviour is C# enum
 * numbering: a member with no explicit value takes the previous member's value plus one. An
 * explicit jump such as 101 or 10001 therefore starts a new block, and every member after it
 * shifts with it. Many enums end with a Count or Max member, but only some of these equal the
 * number of real members before them.
 */
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.UIHelp;
using UnityEngine;

/// <summary>
/// Page_max is 5, one past the last real member, so it can bound a loop or size an array over the
/// five values before it.
/// </summary>
public enum TurnPageType
{
	Page_0,
	Page_0_1,
	Page_1_0,
	Page_1_2,
	Page_2_1,
	Page_max
}

/// <summary>
/// These values are strings, not numbers, so a match on ProfessType_Mg compares text: "1001" never
/// equals the integer 1001, and == on strings is case-sensitive.
/// </summary>
public static class ProfessType
{
	public const string ProfessType_Close = "btn_close";

	public const string ProfessType_Mg = "1001";

	public const string ProfessType_Bh = "1002";

	public const string ProfessType_Xs = "1003";

	public const string ProfessType_Sj = "1004";

	public const string ProfessType_Accept = "Btn_Accept";

	public const string ProfessType_Refuse = "Btn_Refuse";

	public const string ProfessType_OtherAccept = "2001";

	public const string ProfessType_OtherRefuse = "2002";
}

/// <summary>
/// All is pinned to 0, so default(enumUnLockType) reads as All, and Max is 3.
/// </summary>
public enum enumUnLockType
{
	All = 0,
	Member,
	Couple,
	Max
}

/// <summary>
/// None takes 0, so an unset field of this type reads as None rather than Silver.
/// </summary>
public enum enumMemberLevel
{
	None,
	Silver,
	Gold,
	Diamond
}

public enum enumVoiceInputTip
{
	enumVoiceInputTip_Start,
	enumVoiceInputTip_Stop,
	enumVoiceInputTip_NotEnoughTime,
	enumVoiceInputTip_Count
}

public enum EmotionPage
{
	EmotionPage_One,
	EmotionPage_Two,
	EmotionPage_Count
}

/// <summary>
/// With UnKnow at -1, the wait steps run from WaitServer 0 to WaitGameConfig 5, and AllDone jumps
/// to 10, leaving 6 to 9 unnamed. A zeroed value is WaitServer, not UnKnow, and ordering by value
/// puts AllDone above every wait step.
/// </summary>
public enum enumLoadingStep
{
	enumLoadingStep_WaitUnKnow = -1,
	enumLoadingStep_WaitServer,
	enumLoadingStep_WaitRoles,
	enumLoadingStep_WaitScene,
	enumLoadingStep_WaitMusic,
	enumLoadingStep_WaitDanceConfig,
	enumLoadingStep_WaitGameConfig,
	enumLoadingStep_AllDone = 10
}

public delegate void DelegateGetTexture(Texture2D m_texture);

public delegate void ClickPetList(long petID);

namespace ZaldaDor
{
	public delegate void OnEventCall(bool firstCall, float fTimeDelta, int userData);

	public delegate void OnMsgBoxClkCallBack(bool bConfirmed, CDataArray userData);

	/// <summary>
	/// BYTE through QUATERNION take 0 to 9 and MAX is pinned to 200, so MAX is not a member count:
	/// a loop up to MAX would pass 190 unnamed values after QUATERNION.
	/// </summary>
	public enum emUnitType
	{
		UNIT_TYPE_BYTE,
		UNIT_TYPE_WORD,
		UNIT_TYPE_DWORD,
		UNIT_TYPE_FLOAT,
		UNIT_TYPE_STRING,
		UNIT_TYPE_WIDESTR,
		UNIT_TYPE_LONG,
		UNIT_TYPE_DOUBLE,
		UNIT_TYPE_VECTOR,
		UNIT_TYPE_QUATERNION,
		UNIT_TYPE_MAX = 200
	}

	/// <summary>
	/// MsgBoxKey_Count is 1, the number of keys before it.
	/// </summary>
	public enum enumMsgBoxCustomKey
	{
		MsgBoxKey_Guild,
		MsgBoxKey_Count
	}

	public enum enumMsgBoxType
	{
		enumMsgBox_Confirm,
		enumMsgBox_ConfirmCancel,
		enumMsgBox_AcceptCancel
	}
}

namespace ZaldaDor.Framework.Movie
{
	public static class MovieSeqKey
	{
		public const string SEQ_MUSIC_SECTION = "musicSection";

		public const string SEQ_BEATKEY_NORMAL = "beatKey";

		public const string SEQ_BEATKEY_EASY = "beatKeyEasy";

		public const string SEQ_BEATKEY_HARD = "beatKeyHard";

		public const string SEQ_CLASSICAL_NORMAL = "classicalKeyNormal";

		public const string SEQ_MUSIC_SECTION_CLASSICAL = "musicSectionClassical";

		public const string SEQ_CLASSICAL_NORMAL_SCORE = "classicalKeyNormalScore";

		public const string SEQ_CAMERA = "camera";

		public const string SEQ_ROLE_ANIM = "roleAnim";
	}

	/// <summary>
	/// Trigger_None is -1, so Prepare is 0 and End is 3, and a freshly zeroed field reads as
	/// Trigger_Prepare, not Trigger_None.
	/// </summary>
	public enum enumTriggerState
	{
		Trigger_None = -1,
		Trigger_Prepare,
		Trigger_BeatKey,
		Trigger_Final,
		Trigger_End
	}

	public enum enumAnimEventType
	{
		ANIM_EVENT_BEGIN,
		ANIM_EVENT_END,
		ANIM_EVENT_ABORT
	}

	public enum enumCameraType
	{
		CAMERA_TYPE_FREE,
		CAMERA_TYPE_PINGPONG,
		CAMERA_TYPE_CYCLE,
		CAMERA_TYPE_UNITY_ANIM,
		CAMERA_TYPE_UNKNOW
	}
}

namespace ZaldaDor.Framework.Misc
{
	/// <summary>
	/// The members spell the sixteen basic HTML colour names in lower case, so ToString() on any of
	/// them gives that name as text; Count is 16 and names no colour.
	/// </summary>
	public enum enumLogColor
	{
		aqua,
		black,
		blue,
		fuchsia,
		gray,
		green,
		lime,
		maroon,
		navy,
		olive,
		purple,
		red,
		silver,
		teal,
		white,
		yellow,
		Count
	}

	/// <summary>
	/// This enum is stored in one byte. L2R starts at 1, so 0 has no name and
	/// default(enumAlignType) is that unnamed 0; Max is 5.
	/// </summary>
	public enum enumAlignType : byte
	{
		L2R = 1,
		R2L,
		T2B,
		B2T,
		Max
	}

	/// <summary>
	/// The values are Left 0, Right 1 and Center 2, so ordering by value does not place Center
	/// between the other two.
	/// </summary>
	public enum enumFontAlignment
	{
		enumFontAlignment_Left,
		enumFontAlignment_Right,
		enumFontAlignment_Center
	}
}

namespace ZaldaDor.Framework.UIHelp
{
	public delegate void _OnSlider(bool cmdPre);
}

namespace ZaldaDor.Framework
{
	public interface IReadySite
	{
		bool IsReady();
	}

	public delegate void OnTextReady(string resPath, string strTextVal, int userData);

	public enum enumEffectType
	{
		enumEffect_Partical,
		enumEffect_Combine
	}
}

namespace ZaldaDor.Framework.Version
{
	public enum enumCheckState
	{
		enumCheckState_Init,
		enumCheckState_CheckRemote,
		enumCheckState_Updating,
		enumCheckState_Success
	}
}

namespace ZaldaDor.Framework.Thread
{
	/// <summary>
	/// The values are spread out as 0, 5, 10 and 11, so they cannot index a four-slot array
	/// directly; Send follows Receive and takes 11.
	/// </summary>
	public enum enumThreadID
	{
		enumThread_Web,
		enumThread_IO = 5,
		enumThread_Receive = 10,
		enumThread_Send
	}
}

namespace ZaldaDor.Framework.URL
{
	/// <summary>
	/// userData is a long here, while the other userData parameters in this file are int.
	/// </summary>
	public delegate void OnUrlGetTaskDown(string path, long userData);

	/// <summary>
	/// Waitting is pinned to 1, which is what implicit numbering would give anyway, so Running is
	/// 2, Success 3 and Failed 4.
	/// </summary>
	public enum enumUrlState
	{
		enumUrlState_None,
		enumUrlState_Waitting = 1,
		enumUrlState_Running,
		enumUrlState_Success,
		enumUrlState_Failed
	}
}

namespace ZaldaDor.Framework.Resource
{
	public delegate void OnResourceResult(string resName, UnityEngine.Object obj, int userData);

	public delegate void OnResourcePrepareResult(string resName, bool bSuccess, int userData);

	/// <summary>
	/// UnKnow is -1, so WaitToLoad is 0, Loading 1, InMemory 2 and NotExist 3.
	/// </summary>
	public enum enumResState
	{
		enumResState_UnKnow = -1,
		enumResState_WaitToLoad,
		enumResState_Loading,
		enumResState_InMemory,
		enumResState_NotExist,
		// Names the local loader uses for the same states.
		enumResState_Finish = enumResState_InMemory,
		/// <summary>
		/// Finish equals InMemory (2) and Failed equals NotExist (3). A switch therefore cannot
		/// list both names of a pair as case labels, and ToString() on 2 may return either name.
		/// </summary>
		enumResState_Failed = enumResState_NotExist
	}

	/// <summary>
	/// The values fall in blocks: Music 0 through ModelItemEffect 11, the ui types 101 through 105,
	/// uiOther 200 and Max 300. A value of 101 or more is one of the ui members or Max, and Max is
	/// a bound, not a count.
	/// </summary>
	public enum enumResType
	{
		enumResType_None = -1,
		enumResType_Music,
		enumResType_MusicConfig,
		enumResType_BaseModel,
		enumResType_ModelItem,
		enumResType_SkeletonAnim,
		enumResType_Camera,
		enumResType_Effect,
		enumResType_Text,
		enumResType_Texture,
		enumResType_Scene,
		enumResType_NpcModel,
		enumResType_ModelItemEffect,
		enumResType_uiPrefab = 101,
		enumResType_uiAtlas,
		enumResType_uiTexture,
		enumResType_uiMaterial,
		enumResType_uiAnimation,
		enumResType_uiOther = 200,
		enumResType_Max = 300
	}
}

namespace ZaldaDor.Framework.Package
{
	/// <summary>
	/// Unlike enumUrlState, Waitting here is 0 (None is -1), so Success is 2 here but 3 there, and
	/// casting a state from one enum to the other by number changes its meaning.
	/// </summary>
	public enum enumPackageState
	{
		enumPackageState_None = -1,
		enumPackageState_Waitting,
		enumPackageState_Running,
		enumPackageState_Success,
		enumPackageState_Failed,
		enumPackageState_Using
	}
}

namespace ZaldaDor.Framework.Scene
{
	public enum ServerSceneSubType : short
	{
		SubType_Unknow = 0,
		SubType_DanceNpc = 1,
		SubType_Pet = 2
	}

	/// <summary>
	/// The values are distinct powers of two (1, 2, 4, 8) stored as short. ServerSceneObjType below
	/// repeats the same four values and adds Type_Unknow 0 and Type_OtherHelper 16, so a cast
	/// between the two enums through short keeps those four names matched.
	/// </summary>
	public enum enumServerObjType : short
	{
		TYPE_SCENE = 1,
		TYPE_PLAYER,
		TYPE_NPC = 4,
		TYPE_ITEM = 8
	}

	public enum ServerSceneObjType : short
	{
		Type_Unknow = 0,
		Type_Scene = 1,
		Type_Player = 2,
		Type_Npc = 4,
		Type_Item = 8,
		Type_OtherHelper = 16
	}

	/// <summary>
	/// Each constant's text, not its identifier, is the value that callers pass, and the two often
	/// differ; for example, ENERGY_CACHE_STRING holds "Tili". Renaming an identifier changes
	/// nothing at runtime, while editing a string changes the value every caller uses.
	/// </summary>
	public static class NetPropKey
	{
		public const string Room_State = "State";

		public const string MUSIC_ID = "MusicId";

		public const string MUSIC_LEVEL = "MusicLevel";

		public const string KEY_MODE = "KeyMode";

		public const string PLAY_MODE = "PlayMode";

		public const string WAITING_ROOM_HOST_USER_ID = "RoomHost";

		public const string WAITING_ROOM_MUSIC_ID = "BGMusicId";

		public const string WAITING_ROOM_STAGE_MODEL = "StageModel";

		public const string DANCE_ROOM_NAME = "RoomName";

		public const string DANCE_ROOM_PASSWORD = "RoomPwd";

		public const string DANCE_ROOM_TOP_CARD = "TopCardTime";

		public const string RANDOM_MUSIC_ID = "RandomMusicId";

		public const string RANDOM_STAGE_MODEL = "RandomStageModel";

		public const string MARRY_ROOM_HOSTID1 = "RoomHostId1";

		public const string MARRY_ROOM_HOSTID2 = "RoomHostId2";

		public const string MARRY_ROOM_NAME1 = "RoomHostName1";

		public const string MARRY_ROOM_NAME2 = "RoomHostName2";

		public const string MARRY_ROOM_SEX1 = "RoomHostSex1";

		public const string MARRY_ROOM_SEX2 = "RoomHostSex2";

		public const string MARRY_ROOM_WATCHNUM = "WatchNum";

		public const string MARRY_ROOM_WATCHNUM_MAX = "WatchNumMax";

		public const string DANCE_ROOM_TYPE = "RoomLvType";

		public const string DANCE_ROOM_MAIN_TYPE = "RoomMainType";

		public const string GOLD_CACHE_STRING = "GCash";

		public const string DIAMOND_CACHE_STRING = "DCash";

		public const string BINDDIAMOND_CACHE_STRING = "BindCash";

		public const string FRUIT_GCASH = "FruitGCash";

		public const string FRUIT_SCORE = "FruitScore";

		public const string FRUIT_LOCK = "FruitLock";

		public const string ENERGY_CACHE_STRING = "Tili";

		public const string MAX_ENERGY_VALUE = "MaxTili";

		public const string LOVE_STATE = "LoveState";

		public const string ELAPSED_TIMES_BUY_ENERGY = "BuyTiliCount";

		public const string GET_ENERGY_TIME_SPAN = "TiliActSDTime";

		public const string POS_POINT = "PosPoint";

		public const string MODEL_ID = "Model";

		public const string SEX = "Sex";

		public const string ROLE_NAME = "Name";

		public const string IS_CLK_READY = "ReadyState";

		public const string FASHION = "Fashion";

		public const string ROLE_LEVEL = "Level";

		public const string ROLE_GUIDE = "NewbieGuideFlag";

		public const string SKIN_ID = "SkinId";

		public const string ROSE_COUNT = "RoseCount";

		public const string LILY_COUNT = "LilyCount";

		public const string PERFUME_COUNT = "PerfumeCount";

		public const string CRYSTAL_COUNT = "CrystalCount";

		public const string USER_CONTRI = "GuildContribute";

		public const string HEAD_PHOTO = "HeadPhoto";

		public const string DANCE_ROOM_ID = "RoomId";

		public const string TEAM_ID = "TeamId";

		public const string IS_ROOM_HOST = "IsRoomHost";

		public const string ROOM_LOAD_STEP = "LoadState";

		public const string VIP_LEVEL = "Vip";

		public const string VIP_RECHARGED = "GrowValue";

		public const string VIP_GIFT_STATE = "VipGiftFlag";

		public const string GUILD_ID = "GuildId";

		public const string LotteryMultiple = "LotteryMultiple";

		public const string RemainHitCount = "RemainHitCount";

		public const string RemainPerfCount = "RemainPerfCount";

		public const string RemainExpCount = "RemainExpCount";

		public const string InteractiveState = "ActionState";

		public const string GUIDE_MODULE = "NewbieGuideType";

		public const string GUIDE_STEP = "NewbieGuideStep";

		public const string Silence = "Silence";

		public const string SilenceChannel = "SilenceChannel";

		public const string DownloadAward = "DownloadAward";

		public const string PVEStoryIndex = "PVEStoryIndex";

		public const string MonthlyCard = "MonthlyCard";

		public const string PetModelID = "PetModelID";

		public const string PetObj = "PetObj";

		public const string PetHost = "PetHost";

		public const string NpcSubType = "NpcSubType";

		public const string TitleID = "Title";

		public const string SuitID = "SuitId";

		public const string FirstRechargeAddAward = "DoubleRecharge";

		public const string IsRecharge = "IsRecharge";

		public const string TimesToFameItem = "DCashTreviCurIndex";

		public const string NoResponseFlag = "NoResponseFlag";

		public const string BusyState = "BusyState";

		public const string HideModel = "Hide";

		public const string CustomAction_DanceShow = "DanceShowAction";

		public const string GuestFlag = "GuestFlag";

		public const string MBShip = "mbship_lv";

		public const string LastLadderSuccedTime = "LastLadderSuccedTime";

		public const string FirstRecharge = "FirstRecharge";

		public const string ShareForPaid = "ShareForPaid";

		public const string EquipNewCloth = "NewAvatarFlag";

		public const string HeadBoxID = "IdvHeadBox";

		public const string CardBgID = "IdvCardBkg";

		public const string ChatBubbleID = "IdvChatBox";

		public const string EnterRoomAnim = "IdvEntryRoomAct";

		public const string CREATE_ROLE_TIME = "CreateRoleTime";

		public const string CREATE_ROLE_TIME_CHUO = "CreateRoleTimeChuo";

		public const string LEVEL_UP_TIME_CHUO = "LevelUpTimeChuo";

		public const string ExperienceMbShip = "ExperienceMbShip";

		public const string FollowID = "FollowId";

		/// <summary>
		/// The identifier and the text are spelled differently, and the text "AllProdDoubleOpen" is
		/// what callers receive.
		/// </summary>
		public const string AllProDoubleOnpen = "AllProdDoubleOpen";

		public const string AllDoubleRecharge = "AllDoubleRecharge";
	}

	public enum enumMorphPlayMode
	{
		enumMorphPlayMode_Clamp,
		enumMorphPlayMode_Pingpong,
		enumMorphPlayMode_Loop
	}

	/// <summary>
	/// After None, each member is a distinct power of two (1, 2, 4, 8, 16, 32, with
	/// InteractionWithRole taking 2 implicitly), so values can be OR-ed without overlap. With no
	/// [Flags] attribute, ToString() of a combined value such as 3 prints the number, not names.
	/// </summary>
	public enum enumRoleState
	{
		enumWalkRole_None,
		enumWalkRole_Moving,
		enumWalkRole_InteractionWithRole,
		enumWalkRole_InteractionWithNpc = 4,
		enumWalkRole_PlayRandomAnim = 8,
		enumWalkRole_Follow = 16,
		enumWalkRole_PrepareInteractionWithNpc = 32
	}

	public enum enumModelCategory
	{
		CategoryUnknow,
		CategoryHeadwear,
		CategoryHair,
		CategoryEyes,
		CategoryMouse,
		CategoryFace,
		CategoryGlasses,
		CategoryCoat,
		CategoryHands,
		CategoryBag,
		CategoryHandGrasp,
		CategoryWrist,
		CategoryBack,
		CategoryUnderwear,
		CategorySocks,
		CategoryShoes,
		CategoryEars,
		CategoryRings,
		CategoryTail,
		CategoryShoulder,
		CategoryLegs,
		// Names the starter items' table uses for the same slots.
		emCat_Hair = CategoryHair,
		emCat_RightWeapon = CategoryCoat,
		emCat_Wing = CategoryUnderwear,
		emCat_Tail = CategoryShoes,
		/// <summary>
		/// Vehicle jumps to 30 and the suit slots to 80 and 81, leaving 21 to 29 and 31 to 79
		/// unnamed; Category_Max is 99, a bound rather than a count.
		/// </summary>
		CategoryVehicle = 30,
		CategorySuitDefault = 80,
		CategorySuitDress,
		Category_Max = 99
	}

	public enum enumVehicleState
	{
		enumMyVehicleState_None,
		enumMyVehicleState_FreeToInvite,
		enumMyVehicleState_WithPartner,
		enumMyVehicleState_Follow
	}

	public enum enumSceneObjType
	{
		SCENE_OBJ_BASE,
		SCENE_OBJ_ROLE,
		SCENE_OBJ_MAIN_ROLE,
		SCENE_OBJ_SCENE,
		SCENE_OBJ_ITEM_MISC,
		SCENE_OBJ_PET
	}

	public enum enumWalkEventType
	{
		enumWalkEventType_None,
		enumWalkEventType_Move,
		enumWalkEventType_Interaction,
		enumWalkEventType_InteractionStop
	}
}

namespace ZaldaDor.DanceMode
{
	/// <summary>
	/// KEY_MAX is 5, the number of members before it, so an array of that length gives one slot to
	/// each result, including KEY_INIT.
	/// </summary>
	public enum enumJudgeResult
	{
		KEY_INIT,
		KEY_MISS,
		KEY_HIT,
		KEY_COOL,
		KEY_PERFECT,
		KEY_MAX
	}

	/// <summary>
	/// SWING_NONE is -1, so the four real types take 0 to 3 and SWING_TYPE_MAX (4) counts them.
	/// </summary>
	public enum enumSwingType
	{
		SWING_NONE = -1,
		SWING_SIMPLE,
		SWING_HOLD,
		SWING_SLIPPER,
		SWING_HOLD_AND_SLIPPER,
		SWING_TYPE_MAX
	}

	public enum enumTEAM_ID
	{
		TEAM_ID_UNKNOWN,
		TEAM_ID_RED,
		TEAM_ID_BLUE
	}

	/// <summary>
	/// PLAY_MODE_MAX is 5 and counts the modes before it; the same holds for KEY_MODE_MAX (3) in
	/// the next enum.
	/// </summary>
	public enum ENUM_PLAY_MODE
	{
		PLAY_MODE_NORMAL,
		PLAY_MODE_1V1,
		PLAY_MODE_HEART,
		PLAY_MODE_SCORE,
		PLAY_MODE_BATTLE,
		PLAY_MODE_MAX
	}

	public enum ENUM_KEY_MODE
	{
		KEY_MODE_PAOPAO,
		KEY_MODE_CLASSICS,
		KEY_MODE_SWING,
		KEY_MODE_MAX
	}

	/// <summary>
	/// BEAT_KEY_NONE takes 0, so BEAT_KEY_TYPE_MAX (7) counts NONE along with the six key types.
	/// </summary>
	public enum enumBeatKeyType
	{
		BEAT_KEY_NONE,
		BEAT_KEY_SIMPLE,
		BEAT_KEY_FOLLOW_SPHERE,
		BEAT_KEY_FOLLOW_DIRECT,
		BEAT_KEY_HOLD,
		BEAT_KEY_COUPLE,
		BEAT_KEY_CLASSICAL,
		BEAT_KEY_TYPE_MAX
	}

	/// <summary>
	/// Value order runs against the grade letters: SS is 0 and D is 5, so a smaller number names a
	/// higher grade.
	/// </summary>
	public enum enumBeatKeyLevel
	{
		BEATKEY_LEVEL_SS,
		BEATKEY_LEVEL_S,
		BEATKEY_LEVEL_A,
		BEATKEY_LEVEL_B,
		BEATKEY_LEVEL_C,
		BEATKEY_LEVEL_D
	}

	public enum enumBeatKeyIndex
	{
		BEATKEY_BACKGROUND,
		BEATKEY_NUMBER,
		BEATKEY_HELP,
		BEATKEY_FOLLOW_HELP,
		BEATKEY_STAR,
		BEATKEY_RESULT,
		BEATKEY_PARTICLE,
		BEATKEY_TOP
	}

	/// <summary>
	/// UP starts at 1, so COUNT is 4 while there are three directions; an array indexed by these
	/// values needs length COUNT and leaves slot 0 unused.
	/// </summary>
	public enum enumClassicalKeyValue
	{
		UP = 1,
		LEFT,
		DOWN,
		COUNT
	}
}

namespace ZaldaDor.Logic
{
	public enum EPhotoType
	{
		EPhotoType_Card,
		EPhotoType_Idol,
		EPhotoType_MAX
	}

	/// <summary>
	/// After None the values are powers of two (1, 2, 4, 8), so each window kind occupies its own
	/// bit.
	/// </summary>
	public enum EnumWndType
	{
		EnumWndType_None,
		EnumWndType_Main,
		EnumWndType_Pop,
		EnumWndType_Top = 4,
		EnumWndType_Topmost = 8
	}

	public enum EnumMaskType
	{
		None,
		Default,
		DefaultWithCollider,
		Custom,
		CustomWithCollider,
		Scene_2D
	}

	/// <summary>
	/// This enum and the two after it are internal, so they are visible only inside their own
	/// assembly.
	/// </summary>
	internal enum ITEM_SHOP_TYPE
	{
		ITEMSHOPTYPE_ACTIVITY,
		ITEMSHOPTYPE_VIP,
		ITEMSHOPTYPE_EQUIP,
		ITEMSHOPTYPE_ORNAMENT,
		ITEMSHOPTYPE_TOOL,
		ITEMSHOPTYPE_PERSONAL
	}

	internal enum ITEM_PERSONAL_TYPE
	{
		ITEM_EQUIP_HEAD,
		ITEM_EQUIP_BUBBLE,
		ITEM_EQUIP_ANIM
	}

	/// <summary>
	/// The values come in blocks: equipment 0 to 6, ornaments 10 to 16, tools 30 to 35, VIP 40 to
	/// 46 and 51 to 56, activity 71 to 76 and personal 81 to 84. Each VIP member sits 40 above its
	/// equipment or ornament counterpart, for example EQUIP_HEAD 2 and VIP_HEAD 42, or
	/// ORNAMENT_HORSE 11 and VIP_HORSE 51.
	/// </summary>
	internal enum ITEM_NEW_TYPE
	{
		ITEMTYPE_EQUIP_ALL,
		ITEMTYPE_EQUIP_SUIT,
		ITEMTYPE_EQUIP_HEAD,
		ITEMTYPE_EQUIP_FROCK,
		ITEMTYPE_EQUIP_UNDERDRESS,
		ITEMTYPE_EQUIP_SHOES,
		ITEMTYPE_EQUIP_SOCKS,
		ITEMTYPE_ORNAMENT_ALL = 10,
		ITEMTYPE_ORNAMENT_HORSE,
		ITEMTYPE_ORNAMENT_BACK,
		ITEMTYPE_ORNAMENT_INHAND,
		ITEMTYPE_ORNAMENT_GLOVE,
		ITEMTYPE_ORNAMENT_FACE,
		ITEMTYPE_ORNAMENT_JEWELER,
		ITEMTYPE_TOOL_ALL = 30,
		ITEMTYPE_TOOL_PRESENT,
		ITEMTYPE_TOOL_PET,
		ITEMTYPE_TOOL_WORKSHOP,
		ITEMTYPE_TOOL_INTERACT,
		ITEMTYPE_TOOL_FUNCTION,
		ITEMTYPE_VIP_ALL = 40,
		ITEMTYPE_VIP_SUIT,
		ITEMTYPE_VIP_HEAD,
		ITEMTYPE_VIP_FROCK,
		ITEMTYPE_VIP_UNDERDRESS,
		ITEMTYPE_VIP_SHOES,
		ITEMTYPE_VIP_SOCKS,
		ITEMTYPE_VIP_HORSE = 51,
		ITEMTYPE_VIP_BACK,
		ITEMTYPE_VIP_INHAND,
		ITEMTYPE_VIP_GLOVE,
		ITEMTYPE_VIP_FACE,
		ITEMTYPE_VIP_JEWELER,
		ITEMTYPE_ACTIVITY_LIMITED = 71,
		ITEMTYPE_ACTIVITY_VIP,
		ITEMTYPE_ACTIVITY_BIND,
		ITEMTYPE_ACTIVITY_GCASH,
		ITEMTYPE_ACTIVITY_BRAND,
		ITEMTYPE_ACTIVITY_PACKAGE,
		ITEMTYPE_PERSONAL_HEAD = 81,
		ITEMTYPE_PERSONAL_BACKGROUND,
		ITEMTYPE_PERSONAL_BUBBLE,
		ITEMTYPE_PERSONAL_ANIM,
		/// <summary>
		/// EQUIP_OVERTIME follows the personal block and takes 85, so a 0-to-6 range check for
		/// equipment does not include it; ITEMTYPE_MAX is 86.
		/// </summary>
		ITEMTYPE_EQUIP_OVERTIME,
		ITEMTYPE_MAX
	}

	public delegate void ItemClickCallBack(CDataArray data, OnItemClickBefore cbBefore, OnItemClickEnd cbEnd);

	/// <summary>
	/// FRIEND to COUPLEWALL run 1 to 8, INTERACTION is 100, and MAX is 101, one past INTERACTION,
	/// so MAX is a bound and not a count.
	/// </summary>
	public enum MainMenuType
	{
		MAIN_MENU_TYPE_FRIEND = 1,
		MAIN_MENU_TYPE_TOP_COMMON,
		MAIN_MENU_TYPE_MAIL,
		MAIN_MENU_TYPE_GUILD_COMMON,
		MAIN_MENU_TYPE_WAITING_COMMON,
		MAIN_MENU_TYPE_IDOL,
		MAIN_MENU_TYPE_QUALIFYING,
		MAIN_MENU_TYPE_COUPLEWALL,
		MAIN_MENU_TYPE_INTERACTION = 100,
		MAIN_MENU_TYPE_MAX = 101
	}

	public enum MenuLevel
	{
		Menu_List_First,
		Menu_List_Second,
		Menu_List_Max
	}

	/// <summary>
	/// There are two blocks: the first runs from CARD_INFO 1000 to DELETE_BLACK 1020, and the
	/// second starts at SHAKE 10001. KISSFACE is pinned to 10007, so 10006 has no name, KICK is
	/// 10008 and MAX is 10009.
	/// </summary>
	public enum MenuItemID
	{
		MENU_ITEM_TYPE_CARD_INFO = 1000,
		MENU_ITEM_TYPE_CHAT,
		MENU_ITEM_TYPE_GIFT,
		MENU_ITEM_TYPE_ATTENTION,
		MENU_ITEM_TYPE_UNATTENTION,
		MENU_ITEM_TYPE_KICK_OUT,
		MENU_ITEM_TYPE_INTERACTION,
		MENU_ITEM_TYPE_DELETE_FRIEND,
		MENU_ITEM_TYPE_PROMOTION,
		MENU_ITEM_TYPE_DEGRADE,
		MENU_ITEM_TYPE_TRANSFER,
		MENU_ITEM_TYPE_EXPEL,
		MENU_ITEM_TYPE_GUILD_INFO,
		MENU_ITEM_TYPE_SAY_LOVE,
		MENU_ITEM_TYPE_INVITE_JOIN_GUILD,
		MENU_ITEM_TYPE_CHANGE_ROOM_OWNER,
		MENU_ITEM_TYPE_ADD_SPECIAL,
		MENU_ITEM_TYPE_REMOVE_SPECIAL,
		MENU_ITEM_TYPE_FAMILY_PING,
		MENU_ITEM_TYPE_ADD_BLACK,
		MENU_ITEM_TYPE_DELETE_BLACK,
		MENU_ITEM_TYPE_SHAKE = 10001,
		MENU_ITEM_TYPE_HUG,
		MENU_ITEM_TYPE_KISS,
		MENU_ITEM_TYPE_DANCE,
		MENU_ITEM_TYPE_TEASE,
		MENU_ITEM_TYPE_KISSFACE = 10007,
		MENU_ITEM_TYPE_KICK,
		MENU_ITEM_TYPE_MAX
	}

	public delegate void OnAccetpGiftsCallback(CDataArray data);

	public enum ChooseClothType
	{
		None,
		chooseFloodCloth,
		chooseUpgradeCloth
	}

	public enum ContactStyleType
	{
		QQ = 1,
		WeiXin,
		Email,
		Facebook,
		Msn
	}

	public enum CoupleInfoIndex
	{
		All,
		Boy,
		Girl,
		Mine,
		Max
	}

	public delegate void EmoticonSelectedCallback(string selected_emoticon);

	public delegate void DoWith(enumPersonPage page, GameObject obj);

	public enum FragmentFixedType
	{
		Common,
		Coat,
		Trousers,
		Shoes,
		Hair,
		Swing,
		Count
	}

	public enum LotteryType
	{
		LOTTERY_TYPE_FREE_GCASH = 1,
		LOTTERY_TYPE_FREE_DCASH,
		LOTTERY_TYPE_GCASH,
		LOTTERY_TYPE_DCASH,
		LOTTERY_TYPE_TEN_GCASH,
		LOTTERY_TYPE_TEN_DCASH
	}

	public enum AttachmentType
	{
		TYPE_GOODS = 1,
		TYPE_GOLD
	}

	/// <summary>
	/// This enum is stored in one byte; Level starts at 1, so Max (3) is one past Member rather
	/// than a count of the two members.
	/// </summary>
	public enum LevelUpAwardType : byte
	{
		Level = 1,
		Member,
		Max
	}

	/// <summary>
	/// DEFAULT starts at 1, so COUNT is 6 while there are five qualities before it; an array
	/// indexed by quality needs length COUNT.
	/// </summary>
	public enum ItemQuality
	{
		DEFAULT = 1,
		USUAL,
		RARE,
		FAME,
		SPECIAL,
		COUNT
	}

	/// <summary>
	/// NORMAL to NEW step by 2 (2, 4, 6, 8), then LIMTP to ACT run 10 to 14, DAYLIMTN is 15 and
	/// COUNT is 16. Because 6 is the OR of 2 and 4, these tags cannot be combined as bits without
	/// colliding.
	/// </summary>
	public enum ItemTag
	{
		NORMAL = 2,
		HOT = 4,
		DISCOUNT = 6,
		NEW = 8,
		LIMTP = 10,
		LIMTT,
		LIMTN,
		GROUP,
		ACT,
		DAYLIMTN = 15,
		COUNT
	}

	public enum ImageShowType : byte
	{
		HideAll,
		Random,
		ShowAll,
		Max
	}

	public delegate void ChangeStateCallback(bool result, int state, int op, CDataArray data);

	/// <summary>
	/// The IDs are sparse (101, 103 to 106, 111, 113, 115), so Count is 116, one past GIFT, rather
	/// than the eight members.
	/// </summary>
	public enum GuideTaskID
	{
		PVE = 101,
		TASK = 103,
		PVP = 104,
		PROPS = 105,
		COMBO = 106,
		ATTENTION = 111,
		WINPOINT = 113,
		GIFT = 115,
		Count
	}
}
