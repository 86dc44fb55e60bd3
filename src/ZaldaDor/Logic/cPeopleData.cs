/*
 * Plain holder for one person's profile inside a family relation, using enumFamilyType. New
 * objects start offline with sex -1, an empty name, zero numbers and the change flag set. Init
 * restores all of these while keeping the type.
 */
using ZaldaDor.Framework;
using ZaldaDor.Framework.Localization;


using ZaldaDor.Logic;
namespace ZaldaDor.Logic
{
    public class cPeopleData
    {
        public enumFamilyType _type;
        public long _userID;
        public int  _sex;
        public int _Level;
        public int _VipLevel;
        public enumOnlineState _OnlineState;
        public string _name;
        public long _photoHeadID;
        public int _member_level;
        public int _loveValue;
        public int _loveLevel;
        public bool  _bChange;
        public cPeopleData(enumFamilyType type)
        {
            // The type is set only here; Init leaves it unchanged.
            _type = type;
            _userID = 0;
            _sex = -1;
            _Level = 0;
            _VipLevel = 0;
            _OnlineState = enumOnlineState.enumOnlineState_Offline;
            _name = "";
            _photoHeadID = 0;
            _member_level = 0;
            _loveValue = 0;
            _loveLevel = 0;
            // Starts true, and Init sets it back to true after every reset.
            _bChange = true;
        }
        public void Init()
        {
            _userID = 0;
            _sex = -1;
            _Level = 0;
            _VipLevel = 0;
            _OnlineState = enumOnlineState.enumOnlineState_Offline;
            _name = "";
            _photoHeadID = 0;
            _member_level = 0;
            _loveValue = 0;
            _loveLevel = 0;
            _bChange = true;
            
        }
    }


}
