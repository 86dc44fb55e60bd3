/*
 * Holds the player's level and the side effects of a level change, and drives the level-up tip
 * animation on the UI camera. Setting LevelNumber clamps the value. Only when it differs from the
 * stored level does it notify plugins, the level-up reward config and the user info API.
 * _OnLevelUp opens the animation tips page and sends it the LevelUp sign, and DestroyAll removes
 * that page's object from the UI camera.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    public static class CAniTipManager
    {
        public static bool IsShowingLevelEffect = false;
        public static bool IsShowingExpEffect = false;

        private static int s_LevelNumber;
        public static int LevelNumber
        {
            get
            {
                return s_LevelNumber;
            }
            set
            {
                // The value is clamped into Common's range before the comparison. So an
                // out-of-range value that clamps to the current level triggers none of the side
                // effects.
                int clamp_value = Mathf.Clamp(value, Common.MIN_LEVEL_NUMBER, Common.MAX_LEVEL_NUMBER);

                if (clamp_value != s_LevelNumber)
                {
                    s_LevelNumber = clamp_value;

                    // The OnLevelUp plugin call happens only when the current language string is
                    // exactly THAI.
                    if (string.Compare("THAI", DMResourceInterface.GetCurrentLanguage()) == 0)
                    {
                        //Thai add thai report
                        CPluginCallAdapter.DoPluginSetFunc("OnLevelUp", clamp_value.ToString());
                    }

                    // The reward config is updated and its UI offered only while the active level
                    // is named personal.
                    if (ZaldaDor.Framework.Level.CLevelManager.GetInstance().IsLevel("personal"))
                    {
                        CLeveluprewardConfig.GetInstance().Currentlevel = clamp_value;
                        CLeveluprewardConfig.GetInstance().TryOpenUI();
                    }

                    if (null != CPriroNorApi.GetInstance())
                    {
                        CPriroNorApi.GetInstance().UpdateUserInfo();
                    }

                    //其他插件等级显示数据刷新
                    CPluginCallAdapter.DoPluginSetFunc("role_level_change", "");
                }
            }
        }

        static void _OnLevelUp()
        {
            Camera camera = CRoot.GetInstance().GetCamera().GetUICamera();

            if (null == camera)
            {
                return;
            }


            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_AnimationTips);
            GameObject pwnd = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_AnimationTips);

            UserGuideManager.Instance.SetLevelUp();

            // DontRequireReceiver lets the message go out without an error when no component on
            // the window handles OnShowAnimationTip.
            pwnd.SendMessage("OnShowAnimationTip", enumTipSign.LevelUp, SendMessageOptions.DontRequireReceiver);
        }


        public static void DestroyAll()
        {
            Camera camera = CRoot.GetInstance().GetCamera().GetUICamera();

            if (null != camera)
            {
                Transform tranParent = camera.transform.Find("AnimationTips");
                if (null != tranParent)
                {
                    CMiscHelp.Destroy(tranParent.gameObject);
                }
            }
        }
    }
}
