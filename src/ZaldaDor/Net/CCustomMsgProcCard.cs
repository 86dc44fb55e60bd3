/*
 * Handlers that read incoming message arrays and write the user card, room and photo data they
 * carry into the logicCardManager singleton, or idol photo data into CIdolShowManager. Each
 * handler starts its cursor at 0 and pre-increments it, so the first field read is at position 1,
 * and the read order must match the sender's field layout exactly. The user-card paths end with
 * SetChanged(true) so that readers of the manager can see that card data moved.
 */
using ZaldaDor;
using ZaldaDor.Logic;

namespace ZaldaDor.Net
{
    public static class CCustomMsgProcCard
	{
        public static void OnCardRefresh(CDataArray msg)
        {
            CUserCardParams param = new CUserCardParams();
            // Parsing starts at position 1, like the other handlers here; position 0 is never read
            // by these handlers.
            param.DeSerialFromMsg(msg, 1);
            long id = param.GetUserID();

            //if the net is not use userId, set main role's id 
            if (0 == id)
            {
                id = IHelp.GetMainRole().GetUserId();
            }

            // The freshly parsed params are appended onto the card held for the id, which is
            // allocated if needed, instead of replacing it.
            CUserCardParams pUserCardParams = logicCardManager.GetInstance().AllocUserCard(id);
            pUserCardParams.Append(param);
            logicCardManager.GetInstance().SetChanged(true);
        }


        public static void OnCardRoomInfo(CDataArray msg)
        {
            int index = 0;
            // The fields are read in a fixed order: host, room id, room type, password flag and
            // main room type, at positions 1 to 5.
            logicCardManager.GetInstance().RoomInfoHost = msg.GetLong(++index, 0);
            logicCardManager.GetInstance().RoomID = msg.GetInt(++index, 0);
            logicCardManager.GetInstance().RoomType = msg.GetInt(++index, 0);
            // Any nonzero value counts as true, so 0 means no password and 1 or 2 both mean a
            // password is needed.
            logicCardManager.GetInstance().NeedPassword = (msg.GetInt(++index, 0) != 0) ? true : false;
            logicCardManager.GetInstance().MainRoomType = msg.GetInt(++index, 0);

            //给房间列表UI做的赋值
            logicCardManager.GetInstance().IsCardRoomInfoChanged = true;
        }

        public static void OnFreshPhotoList(CDataArray msg)
        {
            int index = 0;
            int bIdol = msg.GetInt(++index, 0);         //IsAnchor
            long id = msg.GetLong(++index, 0);
            // The layout is flag, id and count at positions 1 to 3, then photoCount photo ids
            // starting at position 4.
            int photoCount = msg.GetInt(++index, 0);

            if (bIdol == 0)
            {
                CUserCardParams pUserCardParams = logicCardManager.GetInstance().AllocUserCard(id);
                // The photos are cleared first so that the card ends up holding exactly the ids in
                // this message, not old ones plus new ones.
                pUserCardParams.ClearPhoto();
                for (int i = 0; i < photoCount; i++)
                {
                    pUserCardParams.PushPhotoID(msg.GetLong(++index, 0));
                }
                pUserCardParams.CallPhotoLoad(id);
                logicCardManager.GetInstance().SetChanged(true);
            }
            else
            {
                CIdolInfo idolInfo = CIdolShowManager.GetInstance().GetIdolInfo(id);
                // When no idol info exists, the photo ids are not read here, but the album refresh
                // below still runs.
                if (idolInfo != null)
                {
                    idolInfo._nPhotoCount = photoCount;
                    idolInfo._photoIds.Clear();
                    for (int i = 0; i < photoCount; i++)
                    {
                        idolInfo._photoIds.Add(msg.GetLong(++index, 0));                        
                    }
                }

                // The whole message is passed on, so RefreshIdolAlbum reads its own positions and
                // does not depend on index.
                CIdolShowManager.GetInstance().RefreshIdolAlbum(msg);
            }
        }
    }
}
