/*
 * Shows a countdown image for 1 to 3 seconds, replaying the object's animation and a countdown
 * sound on each call; any other value closes the countdown page.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiCountDown : MonoBehaviour
{
    private UISprite m_SecondPicture;
    private bool isPageInit = false;

    public void OnPageInit()
    {
        // Guards the lookup so repeated page inits keep the first sprite reference.
        if (!isPageInit)
        {
            isPageInit = true;
            Transform panel = transform.Find("panel");

            m_SecondPicture = (UISprite)panel.Find("sprite").GetComponent<UISprite>();
        }
    }

    public void DisplayCountDown(int second)
    {
        // For example, 0 or 4 closes the page, while 2 selects sprite countdown2.
        if (second < 1 || second > 3)
        {
            RemoveCountDown();
            return;
        }
        m_SecondPicture.spriteName = "countdown" + second;
        CMiscHelp.ResetAnim(gameObject);
        AudioClip sc = IResourceManager.GetInstance().GetAudioClip("Midi/countdown");
        IHelp.GetSoundManager().PlayOnce(sc);
    }

    public void RemoveCountDown()
    {
        ZaldaDor.Logic.CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_CountDown);
    }
}
