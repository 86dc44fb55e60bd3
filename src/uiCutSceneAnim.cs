/*
 * Plays logo.mp4 through the moviePlayer on UI Root/Camera/Wnd_MoviePlayer as soon as the object
 * wakes, then loads the "start" level when the movie ends; without that object it loads the level
 * at once, and without the component it does neither.
 */
using UnityEngine;
using ZaldaDor;


// 启动动画
public class uiCutSceneAnim : MonoBehaviour
{

    void Awake()
    {
        GameObject pMoviePlayer = _GetMoviePlayer();

        if (null == pMoviePlayer)
        {
            OnCutSceneAnimationEnd();
            return;
        }

        moviePlayer pPlay = pMoviePlayer.GetComponent<moviePlayer>();

        if (null != pPlay)
        {
            pPlay.PlayMovie(("logo.mp4"), OnCutSceneAnimationEnd);
        }
    }

    void OnCutSceneAnimationEnd()
    {
        ZaldaDor.IHelp.DoLoadLevel("start");
    }

    GameObject _GetMoviePlayer()
    {
        return GameObject.Find("UI Root/Camera/Wnd_MoviePlayer");
    }
}
