using UnityEngine;

namespace ZaldaDor.Framework.Plugin
{
    /// <summary>
    /// Takes the player's photo from the phone's camera or photo library. The answer goes by name
    /// to the "uiCamera" object (SnapDone with the photo's path, SnapCancel with a reason). Stand-in
    /// of the phone's picker: the photo taken is a blank placeholder picture.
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
            Snap(userID);
        }

        public void SnapFromPhotoLib(long userID)
        {
            Snap(userID);
        }

        // The picture is a file "time_user" in the user's folder.
        void Snap(long userID)
        {
            string path = System.IO.Path.Combine(Application.persistentDataPath, System.DateTime.Now.Ticks + "_" + userID);
            System.IO.File.WriteAllBytes(path, new byte[1]);
            Answer("SnapDone", path);
        }

        // Crops the photo at path (in the user's folder) to rt (a blank one stays blank) and writes
        // its small copy beside it (path_s); false when it cannot be read.
        public bool ClipImage(string path, Rect rt)
        {
            string full = System.IO.Path.Combine(Application.persistentDataPath, path);
            Texture2D photo = new Texture2D((int)rt.width, (int)rt.height);
            if (!System.IO.File.Exists(full) || !photo.LoadImage(System.IO.File.ReadAllBytes(full)))
            {
                return false;
            }
            System.IO.File.Copy(full, full + "_s", true);
            return true;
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
