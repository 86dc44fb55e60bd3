using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// VIP tier of the main role (net property "Vip"), its badges and status icons, and the tier
    /// gifts kept in CVipConfig.
    /// </summary>
    public class CVipManager
    {
        private static CVipManager s_Instance;

        public bool IsNeedRefreshMainPage { get; set; }
        public bool IsNeedRefreshGiftPage { get; set; }

        public static CVipManager GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CVipManager();
            }
            return s_Instance;
        }

        public int MIN_VIP_LEVEL() { return 0; }

        public int MAX_VIP_LEVEL() { return 2; } // the tiers vipCfg.xml holds

        public bool IsValid(int level)
        {
            return level > MIN_VIP_LEVEL() && level <= MAX_VIP_LEVEL();
        }

        /// <summary>
        /// Shows the tier badge "V" + level; returns false and leaves the sprite when the tier is
        /// not a valid one.
        /// </summary>
        public static bool SetVipLevel(UISprite sprite, int level)
        {
            if (sprite == null || !GetInstance().IsValid(level))
            {
                return false;
            }
            sprite.spriteName = "V" + level;
            return true;
        }

        public static bool SetMemberLevel(UISprite sprite, int level)
        {
            if (sprite == null || level <= 0)
            {
                return false;
            }
            sprite.spriteName = "member" + level;
            return true;
        }

        /// <summary>
        /// Tier number picture; bLight picks the lit one used on the progress bar.
        /// </summary>
        public void SetVipIcon(UITexture tex, int level, bool bLight = true)
        {
            CMiscHelp.SetTextureIcon(tex, "Texture/Vip/vip" + level + (bLight ? "_light" : string.Empty), tex.transform.localScale);
        }

        /// <summary>
        /// Sprite names of a role's status icons joined with '|': guide, membership, rank grade.
        /// </summary>
        public string GetStatusNames(int guide, int memberLevel, long userId)
        {
            string names = string.Empty;
            if (guide > 0)
            {
                names = "guide";
            }
            if (memberLevel > 0)
            {
                names += (names.Length > 0 ? "|" : string.Empty) + "member" + memberLevel;
            }
            QualifyInfo info = CQualifyingManager.GetInstance().GetDestPlayerQulifyInfo(userId);
            if (info != null)
            {
                names += (names.Length > 0 ? "|" : string.Empty) + "grade" + info.Grade;
            }
            return names;
        }

        /// <summary>
        /// Lays the icons out in a row from pos under parent, leftwards when bLeft.
        /// </summary>
        public void AddStatusItem(Transform parent, string[] names, bool bLeft, Vector2 pos)
        {
            ClearStatusIcon(parent);
            for (int i = 0; i < names.Length; ++i)
            {
                GameObject go = new GameObject("statusIcon");
                go.transform.parent = parent;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = new Vector3(pos.x + (bLeft ? -22.0f : 22.0f) * i, pos.y, -1.5f);
                go.AddComponent<UISprite>().spriteName = names[i];
            }
        }

        public void ClearStatusIcon(Transform parent)
        {
            for (int i = parent.childCount - 1; i >= 0; --i)
            {
                Transform child = parent.GetChild(i);
                if (child.name == "statusIcon")
                {
                    child.parent = null;
                    Object.Destroy(child.gameObject);
                }
            }
        }

        public int GetVipLevelFromSvr()
        {
            return IHelp.GetMainRole().GetNetProperty().GetInt("Vip", 0);
        }

        public float GetRechargedValueFromSvr()
        {
            return IHelp.GetMainRole().GetNetProperty().GetInt("Recharge", 0);
        }

        /// <summary>
        /// Gifts of the tiers reached and not taken become takeable.
        /// </summary>
        public void SetGiftBoxState()
        {
            int vip = GetVipLevelFromSvr();
            for (int level = MIN_VIP_LEVEL(); level <= MAX_VIP_LEVEL(); ++level)
            {
                if (CVipConfig.GetGiftState(level) != enumVipGiftState.AlreadyGetted)
                {
                    CVipConfig.SetGiftState(level, level <= vip ? enumVipGiftState.CanGet : enumVipGiftState.CantGet);
                }
            }
        }

        /// <summary>
        /// True while an icon of the tier's gift has not loaded yet.
        /// </summary>
        public bool IsNeedRefreshGiftIcon(int level)
        {
            GiftInfoNode node = CVipConfig.GetGift(level);
            if (node == null)
            {
                return false;
            }
            foreach (var gift in node.GiftSet)
            {
                bool loaded = false;
                if (!CVipConfig.GetGiftIconState(gift.Key, ref loaded) || !loaded)
                {
                    return true;
                }
            }
            return false;
        }

        public void SendGetGiftRequest(int level)
        {
            CDataArray arrayData = new CDataArray();
            arrayData.Push((int)CustomClient.CustomClient_REQUEST_GET_VIP_GIFT);
            arrayData.Push(level);
            arrayData.Flush();
        }

        public void StartWatchVipPropertyChange()
        {
            IHelp.GetMainRole().GetNetProperty().RegisterWatchKey("Vip", OnPropertyChanged);
        }

        public void StopWatchVipPropertyChange()
        {
            IHelp.GetMainRole().GetNetProperty().UnRegisterWatchKey("Vip", OnPropertyChanged);
        }

        private void OnPropertyChanged(string name)
        {
            SetGiftBoxState();
            IsNeedRefreshMainPage = true;
        }
    }
}
