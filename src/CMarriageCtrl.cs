/*
 * Switches between the normal view and a story-board sequence by toggling the two cameras and the
 * story-board object in opposite directions. Both handlers walk scene roles by index, acting only
 * on valid, enabled ones. Starting hides vehicles, idle animations and role effects; ending puts
 * roles back at their networked point, shows vehicles again, restores idle animations and sets
 * MarryEnd.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;

public class CMarriageCtrl : MonoBehaviour {
    public GameObject StoryBoard;
    public GameObject CameraUI;
    public GameObject Camera3D;
    void OnStartStoryBoard()
    {
        CMiscHelp.SetActive(CameraUI, false);
        CMiscHelp.SetActive(Camera3D, false);
        CMiscHelp.SetActive(StoryBoard, true);
        
        ISceneRole tmpKysRole = null;
        // The loop stops at the first index returning null, so roles after a gap are not visited.
        for (int i = 0; (tmpKysRole = (ISceneRole)IHelp.GetSceneManager().GetRoleObj(i)) != null; ++i)
        {
            if (tmpKysRole.IsValid() && tmpKysRole.IsEnable())
            {
                tmpKysRole.EnableModelItem(enumModelCategory.CategoryVehicle, false);

                //需要暂时取消他的站立动作
                tmpKysRole.SetIdleAnim(null);
                //立刻更新，使BlendMixer不起作用
                tmpKysRole.Update(0.001f);

                if (null != tmpKysRole.GetNewEffect())
                {
                    CMiscHelp.SetActive(tmpKysRole.GetNewEffect(), false);
                }
            }
        }
    }

    void OnStoryBoardEnd()
    {
        // Ambient light is forced to white; it is not restored to any earlier value.
        RenderSettings.ambientLight = Color.white;
        CMarryListManager.GetInstance().MarryEnd = true;
        CMiscHelp.SetActive(StoryBoard, false);
        CMiscHelp.SetActive(CameraUI, true);
        CMiscHelp.SetActive(Camera3D, true);
        
        ISceneRole tmpKysRole = null;
        for (int i = 0; (tmpKysRole = (ISceneRole)IHelp.GetSceneManager().GetRoleObj(i)) != null; ++i)
        {
            if (tmpKysRole.IsValid() && tmpKysRole.IsEnable())
            {
                tmpKysRole.SetAttachTransform(null);
                // The position comes from the PosPoint net property, falling back to 0 when
                // absent.
                tmpKysRole.SetScenePoint(tmpKysRole.GetNetProperty().GetInt("PosPoint", 0));
                tmpKysRole.StopAnim();
                tmpKysRole.EnableModelItem(enumModelCategory.CategoryVehicle, true);

                //恢复待机动作
                tmpKysRole.ResetIdleAnim();
            }
        }

    }

}
