/*
 * Task navigation to the qualifying page, gated by the player's level. In the "personal" level it
 * shows the page directly; elsewhere it passes the page to CRoot.SetOpenPage. OnlyPersonalLevel
 * returns true.
 */
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Misc;
using ZaldaDor.DanceMode;

namespace ZaldaDor.Logic
{
    public class CNavigatorItem_6 : ITaskNavigatorBase
    {
        public override bool OnlyPersonalLevel()
        {
            return true;
        }

        public override bool EnableOpen()
        {
            int openLevel = CQualifyingManager.GetInstance().OpenLevel;
            // A missing "Level" property reads as 0.
            int curLevel = IHelp.GetMainRole().GetNetProperty().GetInt("Level", 0);
            // Open only when the player's level is at least OpenLevel. For example, OpenLevel 20
            // with level 15 is refused and the hint shows 20, while level 20 passes.
            if (openLevel > curLevel)
            {
                string notice = string.Format(CTextHelp.GetInstance().GetText("Qualifying_LevelNotEnough"), openLevel);
                CMiscHelp.ShowMessageHint(notice, true);
                return false;
            }
            return true;
        }

        public override void OnTaskNavigator()
        {
            if (CLevelManager.GetInstance().IsLevel("personal"))
            {
                ShowTargetUI(enumPersonPage.PersonPage_Qualifying);
            }
            else
            {
                CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_Qualifying);
            }
        }
    }
}
