/*
 * Converts an int to and from the byte list used by the CEncrptHelp base, through BitConverter in
 * the machine's byte order; a null, empty or unreadable list reads back as 0.
 */
using System;
using ZaldaDor.Framework.Misc;
namespace ZaldaDor.Framework.Misc
{
public class CEncrptHelp_Int : CEncrptHelp<int>
{
    protected override int FormatToData(BetterList<byte> val)
    {
        int val_32 = 0;
        if (null != val && 0 < val.size)
        {
            try
            {
                // An array shorter than four bytes makes ToInt32 throw, and the catch turns that
                // into 0.
                val_32 = BitConverter.ToInt32(val.ToArray(), 0);
            }catch(Exception exp){
                val_32 = 0;
            }
        }else{
            return 0;
        }
        return val_32;
    }

    protected override BetterList<byte> FormatFromData(int val)
    {
        byte[] data = null;
        try
        {
            data = BitConverter.GetBytes(val);
        }catch(Exception exp){
            data = null;
        }

        BetterList<byte> val_ret = new BetterList<byte>();
        // The four-byte array from GetBytes becomes the backing buffer directly, so size must be
        // set to match it.
        val_ret.buffer = data;
        val_ret.size = (null != data ? data.Length : 0);

        return val_ret;
    }

}

}
