/*
 * Task navigation to the idol show page. In the "personal" level it shows the page directly;
 * elsewhere it passes the page to CRoot.SetOpenPage. OnlyPersonalLevel returns true.
 */
using ZaldaDor.Framework.Level;

namespace ZaldaDor.Logic
{
    public class CNavigatorItem_15 : ITaskNavigatorBase
    {
        public override bool OnlyPersonalLevel()
        {
            return true;
        }

        public override void OnTaskNavigator()
        {
            if (CLevelManager.GetInstance().IsLevel("personal"))
            {
                ShowTargetUI(enumPersonPage.PersonPage_IdolShow);
            }
            else
            {
                CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_IdolShow);
            }
        }
    }
}
