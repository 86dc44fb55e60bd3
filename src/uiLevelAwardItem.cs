/*
 * Shows one level-award slot. SetData reads the award at an index from the current level activity
 * and hides the slot if there is nothing to show. It then styles the button, tag, background and
 * alpha by whether the award can be claimed now, and starts loading the reward icon. If the icon
 * texture is not available yet, LoadIcon shows a spinning wait texture and returns false, and
 * Update retries each frame until it succeeds. OnAcceptAward forwards the stored index to the
 * callback given in SetData; ClearData resets that state and hides the slot.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

public class uiLevelAwardItem : MonoBehaviour
{
	public Transform m_accept_btn;
	public Transform m_state_tag;
	public Transform m_state_desc;

	public UITexture m_award_icon;
	public UISprite  m_award_icon_bg;
	public UILabel m_award_desc;
	public UILabel m_award_count;

	public delegate void AcceptAwardHandle(int award_index);

	/// <summary>
	/// True means no icon load is pending; Update calls LoadIcon only while this is false.
	/// </summary>
	private bool m_is_icon_ready = true;

	private AcceptAwardHandle m_accept_award_handle = null;

	private int m_award_config_id = -1;
	private int m_award_index = -1;
    /// <summary>
    /// The icon's scale from before loading, restored by LoadIcon once the real texture replaces
    /// the wait texture's pixel-sized scale.
    /// </summary>
    private Vector3 m_icon_local_scale = Vector3.zero;

	// Use this for initialization
	void Start () 
	{
	
	}

	// Update is called once per frame
	void Update () 
	{
		if (!m_is_icon_ready)
		{
            m_is_icon_ready = LoadIcon(m_award_config_id, m_icon_local_scale);
		}
	}

	public void SetData(int award_index, AcceptAwardHandle accept_award_handle)
	{
		CLevelActivity levelActivity = CActivityManager.CurrentActivityDetail as CLevelActivity;
		if (levelActivity == null)
		{
			gameObject.SetActive(false);
			return;
		}

		CLevelActivity.LevelAward award = levelActivity.GetLevelAwardByIndex(award_index);
		// Only the first entry of the award array is displayed, so a missing, empty or null first
		// entry hides the slot.
		if ((null == award) || (null == award.m_award_array) || (0 == award.m_award_array.Length) || (null == award.m_award_array[0]))
		{
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);
		// Claimable means enabled and not yet accepted. That case shows the button and tag, uses
		// the "doubleBox" background and full alpha; every other case fades to 0.1.
		m_accept_btn.gameObject.SetActive(award.m_is_enable_accept && (!award.m_is_accepted));

		m_state_desc.gameObject.SetActive(award.m_is_accepted);
		m_state_tag.gameObject.SetActive(award.m_is_enable_accept && (!award.m_is_accepted));
		m_award_icon_bg.spriteName = (award.m_is_enable_accept && (!award.m_is_accepted)) ? "doubleBox" : "giftBG";
        float alpha = (award.m_is_enable_accept && (!award.m_is_accepted)) ? 1.0f : 0.10f;
        m_award_icon.alpha = alpha;

        string format = CTextHelp.GetInstance().GetText("Activity_Level_Award_Item_Desc_Format");
        m_award_desc.text = string.Format(format, award.m_level);
        m_award_desc.alpha = alpha;

		CAwardItem awardItem = award.m_award_array[0];
        m_award_count.text = "X" + awardItem.Amount;
        m_award_count.alpha = alpha;

		m_award_config_id = awardItem.ConfigId;
        m_icon_local_scale = m_award_icon.transform.localScale;
        // Remembers the config ID so that Update can retry the same icon when this returns false.
        m_is_icon_ready = LoadIcon(m_award_config_id, m_icon_local_scale);

		m_award_index = award_index;
		// Stored so that OnAcceptAward can report which slot was pressed.
		m_accept_award_handle = accept_award_handle;
	}

    private bool LoadIcon(int config_id, Vector3 icon_local_scal)
    {
        if (null != m_award_icon)
        {
            string szPath = CShopManager.GetIconPath(config_id);
            Texture2D texIcon = IResourceManager.GetInstance().CreateResource(szPath, false) as Texture2D;
            if (null == texIcon)
            {
                Texture2D texWait = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
                if (null != texWait)
                {
                    m_award_icon.mainTexture = texWait;
                    // Spinner angle: at timeSinceLevelLoad 2.25, the fractional part 0.25 gives
                    // 360 - 90 = 270 degrees, so the wait icon turns once per second.
                    float zRot = Time.timeSinceLevelLoad;
                    zRot = (360.0f - 360.0f * (zRot - Mathf.Floor(zRot)));
                    m_award_icon.transform.localEulerAngles = new Vector3(0.0f, 0.0f, zRot);
                    // The wait texture is shown at its own pixel size; the successful branch below
                    // restores the saved scale and resets the rotation.
                    m_award_icon.transform.localScale = new Vector3(texWait.width, texWait.height, 1.0f);

                    m_award_icon.gameObject.SetActive(true);
                }
                return false;
            }

            m_award_icon.mainTexture = texIcon;
            m_award_icon.transform.localScale = icon_local_scal;
            m_award_icon.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

            m_award_icon.gameObject.SetActive(true);
            return true;
        }

        // With no icon widget there is nothing to load, so it reports ready and Update stops
        // retrying.
        return true;
    }

	public void ClearData()
	{
		// Marking the icon ready stops Update from retrying a pending load for a slot that no
		// longer has data.
		m_is_icon_ready = true;
		m_award_index = -1;
		m_award_config_id = -1;
		m_accept_award_handle = null;
		gameObject.SetActive(false);
	}

	void OnAcceptAward()
	{
		// The handle is null before SetData and after ClearData, so a press then does nothing.
		if (m_accept_award_handle != null)
		{
			m_accept_award_handle(m_award_index);
		}
	}
}
