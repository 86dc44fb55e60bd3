/*
 * Draws one chat message row, either as a player message on the right or as a service message on
 * the left. InitUI picks the side from RoleSendChat, fills in the text, time and name, and then
 * ChangeScaling sizes the background sprite and line count to fit the text. OnPageInit must run
 * before InitUI because it caches every widget used. Update keeps trying to set the main role's
 * card head photo until a texture is assigned.
 */
using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor;
public class uiChatItem : MonoBehaviour 
{
	/// <summary>
	/// Bubble width in pixels. Text is measured against maxWidth - 14 (436) per line, and a
	/// multi-line background becomes maxWidth + 7 (457) wide.
	/// </summary>
	private int maxWidth = 450;
	//游戏玩家,文字，时间
	private UILabel m_GamePlayerContent;
	//客服文字,时间
	private UILabel m_GameMasterContent;
	//发送时间
	private UILabel m_ChatSendTime;
	//玩家端头像
	private UITexture m_GamePlayerPhoto;
	//玩家端名字
	private UILabel m_GamePlayerName;
	//客服端名字
	private UILabel m_GameMasterName;
	//玩家Root
	private Transform RootGamePlayer;
	
	//客服Root
	private Transform RootGameMaster;
	
	//内容底衬
	private UISprite m_contentBGLeft;
	private UISprite m_contentBGRight;

	/// <summary>
	/// Becomes true once a photo or the default photo is set, which stops Update from making more
	/// lookups.
	/// </summary>
	private bool IsFindPhoto = false;
	
	public void OnPageInit ()
	{
		//游戏玩家,文字，时间,头像，名字
		m_GamePlayerContent = transform.Find ("root/ChatItemRight/GamerMsg").GetComponent<UILabel> ();
		m_GamePlayerName = transform.Find ("root/ChatItemRight/GamerName").GetComponent<UILabel> ();
		m_GamePlayerPhoto = transform.Find ("root/ChatItemRight/GamerPhoto").GetComponent<UITexture> ();
		//客服文字,时间
		m_GameMasterContent = transform.Find ("root/ChatItemLeft/GmContent").GetComponent<UILabel> ();
		//客服名字
		m_GameMasterName = transform.Find ("root/ChatItemLeft/GmName").GetComponent<UILabel> ();
		//发送时间
		m_ChatSendTime = transform.Find ("root/time").GetComponent<UILabel> ();
		
		//客服Root
		RootGameMaster = transform.Find ("root/ChatItemLeft");
		//玩家Root
		RootGamePlayer = transform.Find ("root/ChatItemRight");
		m_contentBGLeft = transform.Find ("root/ChatItemLeft/CutLineLeft").GetComponent<UISprite> ();
		m_contentBGRight = transform.Find ("root/ChatItemRight/CutLineRight").GetComponent<UISprite> ();
	}
	void Update ()
	{
			//刷新头像
			if (!IsFindPhoto) {
				// A null photo library leaves the row unchanged for this frame, so the lookup
				// repeats on the next one. A missing head photo falls back to the default for the
				// role's sex. If that is also missing, the loading animation shows and the flag
				// stays false.
				CPlayerPhotoLib ppl = CPhotoManager.GetInstance ().GetPlayerPhotoLib (EPhotoType.EPhotoType_Card, IHelp.GetMainRole ().GetUserId ());
				if (ppl != null) {
					Texture2D playTX = ppl.RequsetHeadPhoto ();
					if (null != playTX) {
						m_GamePlayerPhoto.mainTexture = playTX;
						IsFindPhoto = true;
						return;
					} else {
						playTX = CMiscHelp.GetDefaultUserPhoto (IHelp.GetMainRole ().GetSex ());
						if (null != playTX) {
							m_GamePlayerPhoto.mainTexture = playTX;
							IsFindPhoto = true;
							return;
						} else {
							CMiscHelp.SetLoadingAnim (m_GamePlayerPhoto);
						}
					}
				}
			}
	}
	
	
	/// <summary>
	/// Uses transform scale as pixel size. oneLineHeight is the label's scale y plus 1, and
	/// trueMaxLine is how many such lines fit in the current background height. Example: drawn
	/// width 1000, label scale y 24 and background height 50 give oneLineHeight 25 and trueMaxLine
	/// 2. Then 1000 / 436 + 1 = 3 lines, and the background becomes 457 by 3 × 25.5 + 4 = 80.5.
	/// </summary>
	private void ChangeScaling (UILabel OrderByLabel, GameObject targetObj, bool IsPlayer)
	{
		int DrawPixelWidth = (int)CFontHelp.GetDrawPixelWidth (OrderByLabel);
		int oneLineHeight = (int)OrderByLabel.transform.localScale.y + 1;
		int targetHeight = (int)targetObj.transform.localScale.y;
		int trueMaxLine = targetHeight / oneLineHeight;
		Vector3 BGsize;
		if (DrawPixelWidth > maxWidth - 14) {
			if (DrawPixelWidth / (maxWidth - 14) + 1 > trueMaxLine) {
				OrderByLabel.maxLineCount = DrawPixelWidth / (maxWidth - 14) + 1;
			} else {
				OrderByLabel.maxLineCount = trueMaxLine;
			}
			BGsize = new Vector3 (maxWidth + 7, OrderByLabel.maxLineCount * (oneLineHeight + 0.5f) + 4, targetObj.transform.localScale.z);
			targetObj.transform.localScale = BGsize;
		} else {
			// Single-line case: the background is the drawn width plus 21 and keeps its height.
			OrderByLabel.maxLineCount = trueMaxLine;
			BGsize = new Vector3 (CFontHelp.GetDrawPixelWidth (OrderByLabel) + 21, targetObj.transform.localScale.y, targetObj.transform.localScale.z);
			targetObj.transform.localScale = BGsize;
		}
		Vector3 LabelPosition;
		// Placement uses the background scale just set. The player label starts at the
		// background's x minus its new width plus 7, and the service label starts 14 pixels right
		// of the background's x. The wrap widths differ: 436 for the player and 443 for service.
		if (IsPlayer) {
			OrderByLabel.lineWidth = maxWidth - 14;
			LabelPosition = new Vector3 (targetObj.transform.localPosition.x + 7 - targetObj.transform.localScale.x,
			                             OrderByLabel.transform.localPosition.y, OrderByLabel.transform.localPosition.z);
			OrderByLabel.transform.localPosition = LabelPosition;
		} else {
			OrderByLabel.lineWidth = maxWidth - 7;
			LabelPosition = new Vector3 (targetObj.transform.localPosition.x + 14,
			                             OrderByLabel.transform.localPosition.y, OrderByLabel.transform.localPosition.z);
			OrderByLabel.transform.localPosition = LabelPosition;
		}
	}
	

	private void InitGamePlayer (CQuestionChat questionChat)
	{
		//游戏玩家,文字，时间,头像，名字
		m_GamePlayerContent.text = questionChat.ChatContent;
		m_ChatSendTime.text = questionChat.ChatTime;
		m_GamePlayerName.text = CTextHelp.GetInstance ().GetText ("self_name_tip", null);
		ChangeScaling (m_GamePlayerContent, m_contentBGRight.gameObject, true);
	}

	private void InitGameMaster (CQuestionChat questionChat)
	{
		//客服文字,时间
		m_GameMasterContent.text = questionChat.ChatContent;
		m_ChatSendTime.text = questionChat.ChatTime;
		//客服名字
		m_GameMasterName.text = CTextHelp.GetInstance ().GetText ("Service", null);
		ChangeScaling (m_GameMasterContent, m_contentBGLeft.gameObject, false);
	}
	
	public void InitUI (CQuestionChat questionChat)
	{
		
		// RoleSendChat 0 marks a player message; any other value is drawn as service. Only one
		// root is left active, and the shared time label is written in both branches.
		if (questionChat.RoleSendChat == 0) {
			RootGamePlayer.gameObject.SetActive (true);
			RootGameMaster.gameObject.SetActive (false);
			InitGamePlayer (questionChat);
		} else {
			RootGamePlayer.gameObject.SetActive (false);
			RootGameMaster.gameObject.SetActive (true);
			InitGameMaster (questionChat);
		}
	}
}
