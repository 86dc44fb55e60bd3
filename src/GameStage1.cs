/*
 * Drives the two-microphone stage, where a challenger panel on the left faces a master panel on
 * the right. OnPageInit binds both panels with resource lists that differ only in placement, and
 * finds the two lose markers. On even sections, OnInit binds the panels to the roles flagged
 * IsMaster and IsChallenger and hides the markers. OnSectionResult finds which of those users
 * dropped off the stage, plays that side's lose marker and hides that panel. Both later methods
 * rely on the fields set by OnPageInit.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Task;

// 双麦场景
public class GameStage1 : MonoBehaviour
{
	/// <summary>
	/// Left panel; OnSectionResult reports its user as losePos 1, while the right-hand master panel
	/// is losePos 2.
	/// </summary>
	GameStageRole m_Challenger;
	GameStageRole m_Master;
	Transform m_LoseLeft;
	Transform m_LoseRight;
	
	public void OnPageInit()
	{

		m_Challenger = transform.Find("RoleLeft").GetComponent<GameStageRole>();

		CDataArray dataArray = new CDataArray(); 
		dataArray.Push(@"uiRoot/LabelName"); // 名称
		dataArray.Push(@"null"); // 经验值lable
		dataArray.Push(@"uiRoot/step1"); // 经验值显示
		dataArray.Push(@"uiRoot/PlayerHead");// 头像显示
		dataArray.Push(@"uiRoot/IfMe"); // 标识是否是我
		dataArray.Push(0); // 经验值
		dataArray.Push(260f);//每一小节经验值，用于计算经验值显示
		dataArray.Push(@"null");//头像
		dataArray.Push(@"null");//选中状态
		dataArray.Push(@"uiRoot"); // 评价父节点
		dataArray.Push(@"uiRoot/combo/Sprite3");// 帅
		dataArray.Push(@"uiRoot/combo/Sprite4");// 火辣
		dataArray.Push(@"uiRoot/combo/Sprite1");// 不错
		dataArray.Push(@"uiRoot/SpriteBetter"); // 动画播放
		dataArray.Push(new Vector3(286f,318f,0f)); // 摆放位置
		m_Challenger.OnPageInit(dataArray);


		m_Master = transform.Find("RoleRight").GetComponent<GameStageRole>();

		dataArray = new CDataArray(); 
		dataArray.Push(@"uiRoot/LabelName"); // 名称
		dataArray.Push(@"null"); // 经验值lable
		dataArray.Push(@"uiRoot/step1"); // 经验值显示
		dataArray.Push(@"uiRoot/PlayerHead");// 头像显示
		dataArray.Push(@"uiRoot/IfMe"); // 标识是否是我
		dataArray.Push(0); // 经验值
		dataArray.Push(260f);//每一小节经验值，用于计算经验值显示
		dataArray.Push(@"null");//头像
		dataArray.Push(@"null");//选中状态
		dataArray.Push(@"uiRoot"); // 评价父节点
		dataArray.Push(@"uiRoot/combo/Sprite3");// 帅
		dataArray.Push(@"uiRoot/combo/Sprite4");// 火辣
		dataArray.Push(@"uiRoot/combo/Sprite1");// 不错
		dataArray.Push(@"uiRoot/SpriteBetter"); // 动画播放
		dataArray.Push(new Vector3(289f,321f,0f)); // 摆放位置
		m_Master.OnPageInit(dataArray);

		m_LoseLeft = transform.Find("lose_left");

		m_LoseRight = transform.Find("lose_right");

	}

	void OnInit()
	{
		// This is the section after the server's, clamped to the valid range. E.g. server index 1
		// gives section 2, which is even and processed. Server index 0 gives section 1, which
		// returns at once and leaves panels and markers as they were.
		int section = Mathf.Clamp(CDanceModeManager.GetDanceModeIns().GetServerSectionIndex() + 1 ,0 ,  CDanceModeManager.GetDanceModeIns().GetSectionCount()-1);
		if(section % 2 != 0)
		{
			return;
		}

		int index = 0;
		ISceneBaseObj user = null;
		bool foundMaster = false;
		bool foundChallenger = false;
		while( (user = IHelp.GetSceneManager().GetRoleObj(index++)) != null )
		{
			// IsMaster is tested first, so a role carrying both flags fills only the master panel;
			// if several roles share a flag, the last one scanned keeps the panel.
			bool isMaster = (0 != user.GetUserProperty().GetInt("IsMaster",0));
			bool isChallenger = (0 != user.GetUserProperty().GetInt("IsChallenger",0));

			if(isMaster)
			{
				foundMaster = true;
				m_Master.gameObject.SetActive(true);
				m_Master.SetUserID(((ISceneRole)user).GetUserId(), section);
			}
			else if(isChallenger)
			{
				foundChallenger = true;
				m_Challenger.gameObject.SetActive(true);
				m_Challenger.SetUserID(((ISceneRole)user).GetUserId(), section);
			}
		}

		if(!foundMaster)
		{
			m_Master.gameObject.SetActive(false);
		}

		if(!foundChallenger)
		{
			m_Challenger.gameObject.SetActive(false);
		}

		CMiscHelp.SetActive(m_LoseLeft, false);
		CMiscHelp.SetActive(m_LoseRight, false);

	}


	void OnSectionResult()
	{
		int losePos = 0;
		int index = 0;
		ISceneRole role = null;
		while( (role = CRoot.GetInstance().GetSceneService().GetRoleObj(index++) as ISceneRole)!=null)
		{
			int newpospoint = role.GetNetProperty().GetInt("PosPoint",0);
			int oldpospoint = role.GetUserProperty().GetInt("OldPosPoint",-1);
			
			// A role has lost when its previous position was 1000 or above and its new one is
			// below 1000. The scan stops at the first such role even when it belongs to neither
			// panel, leaving losePos at 0.
			if(oldpospoint >= 1000&& newpospoint <1000)
			{
				if(null != m_Challenger && role.GetUserId() == m_Challenger.GetUserID())
				{
					losePos = 1;
					break;
				}
				else if(null != m_Master && role.GetUserId() == m_Master.GetUserID())
				{
					losePos = 2;
					break;
				}
				break;
			}
		}

		if(0 == losePos)
		{
			CMiscHelp.SetActive(m_LoseLeft, false);
			CMiscHelp.SetActive(m_LoseRight, false);
		}else if(1 == losePos)
		{
			// The marker is activated before ResetAnim so its animation replays from the start,
			// and the losing challenger's panel is then hidden.
			CMiscHelp.SetActive(m_LoseRight, false);
			if(null  != m_LoseLeft)
			{
				CMiscHelp.SetActive(m_LoseLeft, true);
				CMiscHelp.ResetAnim(m_LoseLeft.gameObject);
			}
			CMiscHelp.SetActive(m_Challenger.gameObject, false);
			
		}else if(2 == losePos)
		{
			CMiscHelp.SetActive(m_LoseLeft, false);
			if(null  != m_LoseRight)
			{
				CMiscHelp.SetActive(m_LoseRight, true);
				CMiscHelp.ResetAnim(m_LoseRight.gameObject);
			}
			CMiscHelp.SetActive(m_Master.gameObject, false);
		}
	}
}
