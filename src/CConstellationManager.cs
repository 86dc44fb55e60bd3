/*
 * Lazily created singleton that opens and closes the constellation person page. OpenStarPage shows
 * the page only when a UI camera exists and has no child named Constellation. OnDestroyUI reports
 * starIndex to the changeStatSign callback, drops the callback and hides the page.
 */
using ZaldaDor;
using ZaldaDor.Logic;


public class CConstellationManager
{
    public static CConstellationManager instance;
    public static CConstellationManager getInstance()
    {
        if (instance == null)
        {
            instance = new CConstellationManager();
        }
        return instance;
    }

    public int starIndex;
    public delegate void ChangeStarSin(int index);
    public ChangeStarSin changeStatSign;
    public void OpenStarPage()
    {
        UnityEngine.Camera camera = CRoot.GetInstance().GetCamera().GetUICamera();
        if (null == camera)
            return;

        UnityEngine.Transform consTran = camera.transform.Find("Constellation");
        if (null == consTran)
        {
            float adjustZ = camera.nearClipPlane;
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Constellation);            
        }
    }

    public void OnDestroyUI()
    {
        if (null != changeStatSign)
        {
            changeStatSign(this.starIndex);
        }
        // The callback is cleared after each close, so a handler must be attached again for the
        // next session.
        changeStatSign = null;
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Constellation);
    }
}
