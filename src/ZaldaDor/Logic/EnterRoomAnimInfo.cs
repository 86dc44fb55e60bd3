/*
 * Plain holder for two strings: an enter-room animation clip name and an effect.
 */
namespace ZaldaDor.Logic
{   
    public class EnterRoomAnimInfo {
         public string enterRoomAnimClipName;
       public string enterRoomAnimEffect;
    }
}
