/*
 * Runs a scene picker built on a circular scroll view. The view's item count comes from the dance
 * scene manager. The entry the view reports as active is written into the static
 * DanceSceneManager.ActiveIndex and its name is shown. Start and the scroll callback both re-sync
 * that index, so the OK button acts on the entry last displayed. Confirming either asks for a
 * random scene or requests the chosen scene's ID, then hides the set-scene page.
 */
using UnityEngine;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;

public class uiChooseScene : MonoBehaviour
{
    private UILabel m_SceneName;

    /// <summary>
    /// Must run before Start, because Start and the scroll callback write to the label this lookup
    /// fills.
    /// </summary>
    public void OnPageInit()
    {
        Transform panel = transform.Find("Panel/scene");

        m_SceneName = (UILabel)panel.Find("sceneName").GetComponent<UILabel>();
    }

    void Start()
    {
        // The view is sized to the scene count before its active index is read, so the index is
        // taken against that count.
        gameObject.GetComponent<DMCDCirculateScrollView>().SetMaxCount(ZaldaDor.Logic.DanceSceneManager.GetInstance().GetSceneCount());
        ZaldaDor.Logic.DanceSceneManager.ActiveIndex = gameObject.GetComponent<DMCDCirculateScrollView>().GetActiveLogicIndex();
        m_SceneName.text = ZaldaDor.Logic.DanceSceneManager.GetInstance().GetSceneName(ZaldaDor.Logic.DanceSceneManager.ActiveIndex);
       
    }

    /// <summary>
    /// Called when the scroll view changes its active entry. The index argument is ignored and the
    /// view is asked again for its active logical index.
    /// </summary>
    void OnCDScrollSetActive(int index)
    {
        ZaldaDor.Logic.DanceSceneManager.ActiveIndex = gameObject.GetComponent<DMCDCirculateScrollView>().GetActiveLogicIndex();
        m_SceneName.text = ZaldaDor.Logic.DanceSceneManager.GetInstance().GetSceneName(ZaldaDor.Logic.DanceSceneManager.ActiveIndex);
    }

    private void OnButtonClicked(GameObject destObj)
    {        
        if (destObj == null)
        {
            return;
        }

        switch (destObj.name)
        {
            case "btnOK":
                if (ZaldaDor.Logic.DanceSceneManager.ActiveIndex == 0) //端场景选择随机
                {
                    ZaldaDor.Logic.WaitingRoomHelper.SendRandomDanceScene();               
                }
                else
                {
                    int sceneID = ZaldaDor.Logic.DanceSceneManager.GetInstance().GetSceneID(ZaldaDor.Logic.DanceSceneManager.ActiveIndex);
                    ZaldaDor.Logic.WaitingRoomHelper.RequestChangeDanceScene(sceneID, false);
                }
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_WaitingRoomSetScene);
                break;

            case "btnClose":
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_WaitingRoomSetScene);
                break;
            case "btnLastScene":
                // btnLastScene passes true and btnNextScene passes false, so the flag picks the
                // step direction.
                gameObject.GetComponent<DMCDCirculateScrollView>().MoveOneTick(true);
                break;
            case "btnNextScene":
                gameObject.GetComponent<DMCDCirculateScrollView>().MoveOneTick(false);
                break;
            default:
                break;
        }
    }

}
