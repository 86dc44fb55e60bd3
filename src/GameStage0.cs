/*
 * Fills the four player panels of the four-microphone stage. OnPageInit finds the group0 to group3
 * children and configures each with a fixed resource list. OnInit then matches each panel slot to
 * the scene role standing on that slot's position, and shows or hides the panel. OnPageInit must
 * run before OnInit, because Roles is only allocated there.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Task;


// 四麦场景
public class GameStage0 : MonoBehaviour
{

	/// <summary>
	/// Slot i shows the role whose OrgPosPoint equals CDanceManager.IndexToPos(i).
	/// </summary>
	private GameStageRole[] Roles;

	public void OnPageInit()
	{
		Roles = new GameStageRole[4];
		_BindUIRes("group0", ref Roles[0]);
		_BindUIRes("group1", ref Roles[1]);
		_BindUIRes("group2", ref Roles[2]);
		_BindUIRes("group3", ref Roles[3]);
	}

	void OnInit()
	{
		
		// Stays 0 when no beat key manager exists. Otherwise it is the section after the server's,
		// clamped to the last one; e.g. server index 3 with 4 sections gives 3.
		int section=0;
		if(IHelp.GetBeatKeyManager() != null )
		{
			section = Mathf.Clamp(CDanceModeManager.GetDanceModeIns().GetServerSectionIndex() + 1 ,0 ,  CDanceModeManager.GetDanceModeIns().GetSectionCount()-1);
		}
		
		for(int i = 0; i < Roles.Length; i++)
		{
			bool found = false;
			int index = 0;
			ISceneBaseObj obj = null;

			int point = CDanceManager.IndexToPos( i);
			// Scans roles by increasing index until GetRoleObj returns null; a role without
			// OrgPosPoint reads -1.
			while( (obj = IHelp.GetSceneManager().GetRoleObj(index++)) != null )
			{
				int orgPointPos = obj.GetUserProperty().GetInt("OrgPosPoint",-1);
				if(orgPointPos == point)
				{
					found = true;
					Roles[i].gameObject.SetActive(true);
					Roles[i].SetUserID(((ISceneRole)obj).GetUserId(), section);
					break;
				}
			}

			if(!found)
			{
				Roles[i].gameObject.SetActive(false);
			}
		}
	}

	void _BindUIRes(string path, ref GameStageRole ctrlVar)
	{
		if(string.IsNullOrEmpty(path))
		{
			return;
		}

		ctrlVar = CMiscHelp.GetChildComponent<GameStageRole>(transform, path);
		if(null == ctrlVar)
		{
			return;
		}

		// Entries are pushed in a fixed order into one array, so inserting or removing one shifts
		// every later entry.
		CDataArray dataArray = new CDataArray();
		dataArray.Push(@"uiRoot/LabelName"); // 名称
		dataArray.Push(@"uiRoot/BAR");
		dataArray.Push(@"null");
		dataArray.Push(@"uiRoot/PlayerHead");// 头像显示
		dataArray.Push(@"uiRoot/IfMe"); // 标识是否是我
		dataArray.Push(5);
		dataArray.Push(@"uiRoot/star0");
		dataArray.Push(@"uiRoot/star1");
		dataArray.Push(@"uiRoot/star2");
		dataArray.Push(@"uiRoot/star3");
		dataArray.Push(@"uiRoot/star4");
		dataArray.Push(129f);
		dataArray.Push(@"uiRoot/champion");
		dataArray.Push(@"uiRoot/challenger");
		dataArray.Push(@"uiRoot");
		dataArray.Push(@"null");
		dataArray.Push(@"null");
		dataArray.Push(@"null");
		dataArray.Push(@"null");
		dataArray.Push(Vector3.zero); // 摆放位置
		ctrlVar.OnPageInit(dataArray);
	}
	
}
