/*
 * Holds the full-download gifts as a flat list of version, item and count records, and reads them
 * through a lazily made singleton. The private constructor hands the text path to PushTask, and
 * the list stays empty until OnLoad parses that text. GetCanGetGifts then filters the list by
 * version: a caller passes the highest version already awarded and gets back every gift newer than
 * it.
 */
using System.Collections.Generic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Ini;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Gifts for downloading the full resources, loaded from "text/fulldowngifts": one section per
    /// DB version, each "item=itemID,count" line one gift.
    /// </summary>
    public class CFullDownGifts : ITextBase
    {
        /// <summary>
        /// One gift line, tagged with the section it came from as _version and split from its two
        /// comma-separated numbers into item id and count.
        /// </summary>
        public class cFullDownGift
        {
            public int _version;
            public int _itemID;
            public int _count;
        }

        List<cFullDownGift> m_gifts = new List<cFullDownGift>();
        static CFullDownGifts s_Instance;

        public static CFullDownGifts GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new CFullDownGifts();
            }
            return s_Instance;
        }

        CFullDownGifts()
        {
            PushTask("text/fulldowngifts");
        }

        /// <summary>
        /// The gifts of every version above the one already awarded.
        /// </summary>
        public List<cFullDownGift> GetCanGetGifts(int awardedVersion)
        {
            // The comparison is strictly greater, so gifts of the awarded version itself are left
            // out: with sections 1, 2 and 3 and awardedVersion 2, only the version 3 gifts come
            // back, in file order.
            return m_gifts.FindAll(g => g._version > awardedVersion);
        }

        public override void Clear()
        {
            m_gifts.Clear();
        }

        protected override bool OnLoad(string loadedObj, int userData)
        {
            CIniFile file = new CIniFile();
            file.LoadText(loadedObj);
            for (int i = 0; i < file.GetSectionCount(); ++i)
            {
                CIniSection section = file.GetSection(i);
                // The section name is the version number shared by every gift line inside it.
                int version = CMiscHelp.ToInt(section.strName, 0);
                for (int j = 0; j < section.GetItemCount(); ++j)
                {
                    string[] val = section.GetItem(j).strValue.Split(',');
                    // A value such as "1001,5" gives item 1001 and count 5, and values with fewer
                    // or more than two fields are skipped without notice.
                    if (2 == val.Length)
                    {
                        cFullDownGift gift = new cFullDownGift();
                        gift._version = version;
                        gift._itemID = CMiscHelp.ToInt(val[0], 0);
                        gift._count = CMiscHelp.ToInt(val[1], 0);
                        // Gifts are appended, so the list must be emptied through Clear before the
                        // text is loaded again, or every gift would appear twice.
                        m_gifts.Add(gift);
                    }
                }
            }
            return true;
        }
    }
}
