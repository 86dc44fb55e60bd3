/*
 * Runs the page for the first-win award of activity 6, using widgets assigned in the inspector.
 * OnEnable requests details and hides the button until data arrives. Update keeps retrying the
 * award icon and calls OnFreshPage when ready data is new. OnFreshPage sets the button state, the
 * description, the amount and the icon, and then clears IsNewUpdate.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;

public class uiFstWinAward : MonoBehaviour {

    public UILabel m_uiTitle;
    public UILabel m_uiDescription;
    public GameObject m_uiBtnRoot;
    public UILabel m_uiBtnDesc;
    public UISprite m_uiBtnState;
    public UILabel m_uiAwardDesc;
    public UITexture m_uiAwardIcon;

    protected bool m_isIconReady = true;
    protected int m_awardGoodsId = -1;
    protected Vector3 m_iconTrans = Vector3.zero;

    public void OnPageInit()
    {
        m_uiTitle.text = CActivityConfig.GetInstance().GetString(6, "name_full", "");
        m_uiDescription.text = CActivityManager.GetInstance().GetCommonDescText(6);
    }

    void Update()
    {
        if (!m_isIconReady)
        {
            m_isIconReady = LoadIcon(m_awardGoodsId);
        }
        IActivityDetail detail = CActivityManager.CurrentActivityDetail;
        if (detail == null)
            return;
        if (detail.IsNewUpdate && detail.IsDataReady)
        {
            OnFreshPage(detail);
        }
    }

    void OnEnable()
    {
        CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
        CMiscHelp.SetActive(m_uiBtnRoot, false);
    }

    protected void OnFreshPage(IActivityDetail activityInfo)
    {
        m_isIconReady = true;
        m_awardGoodsId = -1;
        // The icon's current scale is saved so that LoadIcon can restore it after showing the
        // larger wait texture.
        m_iconTrans = m_uiAwardIcon.transform.localScale;
        CActivityFirstWinAward real_info = (CActivityFirstWinAward)activityInfo;
        if (real_info == null)
            return;
        // SetButtonState styles the button for the award state, and its boolean result decides
        // whether the button root is shown.
        CMiscHelp.SetActive(m_uiBtnRoot, CActivityManager.GetInstance().SetButtonState((enumAwardState)real_info.AwardState, m_uiBtnDesc, m_uiBtnState, m_uiBtnRoot.transform));
        m_uiDescription.text = CActivityManager.GetInstance().GetCommonDescAndTimeRange(activityInfo.ActivityID, activityInfo.startTime, activityInfo.endTime);
        m_uiAwardDesc.text = real_info.AwardNum.ToString();
        m_awardGoodsId = real_info.AwardGoodsId;
        // If the icon is not loaded yet, the flag stays false and Update keeps retrying.
        m_isIconReady = LoadIcon(m_awardGoodsId);
        real_info.IsNewUpdate = false;
    }

    private void OnFstWinAward()
    {
        CActivityManager.GetInstance().AcceptAward();
    }

    //加载物品图标
    private bool LoadIcon(int configId)
    {
        string path = CShopManager.GetIconPath(configId);
        Texture2D icon = IResourceManager.GetInstance().CreateResource(path, false) as Texture2D;
        if (null == icon)
        {
            // While the icon is loading, the wait texture is shown and rotated once per second;
            // for example, at 2.25 seconds the fractional part is 0.25, so the angle is 270
            // degrees.
            Texture2D t = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
            if (null != t)
            {
                m_uiAwardIcon.mainTexture = t;
                float angle = Time.timeSinceLevelLoad;
                angle = 360 - 360 * (angle - Mathf.Floor(angle));
                m_uiAwardIcon.transform.localEulerAngles = new Vector3(0.0f, 0.0f, angle);
                // The spinner is drawn at the texture's pixel size; a successful load restores the
                // saved scale and zero rotation.
                m_uiAwardIcon.transform.localScale = new Vector3(t.width, t.height, 1);
            }
            return false;
        }
        m_uiAwardIcon.mainTexture = icon;
        m_uiAwardIcon.transform.localScale = m_iconTrans;
        m_uiAwardIcon.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        return true;
    }

    private void OnClickItem()
    {

        CShopManager.GetInstance().ItemPreview(m_awardGoodsId);
    }
}
