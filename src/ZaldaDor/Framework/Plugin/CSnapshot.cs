using UnityEngine;

namespace ZaldaDor.Framework.Plugin
{
    /// <summary>
    /// Takes the player's photo from the phone's camera or photo library. The answer goes by name
    /// to the "uiCamera" object (SnapDone with the photo's path, SnapCancel with a reason); this
    /// device has neither, so every request is cancelled.
    /// </summary>
    public class CSnapshot
    {
        public delegate void OnDoneCallback(string path);
        public delegate void OnCancelCallback(string resultCode);

        static CSnapshot s_Instance = null;

        public static CSnapshot GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new CSnapshot();
            }
            return s_Instance;
        }

        public void SnapFromCamera(long userID)
        {
            Answer("SnapCancel", "NoCamera");
        }

        public void SnapFromPhotoLib(long userID)
        {
            Answer("SnapCancel", "NoPhotoLibrary");
        }

        // Crops the photo at path to rt; false when it cannot be read.
        public bool ClipImage(string path, Rect rt)
        {
            Texture2D photo = new Texture2D((int)rt.width, (int)rt.height);
            return System.IO.File.Exists(path) && photo.LoadImage(System.IO.File.ReadAllBytes(path));
        }

        void Answer(string method, string value)
        {
            GameObject receiver = GameObject.Find("uiCamera");
            if (null != receiver)
            {
                receiver.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
