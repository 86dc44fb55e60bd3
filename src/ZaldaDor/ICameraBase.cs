using UnityEngine;

namespace ZaldaDor
{
    /// <summary>
    /// Finds the NGUI camera and the 3D scene camera, and turns the scene camera to a watched
    /// target.
    /// </summary>
    public class ICameraBase
    {
        UnityEngine.Camera m_StartCamera;
        Vector3 m_StartPos;
        Quaternion m_StartRot;

        public static bool PointInCamera(UnityEngine.Camera camera, Vector3 screenPos)
        {
            return screenPos.z > 0f && camera.pixelRect.Contains(screenPos);
        }

        public UnityEngine.Camera GetUICamera()
        {
            UICamera uiCamera = Object.FindObjectOfType<UICamera>();
            return null != uiCamera ? uiCamera.GetComponent<UnityEngine.Camera>() : null;
        }

        // The first active camera that does not draw the UI (asked with GetComponents, which adds
        // no UICamera to a scene camera, as the stand-in engine's GetComponent of a missing one does).
        public UnityEngine.Camera GetActiveCamera()
        {
            foreach (UnityEngine.Camera cam in Object.FindObjectsOfType<UnityEngine.Camera>())
            {
                if (cam.gameObject.activeInHierarchy && 0 == cam.GetComponents<UICamera>().Length)
                {
                    return cam;
                }
            }
            return null;
        }

        // A null target leaves the camera where it is.
        public void SetWatchTarget(Transform target)
        {
            UnityEngine.Camera cam = GetActiveCamera();
            if (null == cam || null == target)
            {
                return;
            }
            if (cam != m_StartCamera)
            {
                m_StartCamera = cam;
                m_StartPos = cam.transform.position;
                m_StartRot = cam.transform.rotation;
            }
            cam.transform.LookAt(target);
        }

        public void ResumeStartState()
        {
            if (null != m_StartCamera)
            {
                m_StartCamera.transform.position = m_StartPos;
                m_StartCamera.transform.rotation = m_StartRot;
            }
        }
    }
}
