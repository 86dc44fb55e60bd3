/*
 * Plain holder for one gift-package entry: configID, count and vaild.
 */
namespace ZaldaDor.Logic
{
    public class GiftPackageItemUnit
    {
        public int configID = 0;
        public int count = 0;
        public int vaild = 0;
    }
}
