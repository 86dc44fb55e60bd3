/*
 * Shows one award slot for the fast level activity. SetData looks up the award at an index, hides
 * the slot when its first award item is missing, and maps the award to one of three states. The
 * activity manager styles the button for that state, and its result sets whether the button root
 * is visible. Icon loading goes through CMiscHelp.SetTextureIcon, and Update retries it each frame
 * while it returns false. The accept callback receives the slot index stored in SetData.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiLevelFastAwardItem : MonoBehaviour
{
    public UnityEngine.GameObject m_btn_root;
    public UILabel m_btn_desc;
    public UISprite m_btn_state;
    public UILabel m_award_count;
    public UITexture m_award_icon;

    public delegate void AcceptAwardHandle(int award_index);

    /// <summary>
    /// False while an icon load is still pending; Update retries only in that case.
    /// </summary>
    private bool m_is_icon_ready = true;

    private AcceptAwardHandle m_accept_award_handle = null;

    private int m_award_config_id = -1;
    private int m_award_index = -1;
    private Vector3 m_icon_local_scale = Vector3.zero;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!m_is_icon_ready)
        {
            m_is_icon_ready = CMiscHelp.SetTextureIcon(m_award_icon, CShopManager.GetIconPath(m_award_config_id), m_icon_local_scale);
        }
    }

    public void SetData(int award_index, AcceptAwardHandle accept_award_handle)
    {
        CLevelFastActivity levelActivity = CActivityManager.CurrentActivityDetail as CLevelFastActivity;
        if (levelActivity == null)
        {
            gameObject.SetActive(false);
            return;
        }

        CLevelFastActivity.LevelAward award = levelActivity.GetLevelAwardByIndex(award_index);
        // Only the first award item is shown, so a missing or empty array, or a null first entry,
        // hides the slot.
        if ((null == award) || (null == award.m_award_array) || (0 == award.m_award_array.Length) || (null == award.m_award_array[0]))
        {
            gameObject.SetActive(false);
            return;
        }
        
        gameObject.SetActive(true);

        // Accepted is checked first, so an award flagged both accepted and enabled shows as
        // accepted.
        if (award.m_is_accepted)
        {
            SetVision(enumAwardState.Accepted);
        }
        else if (award.m_is_enable_accept)
        {
            SetVision(enumAwardState.EnableAccept);
        }
        else
        {
            SetVision(enumAwardState.DisableAccept);
        }

        CAwardItem awardItem = award.m_award_array[0];
        m_award_count.text = "X" + awardItem.Amount;
        m_award_config_id = awardItem.ConfigId;
        // Captured before the load so that each retry in Update applies the same target scale.
        m_icon_local_scale = m_award_icon.transform.localScale;
        m_is_icon_ready = CMiscHelp.SetTextureIcon(m_award_icon, CShopManager.GetIconPath(m_award_config_id), m_icon_local_scale);

        m_award_index = award_index;
        m_accept_award_handle = accept_award_handle;
    }

    public void SetVision(enumAwardState state)
    {
        // SetButtonState fills in the label, sprite and root for the state, and its result is
        // passed to CMiscHelp.SetActive to show or hide the button root.
        CMiscHelp.SetActive(m_btn_root, CActivityManager.GetInstance().SetButtonState(state, m_btn_desc, m_btn_state, m_btn_root.transform));
    }

    public void ClearData()
    {
        // Marking the icon ready stops Update from retrying a load for a cleared slot.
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
