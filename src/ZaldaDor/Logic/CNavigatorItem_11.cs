/*
 * Task navigation to public chat, with OnlyPersonalLevel returning false so it also acts outside
 * the personal level. In "personal" it makes the public channel active and then shows the chat
 * page. In "waitingroom" or "marriage" it switches to that room's chat and forces the public
 * channel. In any other level it does nothing.
 */
using ZaldaDor.Framework.Level;

namespace ZaldaDor.Logic
{
    public class CNavigatorItem_11 : ITaskNavigatorBase
    {
        public override bool OnlyPersonalLevel()
        {
            return false;
        }

        public override void OnTaskNavigator()
        {
            if (CLevelManager.GetInstance().IsLevel("personal"))
            {
                CChatManager.GetInstance().ActiveChannel = enumChatChannel.enumChatChannel_Public;
                ShowTargetUI(enumPersonPage.PersonPage_Chat);
            }
            else if (CLevelManager.GetInstance().IsLevel("waitingroom") || 
                CLevelManager.GetInstance().IsLevel("marriage"))
            {
                uiWaitingRoomChat.ChangeWaittingRoomChat();
                CChatManager.GetInstance().SwitchChannelForced(enumChatChannel.enumChatChannel_Public);
            }
        }
    }
}
