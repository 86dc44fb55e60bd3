/*
 * Lets the player crop the active photo to a square and upload it. Each frame, Update shows the
 * photo manager's active photo with its long side fitted to 640 units and places a square selector
 * as long as the short side. The player can drag that selector along the long axis within computed
 * limits. OnClkOK turns the selector into a crop rectangle, clips the local file and queues an
 * upload. Update then polls that path's upload state. On success it pushes and flushes a data
 * array with the user ID parsed from the path, moves the files under the player's Photos folder
 * and sends "OnClkEdit" to the parent. Cancel and Rechoose delete the local file and clear the
 * active photo, and Rechoose also reopens the camera or photo library.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.IO;
using ZaldaDor.Framework.URL;
using ZaldaDor.Logic;

public class uiPhotoEdit : MonoBehaviour
{
    /// <summary>
    /// Parent object; it receives "OnClkEdit" when editing ends after an upload or a cancel.
    /// </summary>
    private GameObject m_ObjCardRoot = null;
    private UITexture m_TextureTarget = null;
    private UITexture m_TextureSelect = null;

    private bool isPageInit = false;

    /// <summary>
    /// True when the photo is taller than wide; the selector then moves along y, otherwise along x.
    /// </summary>
    private bool m_bTypeVertical = false;
    /// <summary>
    /// Limits for the selector's center on its movable axis, in local units, recomputed whenever a
    /// new photo is laid out.
    /// </summary>
    private float m_fRangeMin = 0f;
    private float m_fRangeMax = 0f;
    /// <summary>
    /// Path of the clipped file awaiting upload; Update polls its state while it is non-empty.
    /// </summary>
    private string m_CurPath = "";
    /// <summary>
    /// True while the selector is being dragged, from a press inside it until release.
    /// </summary>
    private bool m_bClked = false;

    public void OnPageInit()
    {
        if (isPageInit)
            return;
        isPageInit = true;

        m_ObjCardRoot = this.transform.parent.gameObject;

        m_TextureTarget = transform.Find("Panel/rootMin/item_PhotoTarget").GetComponent<UITexture>();
        m_TextureSelect = transform.Find("Panel/rootMin/item_Select").GetComponent<UITexture>();
    }

    void Awake()
    {
        m_bTypeVertical = true;
        m_bClked = false;
        m_CurPath = null;
    }

    void Start()
    {
        m_TextureTarget.gameObject.SetActive(false);
        m_TextureSelect.gameObject.SetActive(false);
    }

    void Update()
    {
        if (string.IsNullOrEmpty(m_CurPath) == false)
        {
            enumUrlState curState = CURLManager.GetInstance().GetPostState(m_CurPath);
            if (enumUrlState.enumUrlState_Success == curState)
            {
                // The user ID is whatever follows the first underscore, so "abc_12345" yields
                // "12345"; with no underscore, IndexOf gives -1 and the whole path is used.
                int iFind = m_CurPath.IndexOf('_');
                string strUserId = m_CurPath.Substring(iFind + 1, m_CurPath.Length - iFind - 1);
                long userid = 0;
                CMiscHelp.ToLong(strUserId, ref userid);

                CDataArray arr = new CDataArray();
                arr.Push(1050);
                arr.Push(userid);
                if (CWndController.GetInstance().ActivePage == enumPersonPage.PersonPage_IdolShow)
                {
                    arr.Push(1);
                }
                else
                {
                    arr.Push(0);
                }
                arr.Flush();

                string filePath = "Photos/" + IHelp.GetMainRole().GetUserId();
                CWriteVar.CreateDirectory(filePath);
                // The clipped file and its "_s" companion keep their names but move under the
                // player's Photos folder.
                CWriteVar.MoveFile(m_CurPath, filePath + "/" + m_CurPath);
                CWriteVar.MoveFile(m_CurPath + "_s", filePath + "/" + m_CurPath + "_s");

                m_CurPath = null;
                // Clearing the texture makes the next frame treat any active photo as new and lay
                // it out again.
                m_TextureTarget.mainTexture = null;
                m_TextureSelect.gameObject.SetActive(false);
                m_TextureTarget.gameObject.SetActive(false);
                m_ObjCardRoot.SendMessage("OnClkEdit", SendMessageOptions.DontRequireReceiver);
            }
        }


        Texture2D curTexture = CPhotoManager.GetInstance().GetCurActivePhoto();
        if (null != curTexture)
        {
            // Layout runs only when the target was hidden or shows a different texture, so a drag
            // in progress is not reset each frame.
            bool bCurTextureChanged = (!m_TextureTarget.gameObject.activeSelf || curTexture != m_TextureTarget.mainTexture);
            m_TextureSelect.gameObject.SetActive(true);
            m_TextureTarget.gameObject.SetActive(true);
            m_TextureTarget.mainTexture = curTexture;
            if (bCurTextureChanged)
            {
                Vector3 size = m_TextureTarget.transform.localScale;
                float texRatio = (float)curTexture.width / curTexture.height;
                // A 480x640 photo gives ratio 0.75, size 480x640, a 480 square and a y range of
                // -80 to 80; an 800x600 photo gives 640x480, a 480 square and an x range of -240
                // to -80.
                m_bTypeVertical = (1f > texRatio);
                size.x = m_bTypeVertical ? (640f * texRatio) : 640f;
                size.y = m_bTypeVertical ? 640f : 640f / texRatio;

                float selectEdge = Mathf.Min(size.x, size.y);
                if (m_bTypeVertical)
                {
                    m_fRangeMax = 320f - 0.5f * selectEdge;
                    m_fRangeMin = -m_fRangeMax;
                }
                else
                {
                    // Here the 640-wide photo area starts at x = -480, so the square's center
                    // stays half an edge inside it.
                    m_fRangeMin = 0.5f * selectEdge - 480f;
                    m_fRangeMax = 640f - 0.5f * selectEdge - 480f;
                }

                m_TextureTarget.transform.localScale = size;
                m_TextureSelect.transform.localScale = new Vector3(selectEdge, selectEdge, 1f);
                // The square starts at x -160, the middle of the landscape range.
                m_TextureSelect.transform.localPosition = new Vector3(-160f, 0f, -1f);
            }

            CheckMouseMoveSelect();
        }
        else
        {
            m_TextureSelect.gameObject.SetActive(false);
            m_TextureTarget.gameObject.SetActive(false);
        }
    }

    private void CheckMouseMoveSelect()
    {
        if (!m_bClked)
        {
            Vector2 tl = Vector2.zero;
            // Converts the selector's center from local units, whose origin is the middle of a
            // 960x640 layout, to units measured from the top-left, then scales the rect by the
            // screen size.
            tl.x = m_TextureSelect.transform.localPosition.x + 480f;
            tl.y = 320f - m_TextureSelect.transform.localPosition.y;
            float scale_x = Screen.width / 960f;
            float scale_y = Screen.height / 640f;

            // A drag starts only when the first press lands inside the selector.
            if (CInputHelp.IsRectAreaFirstClicked(new Rect()
                {
                    x = scale_x * (tl.x - 0.5f * m_TextureSelect.transform.localScale.x),
                    y = scale_y * (tl.y - 0.5f * m_TextureSelect.transform.localScale.y),
                    width = scale_x * m_TextureSelect.transform.localScale.x,
                    height = scale_y * m_TextureSelect.transform.localScale.y
                }))
            {
                m_bClked = true;
            }
        }
        else
        {
            Vector2 mousePosition = new Vector2();
            int clicked = CInputHelp.GetMousePosition(false, ref mousePosition);
            if (clicked == -1)
            {// 鼠标释放
                m_bClked = false;
            }
            else
            {// 鼠标移动
                Vector2 mouseNGUIPos = CInputHelp.ToNGUIPosition(mousePosition);
                Vector3 curPos = m_TextureSelect.transform.localPosition;
                // Only the long axis moves, clamped and rounded: with a range of -80 to 80, a
                // pointer at y 120 puts the square at 80.
                if (m_bTypeVertical)
                {
                    curPos.y = Mathf.Round(Mathf.Clamp(mouseNGUIPos.y, m_fRangeMin, m_fRangeMax));
                }
                else
                {
                    curPos.x = Mathf.Round(Mathf.Clamp(mouseNGUIPos.x, m_fRangeMin, m_fRangeMax));
                }
                m_TextureSelect.transform.localPosition = curPos;
            }
        }
    }

    private void OnClkOK()
    {
        Texture2D pTex = CPhotoManager.GetInstance().GetCurActivePhoto();
        if (null == pTex)
        {
            CMiscHelp.ShowMessageHint("please_select_upload_photo", true);
            return;
        }

        // The crop rectangle is in the 640-fitted space with the square's edge on both sides; only the
        // offset along the long axis comes from the square's position.
        Rect rcSelect = new Rect();
        if (m_bTypeVertical)
        {
            rcSelect.x = 0f;
            rcSelect.width = Mathf.Round(m_TextureSelect.transform.localScale.x);
            // With the square at y 0 and an edge of 480, y is 320 - 0 - 240 = 80.
            rcSelect.y = Mathf.Round(320f - m_TextureSelect.transform.localPosition.y - 0.5f * m_TextureSelect.transform.localScale.y);
            rcSelect.height = Mathf.Round(m_TextureSelect.transform.localScale.y);
        }
        else
        {
            rcSelect.y = 0f;
            rcSelect.height = Mathf.Round(m_TextureSelect.transform.localScale.y);
            // With the square at x -160 and an edge of 480, x is -160 - 240 + 480 = 80.
            rcSelect.x = Mathf.Round(m_TextureSelect.transform.localPosition.x - 0.5f * m_TextureSelect.transform.localScale.x + 480f);
            rcSelect.width = Mathf.Round(m_TextureSelect.transform.localScale.x);
        }

        string strPath = CPhotoManager.GetInstance().GetCurActivePhotoLocalPath();
        bool bRet = false;
        bRet = CMonoSnapLib.ClipPhoto(strPath, rcSelect);

        if (bRet)
        {
            IHelp.GetLogManager().LogFile("Clip Success!");
            // Remembered so Update can poll the upload queued for this same path.
            m_CurPath = strPath;
            CURLManager.GetInstance().PushPostTask(strPath, ".jpg");
        }
        else
        {
            IHelp.GetLogManager().LogFile("Clip Failed!");
        }
    }

    private void OnClkCancel()
    {
        string strPath = CPhotoManager.GetInstance().GetCurActivePhotoLocalPath();
        if (!string.IsNullOrEmpty(strPath))
        {
            CIOVar.DeleteFile(strPath);
            // Clearing the active photo makes Update hide both textures on the next frame.
            CPhotoManager.GetInstance().SetCurActivePhoto(null, string.Empty);
        }

        // The parent is told to leave editing even when there was no file to delete.
        m_ObjCardRoot.SendMessage("OnClkEdit", SendMessageOptions.DontRequireReceiver);
    }

    private void OnClkRechoose()
    {
        string strPath = CPhotoManager.GetInstance().GetCurActivePhotoLocalPath();
        if (!string.IsNullOrEmpty(strPath))
        {
            CIOVar.DeleteFile(strPath);
            CPhotoManager.GetInstance().SetCurActivePhoto(null, string.Empty);
            m_TextureTarget.gameObject.SetActive(false);
            m_TextureSelect.gameObject.SetActive(false);
        }

        bool bCam = CPhotoManager.GetInstance().IfCurChooseCamera();
        // The snap library is looked up on the object named uiCamera; without it, nothing is
        // reopened.
        GameObject go = GameObject.Find("uiCamera");
        CMonoSnapLib lib = (null != go) ? go.GetComponent<CMonoSnapLib>() : null;
        if (lib)
        {
            if (bCam)
            {
                lib.SnapFromCamera(lib.GetDoneCallback(), lib.GetCancelCallback());
            }
            else
            {
                lib.SnapFromPhotoLib(lib.GetDoneCallback(), lib.GetCancelCallback());
            }
        }
    }
}
