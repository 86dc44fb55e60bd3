/*
 * Parses a contribution shop response: a five-field header, then size item records of seven fields
 * each. Each record goes into ContriShopManager through SetData, and Refresh follows. The shop
 * page is shown before any item is stored.
 */
using ZaldaDor;
using ZaldaDor.Logic;

namespace ZaldaDor.Net
{
    public static class cbContriShop
    {
        public static void OnResponseContriShop(CDataArray msg)
        {
            int index = 0;
            msg.GetInt(++index, 0);
            int id = msg.GetInt(++index, 0);
            // A value of -1 is normalised to 0.
            if (id == -1) id = 0;
            int ending = msg.GetInt(++index, 0);

            int size = msg.GetInt(++index, 0);  //条数
            msg.GetInt(++index, 0);
            ContriShopManager.GetInstance().SetPreData( ending, id);
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_ContriShop);
            // The header uses positions 1 to 5, so item i starts at position 6 + 7i; for example,
            // the second item (i = 1) starts at 13.
            for (int i = 0; i < size; i++)
            {
                int goodId = msg.GetInt(++index, 0);
                int conLimit = msg.GetInt(++index, 0);
                int cost = msg.GetInt(++index, 0);
                msg.GetInt(++index, 0);
                int tag = msg.GetInt(++index, 0);
                int leftNum = msg.GetInt(++index, 0);
                string update = msg.GetWideStr(++index, "");

                ContriShopItemData item = new ContriShopItemData();

                item.id = goodId;
                item.needLevel = conLimit;
                item.needContri = cost;
                item.tag = tag;
                item.leftNum = leftNum;
                item.time = update;

                ContriShopManager.GetInstance().SetData(item);
            }
            ContriShopManager.GetInstance().Refresh();
        }
    }   
}
