/*
 * Task navigation to the main pet page. EnableOpen blocks it when the pet count is zero or less,
 * showing the "NoPetNotice" hint and returning false. Otherwise it shows the page in the
 * "personal" level, or passes it to CRoot.SetOpenPage elsewhere.
 */
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    public class CNavigatorItem_12 : ITaskNavigatorBase
    {
        public override bool OnlyPersonalLevel()
        {
            return true;
        }

        public override bool EnableOpen()
        {
            if (CPetManager.GetInstance().GetPetListCount() <= 0)
            {
                CMiscHelp.ShowMessageHint("NoPetNotice", false);
                return false;
            }
            return true;
        }

        public override void OnTaskNavigator()
        {
            if (CLevelManager.GetInstance().IsLevel("personal"))
            {
                ShowTargetUI(enumPersonPage.PersonPage_MainPet);
            }
            else
            {
                CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_MainPet);
            }
        }
    }
}
