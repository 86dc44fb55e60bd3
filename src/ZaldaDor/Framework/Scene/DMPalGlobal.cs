/// <summary>
/// Defines shared int codes for frame callbacks and event kinds, plus fixed string keys and scene
/// names, all as constants with no state or code. The int groups reuse small numbers, so a value
/// has meaning only together with the group it came from: 1 is F_UPDATE, DATA_ADD_ONE, UI_SHOW and
/// EVENT_DATA at once. IEventBase reports an event's kind as a plain int, so nothing in the type
/// system ties that int to one group.
/// </summary>
public static class EMonoFrame
{
	public const int F_UPDATE = 1;

	public const int F_LATE_UPDATE = 2;
}

/// <summary>
/// The data codes leave gaps (1 and 2, then 10, then 100 and 101), so single-item, range and
/// whole-set changes sit in separate bands; as plain ints, any int is accepted wherever one is
/// expected.
/// </summary>
public static class EDataEvent
{
	public const int DATA_ADD_ONE = 1;

	public const int DATA_CHANGE_ONE = 2;

	public const int DATA_ADD_RANGE = 10;

	public const int DATA_CHANGE_ALL = 100;

	public const int DATA_REMOVE_ALL = 101;
}

public static class EUIEvent
{
	public const int UI_SHOW = 1;

	public const int UI_HIDE = 2;

	public const int UI_CLOSE = 3;

	public const int UI_CLICK = 10;

	public const int UI_HOVER = 11;
}

public interface IEventBase
{
	int GetEventType();
}

public static class EVENT_ROOT
{
	public const int EVENT_DATA = 1;

	public const int EVENT_UI = 2;

	public const int EVENT_USER = 3;
}

namespace ZaldaDor.Framework.Scene
{
	public static class UserPropKey
	{
		public const string CUR_POS = "CurPosPoint";

		public const string OLD_POS = "OldPosPoint";

		public const string ORG_POS = "OrgPosPoint";

		public const string IS_DANCING = "IsDancing";

		public const string IS_MASTER = "IsMaster";

		public const string IS_CHALLENGER = "IsChallenger";

		public const string SEND_READY = "SendReady";

		public const string WEAR_SOCKS = "WearSocks";

		public const string IS_GUILD_EDIT = "IsGuildEdit";

		public const string IS_FOCUSED = "IsFocused";

		public const string REFUSE_INVITE_TIMES = "RefuseInviteTimes";

		public const string SCENE_ID = "SceneID";

		public const string IS_SIMULATOR_ROLE = "IsSimulatorRole";

		public const string INTERACTION_ID = "InteractionID";

		public const string SIMULATOR_USERID = "SimulatorRoleID";

		public const string FOLLOW_TARGET = "FollowTarget";

		public const string IS_CHOOSE = "IsChoose";

		public const string WAITTING_ROOM_MODEL = "WaittingRoomModel";
	}

	/// <summary>
	/// The scene names are lower-case strings, and C# string == is case-sensitive, so "Start" would
	/// not equal StartLevel.
	/// </summary>
	public static class CSceneNameEnum
	{
		public const string StartLevel = "start";

		public const string LoadingLevel = "loading";

		public const string PersonalLevel = "personal";

		public const string WaitingRoomLevel = "waitingroom";

		public const string StageLevel = "stage";

		public const string MarriageLevel = "marriage";

		public const string IntroduceLevel = "introduction";

		public const string CreateRoleLevel = "createrole";

		public const string LoginLevel = "login";
	}
}
