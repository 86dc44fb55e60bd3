/*
 * Packs an avatar item ID into three decimal fields and back, and turns those fields into resource
 * names and folder paths. CAvatarHelp splits an ID by dividing by powers of ten, AvatarInfo
 * formats the parts with fixed zero-padded widths, and Snap makes an independent copy.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace ZaldaDor.Framework.Scene
{
    public sealed class AvatarInfo
    {
        public int Sex
        {
            get;
            set;
        }

        public int Catagory
        {
            get;
            set;
        }

        public int SubIndex
        {
            get;
            set;
        }

        public string GetFullName()
        {
            // Joins the zero-padded parts, so Sex 1, Catagory 23, SubIndex 45678 gives "12345678",
            // and a SubIndex of 7 pads to "00007".
            return string.Format("{0:D1}{1:D2}{2:D5}", Sex, Catagory, SubIndex);
        }

        public string GetRootFloder()
        {
            return string.Format("ModelItems/{0:D1}/{1:D2}", Sex, Catagory);
        }

        public string GetResourceName()
        {
            // For the same values this yields "ModelItems/1/23/45678/12345678".
            return string.Format("ModelItems/{0:D1}/{1:D2}/{2:D5}/{3}", Sex, Catagory, SubIndex, GetFullName());
        }

        public string GetFullFloder()
        {
            return string.Format("{0}/Resources/ModelItems/{1:D1}/{2:D2}/{3:D5}",
                Application.dataPath, Sex, Catagory, SubIndex);
        }

        public void Copy(AvatarInfo other)
        {
            this.Sex = other.Sex;
            this.Catagory = other.Catagory;
            this.SubIndex = other.SubIndex;
        }

        public static AvatarInfo Snap(AvatarInfo other)
        {
            AvatarInfo newObject = new AvatarInfo();
            newObject.Copy(other);
            return newObject;
        }
    }

    public static class CAvatarHelp
    {
        public const int CONST_LOW_TICK = 100000;
        public const int CONST_HIGH_TICK = 10000000;
        private static AvatarInfo s_atCached = new AvatarInfo();

        /// <summary>
        /// Returns the one cached s_atCached instance, so each call overwrites the previous result;
        /// callers that keep it should copy it with Snap. Example: 12345678 / 10000000 gives Sex 1,
        /// the remainder 2345678 / 100000 gives Catagory 23, and 2345678 - 2300000 leaves SubIndex
        /// 45678.
        /// </summary>
        public static AvatarInfo AsAvatarInfo(int itemID)
        {
            int curSub = itemID;

            s_atCached.Sex = itemID / CONST_HIGH_TICK;

            curSub = itemID - CONST_HIGH_TICK * s_atCached.Sex;
            int catagory = curSub / CONST_LOW_TICK;

            s_atCached.SubIndex = curSub - CONST_LOW_TICK * catagory;
            s_atCached.Catagory = catagory;

            return s_atCached;
        }

        /// <summary>
        /// Inverse of AsAvatarInfo; the round trip holds only while SubIndex stays below 100000 and
        /// Catagory below 100.
        /// </summary>
        public static int AsItemID(AvatarInfo info)
        {
            int itemID = CONST_HIGH_TICK * info.Sex;
            itemID += CONST_LOW_TICK * info.Catagory;
            itemID += info.SubIndex;
            return itemID;
        }
    }
}
