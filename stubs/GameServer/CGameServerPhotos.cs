// Stand-in for the game's servers: the card's photos, uploaded over HTTP and kept in memory (see
// CGameServer).
using System.Collections.Generic;
using System.Text;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    // Per role: its photos' ids; the pictures by "user_photo" (and "user_photo_s", the small one).
    Dictionary<long, List<long>> m_PhotoIDs = new Dictionary<long, List<long>>();
    Dictionary<string, byte[]> m_PhotoFiles = new Dictionary<string, byte[]>();
    long m_LastPhotoID = 0;

    void RegisterPhotos()
    {
        m_CustomHandlers[1050] = OnPhotoUploaded;
        m_CustomHandlers[(int)CustomClient.CustomClient_DELETE_PHOTO] = OnPhotoDelete;
    }

    List<long> PhotoIDs(long userID)
    {
        return PerRole(m_PhotoIDs, userID);
    }

    /// <summary>
    /// /photo/post takes a multipart form (userId, bigFileData, smallFileData) and keeps the photo;
    /// /photo/.../KEY.html answers the picture's address, /photo/file/KEY the picture. Null when the
    /// path is none of these.
    /// </summary>
    byte[] OnPhotoWeb(string path, byte[] body)
    {
        if ("/photo/post" == path)
        {
            Dictionary<string, byte[]> form = new Dictionary<string, byte[]>();
            string text = Encoding.Latin1.GetString(body);
            foreach (string part in text.Split("-----------------------------***********\r\n"))
            {
                int head = part.IndexOf("\r\n\r\n"), name = part.IndexOf("name=\"");
                if (head > 0 && name >= 0)
                {
                    string content = part.Substring(head + 4);
                    form[part.Substring(name + 6, part.IndexOf('"', name + 6) - name - 6)] = Encoding.Latin1.GetBytes(content.Substring(0, content.LastIndexOf("\r\n")));
                }
            }
            long userID = long.Parse(Encoding.UTF8.GetString(form["userId"]));
            PhotoIDs(userID).Add(++m_LastPhotoID);
            m_PhotoFiles[userID + "_" + m_LastPhotoID] = form["bigFileData"];
            m_PhotoFiles[userID + "_" + m_LastPhotoID + "_s"] = form["smallFileData"];
            return Encoding.UTF8.GetBytes(m_LastPhotoID.ToString());
        }
        string key = path.Substring(path.LastIndexOf('/') + 1);
        if (path.StartsWith("/photo/file/"))
        {
            byte[] file;
            return m_PhotoFiles.TryGetValue(key, out file) ? file : null;
        }
        if (path.StartsWith("/photo/") && key.EndsWith(".html") && m_PhotoFiles.ContainsKey(key.Substring(0, key.Length - 5)))
        {
            return Encoding.UTF8.GetBytes("http://127.0.0.1:" + HttpPort + "/photo/file/" + key.Substring(0, key.Length - 5));
        }
        return null;
    }

    /// <summary>
    /// Request: user, 1 for an idol's album. Answer: the user's photo list.
    /// </summary>
    void OnPhotoUploaded(CServerLink link, List<object> units)
    {
        SendPhotoList(link, units.Count > 1 && units[1] is long ? (long)units[1] : link.UserID, Arg(units, 2));
    }

    /// <summary>
    /// Request: the photo, 1 for an idol's album. The photo leaves the role's album (one not in it is
    /// left as it is); the head photo deleted, the card's head is none (as a set of field 16 to 0).
    /// Answer: the role's photo list.
    /// </summary>
    void OnPhotoDelete(CServerLink link, List<object> units)
    {
        long photo = units.Count > 1 && units[1] is long ? (long)units[1] : 0;
        lock (this)
        {
            PhotoIDs(link.UserID).Remove(photo);
        }
        if (0 != photo && HeadPhoto(link.UserID) == photo)
        {
            OnSetCardInfo(link, new List<object> { 1012, 16, 0L });
        }
        SendPhotoList(link, link.UserID, Arg(units, 2));
    }

    // The photo list: idol flag, user, count, photo ids.
    void SendPhotoList(CServerLink link, long userID, int idol)
    {
        List<object> reply = new List<object> { (int)CustomServer.CustomServer_POHOT_LIST, idol, userID, PhotoIDs(userID).Count };
        foreach (long id in PhotoIDs(userID))
        {
            reply.Add(id);
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units(reply.ToArray()));
    }
}
