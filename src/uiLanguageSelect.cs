/*
 * Builds the language picker from the channel's language list. The template row lanItem0 serves as
 * the first entry, and clones named lanItem1, lanItem2 and so on are stacked 80 units apart below
 * it. A click parses the index back out of the row name, and if the language differs from the
 * current one, it stores the new language. When the personal level is active, it then tears down
 * cached roles and resources and reloads that level through the loading scene. Tapping the dark
 * background closes the page.
 */
using System;

using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Localization;

using ZaldaDor.Logic;
using ZaldaDor.Framework.Resource;

public class uiLanguageSelect : IMonoBase
{
    public override void OnPageInit()
    {
        // The close handler is bound before the template check, so the page can still be closed if
        // building the list aborts.
        BindBtnClk("uiBoth/bgBlack", OnClkClose);

        int iLanSize = CChannelManager.GetInstance().GetLanguageCount();
        Transform bg0 = this.FindTransform("uiMin/bg0");
        Transform bg1 = this.FindTransform("uiMin/bg1");

        Transform modelSrc = this.FindTransform("uiMin/lanItem0");
        if (null == modelSrc)
        {
            IHelp.GetLogManager().LogError("[Error] => Missing uiMin/lanItem0");
            return;
        }

        // Each language beyond three grows both backgrounds by 80 and raises the template by 40,
        // half the growth. For example, 5 languages add 160 to the backgrounds' y scale and 80 to
        // the template's y.
        if (iLanSize > 3)
        {
            if (null != bg0)
            {
                CMiscHelp.SetObjectScaleY(bg0.gameObject, bg0.transform.localScale.y + 80f * (iLanSize - 3));
            }
            if (null != bg1)
            {
                CMiscHelp.SetObjectScaleY(bg1.gameObject, bg1.transform.localScale.y + 80f * (iLanSize - 3));
            }
            CMiscHelp.SetObjectPositionY(modelSrc.gameObject, modelSrc.transform.localPosition.y + 40f * (iLanSize - 3));
        }

        for (int i = 0; i < iLanSize; i++)
        {
            CLanguageInfo language_info = CChannelManager.GetInstance().GetLanguageInfo(i);

            // now instantiate. 
            Transform inst = null;
            if (i == 0)
            {
                // The template itself becomes entry 0, so no row is left over as an unused
                // template.
                inst = modelSrc;
            }
            else
            {
                // Clones keep the template's parent, scale and rotation. Their names follow the
                // lanItem{i} pattern that OnClkLanItem parses, and their offset grows by 80 per
                // index, for example 160 below for i equal to 2.
                GameObject cloned = (GameObject)UnityEngine.Object.Instantiate(modelSrc.gameObject);
                cloned.transform.parent = modelSrc.parent;
                cloned.name = "lanItem" + i.ToString();

                /*位移*/
                cloned.transform.localPosition = modelSrc.localPosition + new Vector3(0, -80 * i, 0);
                cloned.transform.localScale = modelSrc.localScale;
                cloned.transform.localRotation = modelSrc.localRotation;

                inst = cloned.transform;
            }

            UILabel label = CMiscHelp.GetChildComponent<UILabel>(inst, "Text");
            if (null != label)
            {
                label.text = language_info.Description;
            }

            UIEventListener.Get(inst.gameObject).onClick += OnClkLanItem;
        }
    }

    private void OnClkLanItem(GameObject go)
    {
        // Skips the seven characters of "lanItem" and parses the rest. CMiscHelp.ToInt falls back
        // to -1 when the suffix is not a number, and a null language lookup below ends the
        // handler.
        int iIndex = CMiscHelp.ToInt(go.name.Substring(7, go.name.Length - 7), -1);

        Debug.Log("Select Lan Index =>" + iIndex);
        CLanguageInfo languageInfo = CChannelManager.GetInstance().GetLanguageInfo(iIndex);
        if (languageInfo == null)
        {
            return;
        }
        // Choosing the language already active does nothing.
        if (string.Equals(CLocalizationManager.currentLanguage, languageInfo.Language) == true)
        {
            return;
        }
        CLocalizationManager.currentLanguage = languageInfo.Language;

        // Only the personal level is rebuilt here. In any other level, just the currentLanguage
        // value changes.
        if (CLevelManager.GetInstance().IsLevel("personal"))
        {
            // 重置资源加载队列
            CDependenceReadyManager.GetInstance().ResetAll();

            shopModel.GetInstance().ResumeMainRole();
            // 释放角色镜头资源
            IHelp.GetMainRole().Destroy();

            // 释放加载资源
            IResourceManager.ForceClearAll();

            // 清换装时缓存的角色数据
            CAvatarEquipManager.GetInstance().ClearAll();

            // important,release this resource memory
            CAchievementDataMgr.GetInstance().OnRemoveFriendData();

            CPhotoManager.GetInstance().ClearExceptSceneRoles();

            // Records personal as the scene to load, then switches to the loading level.
            CRoot.GetInstance().SetLoadingSceneName("personal");
            IHelp.DoLoadLevel("loading");
        }
    }

    private void OnClkClose(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_LanguageSelect);
    }
}
