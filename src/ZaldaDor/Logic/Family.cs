/*
 * Holds the client-side family-tree state and builds the family-related network messages.
 * CFamilyManager is a lazily created singleton that keeps one cFamilyDataList per user id, each
 * mapping a relationship type to a cPeopleData entry. It also keeps the current ping options, the
 * latest conclude pair and the latest select-type prompt. The Fresh and On handlers parse incoming
 * CDataArray messages, reading fields in a fixed order from index 1, then store them, mark them
 * changed and open the matching page through CWndController. Outgoing requests are CDataArray
 * instances whose first pushed integer is the command code, sent with Flush.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{

  /// <summary>
  /// Options offered for one target user: the relationship types received from the server and the
  /// one currently chosen. FreshPingData sets _bChange whenever new options arrive.
  /// </summary>
  public class cPingDataList
  {
    public long _userID;
    public int _sex;
    public string _name;
    public enumFamilyType _selected;
    public List<enumFamilyType> _pingList;
    public bool _bChange;
    public cPingDataList()
    {
      _userID = 0;
      _sex = -1;
      _bChange = false;
      _selected = enumFamilyType.enumFamilyType_none;
      _pingList = new List<enumFamilyType>();
    }
    /// <summary>
    /// An index at or past the end of _pingList leaves _selected unchanged, e.g. with 3 options
    /// index 3 does nothing.
    /// </summary>
    public void SetSelected(int index)
    {
      if (_pingList.Count > index)
      {
        _selected = _pingList[index];
      }
    }
  }

  /// <summary>
  /// Copy of the last select-type prompt, filled by OnSelectedUpdata; OnConfirmSelected sends its
  /// fields back.
  /// </summary>
  public class cPingSelectedData
  {
    public int _flag;
    public long _userID;
    public int _sex;
    public string _name;
    public int _ownType;
    public int _selectType1;
    public int _selectType2;
  }

  /**
   * 家谱数据
   * */
  public class cFamilyDataList
  {
    /// <summary>
    /// One entry per relationship type, so a type never holds two people at once.
    /// </summary>
    private Dictionary<enumFamilyType, cPeopleData> cDataList;
    public cFamilyDataList()
    {
      cDataList = new Dictionary<enumFamilyType, cPeopleData>();
    }
    public cPeopleData GetFamilyData(enumFamilyType type)
    {
      cPeopleData pData = null;
      this.cDataList.TryGetValue(type, out pData);
      return pData;
    }
    /// <summary>
    /// Returns the live dictionary, so changes made by callers change this list.
    /// </summary>
    public Dictionary<enumFamilyType, cPeopleData> GetDataList()
    {
      return cDataList;
    }

    /// <summary>
    /// Get-or-create: an existing entry is returned and reused, so a refresh overwrites its fields
    /// instead of replacing the object.
    /// </summary>
    public cPeopleData AllocFamilyData(enumFamilyType type)
    {
      cPeopleData pData = null;
      if (cDataList.TryGetValue(type, out pData))
      {
        return pData;
      }
      pData = new cPeopleData(type);
      cDataList[type] = pData;
      return pData;
    }

    public void CleanDataByType(enumFamilyType type)
    {
      cDataList.Remove(type);
    }

    public void CleanAll()
    {
      cDataList.Clear();
    }
  }

  /// <summary>
  /// Pair of users shown on the conclude page; OnFamilyConclude fills every field and sets bChange.
  /// </summary>
  public class cFamilyConcludeData
  {
    public long leftUserID;
    public long rightUserID;
    public int leftPosition;
    public int rightPosition;
    public long leftPhotoID;
    public long rightPhotoID;
    public int leftSex;
    public int rightSex;
    public string leftName;
    public string rightName;
    public bool bChange;
  }
  public class CFamilyManager : IMonoCtrllor
  {
    static CFamilyManager s_Instance;

    /// <summary>
    /// Family lists keyed by user id; FreshFamilyData creates a list the first time a user id
    /// arrives.
    /// </summary>
    private Dictionary<long, cFamilyDataList> m_FamilyArray;
    public cPingDataList m_curPingData;
    public cFamilyConcludeData m_ConcludeData;
    public cPingSelectedData m_selectedData;

    enumMainType m_curMainType;
    long m_curUserid;

    /// <summary>
    /// -1 until the first FreshFamilyData; afterwards the sum of the love values in the most recent
    /// family message.
    /// </summary>
    public int SumLoveValue { get; set; }
    public CDataModelBool NeedFreshLoveValue { get; set; }

    public static CFamilyManager GetInstance()
    {
      if (s_Instance != null)
      {
        return s_Instance;
      }
      s_Instance = new CFamilyManager();
      return s_Instance;
    }

    private bool m_bChanged = false;

    private CFamilyManager()
    {
      m_curMainType = enumMainType.enumMainType_Elder;
      m_FamilyArray = new Dictionary<long, cFamilyDataList>();
      m_curPingData = new cPingDataList();
      m_ConcludeData = new cFamilyConcludeData();
      m_selectedData = new cPingSelectedData();
      SumLoveValue = -1;
      NeedFreshLoveValue = new CDataModelBool();
      NeedFreshLoveValue.Data = false;
    }

    public enumMainType curMainType
    {
      get
      {
        return m_curMainType;
      }
      set
      {
        m_curMainType = value;
      }
    }
    public long curUserid
    {
      get
      {
        return m_curUserid;
      }
      set
      {
        m_curUserid = value;
      }
    }

    public cFamilyDataList GetFamilyDataList(long userid)
    {
      cFamilyDataList familyDataList = null;
      m_FamilyArray.TryGetValue(userid, out familyDataList);
      return familyDataList;
    }

    /// <summary>
    /// Gets the user data type.
    /// </summary>
    /// <returns>The user data type.</returns>
    /// <param name="userid">Userid.</param>
    public enumFamilyType GetUserDataType(long userid)
    {
      // The search runs over the main role's own list, and userid is matched against each member's
      // _userID. It returns the relationship type of the first match in dictionary enumeration
      // order, or enumFamilyType_none when the main role has no list or nobody matches.
      cFamilyDataList familyDataList = GetFamilyDataList(IHelp.GetMainRole().GetUserId());
      if (null != familyDataList)
      {
        foreach (var data in familyDataList.GetDataList())
        {
          if (data.Value._userID == userid)
          {
            return data.Key;
          }
        }
      }

      return enumFamilyType.enumFamilyType_none;
    }

    /// <summary>
    /// Gets the family data item.
    /// </summary>
    /// <returns>The family data item.</returns>
    /// <param name="userid">Userid.</param>
    public cPeopleData GetFamilyDataItem(long userid, enumFamilyType type)
    {
      cFamilyDataList familyDataList = GetFamilyDataList(userid);
      if (null != familyDataList)
      {
        return familyDataList.GetFamilyData(type);
      }
      return null;
    }

    public cPeopleData GetcurFamilyDataItem(enumFamilyType type)
    {
      cFamilyDataList familyDataList = GetFamilyDataList(this.m_curUserid);
      if (null != familyDataList)
      {
        return familyDataList.GetFamilyData(type);
      }
      return null;
    }

    /**
     * 刷新所有家谱数据
     * */
    public void FreshFamilyData(CDataArray msg)
    {
      // Because i is pre-incremented, index 0 is skipped and fields are read from index 1 in a
      // fixed order. Example: userId at 1, entry count at 2, then nine fields per entry, so with
      // two entries the first spans 3 to 11 and the second 12 to 20.
      int i = 0;
      long userId = msg.GetLong(++i);

      cFamilyDataList familyDataList = GetFamilyDataList(userId);
      if (null == familyDataList)
      {
        familyDataList = new cFamilyDataList();
        m_FamilyArray[userId] = familyDataList;
      }

      // The total is rebuilt from zero using this message only; types missing from the message
      // keep their old entries but add nothing to the sum.
      SumLoveValue = 0;
      int iSum = msg.GetInt(++i);
      for (int iPos = 0; iPos < iSum; iPos++)
      {
        int type = msg.GetInt(++i);
        cPeopleData pData = familyDataList.AllocFamilyData((enumFamilyType)type);

        pData._userID = msg.GetLong(++i);
        pData._name = msg.GetWideStr(++i);
        pData._loveValue = msg.GetInt(++i);
        pData._Level = msg.GetInt(++i);
        pData._photoHeadID = msg.GetLong(++i);
        pData._sex = msg.GetInt(++i);
        pData._VipLevel = msg.GetInt(++i);
        pData._OnlineState = (enumOnlineState)msg.GetInt(++i);
        pData._bChange = true;
        SumLoveValue += pData._loveValue;
      }
      // Raised only after the loop, once SumLoveValue holds the full total for this message.
      NeedFreshLoveValue.Data = true;
    }

    /// <summary>
    /// Ons the ping result.
    /// </summary>
    /// <param name="msg">Message.</param>
    public void OnPingResult(CDataArray msg)
    {
      int i = 0;
      int ownerType = msg.GetInt(++i);
      int selecttype = msg.GetInt(++i);
      long userid = msg.GetLong(++i);
      string pingname = msg.GetWideStr(++i);
      int flag = msg.GetInt(++i);
      int sex = msg.GetInt(++i);

      // The prompt is shown only when the sex field equals 100; any other value leaves the message
      // without effect.
      if (sex == 100)
      {
        string strTitle = string.Format(CTextHelp.GetInstance().GetText("PingTitle", ""), pingname, CTextHelp.GetInstance().GetText("familyName_" + selecttype, ""));
        // The four values are pushed without a command code, so OnMsgBoxClk reads them back from
        // index 0 in this order: selecttype, userid, flag, pingname.
        CDataArray param = new CDataArray();
        param.Push(selecttype);
        param.Push(userid);
        param.Push(flag);
        param.Push(pingname);
        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_AcceptCancel, strTitle, OnMsgBoxClk, param, 10f);
      }
    }

    /// <summary>
    /// Ons the family conclude.
    /// </summary>
    /// <param name="msg">Message.</param>
    public void OnFamilyConclude(CDataArray msg)
    {
      int i = 0;
      m_ConcludeData.leftUserID = msg.GetLong(++i);
      m_ConcludeData.rightUserID = msg.GetLong(++i);
      m_ConcludeData.leftPosition = msg.GetInt(++i);
      m_ConcludeData.rightPosition = msg.GetInt(++i);
      m_ConcludeData.leftPhotoID = msg.GetLong(++i);
      m_ConcludeData.rightPhotoID = msg.GetLong(++i);
      m_ConcludeData.leftSex = msg.GetInt(++i);
      m_ConcludeData.rightSex = msg.GetInt(++i);
      m_ConcludeData.leftName = msg.GetWideStr(++i);
      m_ConcludeData.rightName = msg.GetWideStr(++i);
      m_ConcludeData.bChange = true;

      CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_FamilyConclude);
    }

    /// <summary>
    /// Ons the selected updata.
    /// </summary>
    public void OnSelectedUpdata(CDataArray msg)
    {
      int i = 0;
      m_selectedData._flag = msg.GetInt(++i);
      m_selectedData._userID = msg.GetLong(++i);
      m_selectedData._sex = msg.GetInt(++i);
      m_selectedData._name = msg.GetWideStr(++i);
      m_selectedData._ownType = msg.GetInt(++i);

      // optionnum is read only to advance i; the two types that follow are stored whatever its
      // value.
      int optionnum = msg.GetInt(++i);
      m_selectedData._selectType1 = msg.GetInt(++i);
      m_selectedData._selectType2 = msg.GetInt(++i);

      CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_FamilySelectType);
    }

    /// <summary>
    /// Replies with command 993. The reply carries the flag, own type and sender identity from the
    /// last OnSelectedUpdata, with the chosen pos in between.
    /// </summary>
    public void OnConfirmSelected(int pos)
    {
      CDataArray data = new CDataArray();
      data.Push(993);

      data.Push(m_selectedData._flag);
      data.Push(m_selectedData._ownType);
      data.Push(pos);

      data.Push(m_selectedData._userID);
      data.Push(m_selectedData._sex);
      data.Push(m_selectedData._name);

      data.Flush();
    }

    /// <summary>
    /// Ons the message box clk.
    /// </summary>
    /// <param name="isConfirmed">If set to <c>true</c> is confirmed.</param>
    /// <param name="userData">User data.</param>
    void OnMsgBoxClk(bool isConfirmed, CDataArray userData)
    {
      // Answer to a ping prompt: command 992, a 0, then 0 for accept or 1 for refuse, followed by
      // the four values stored when the box was opened.
      CDataArray data = new CDataArray();
      data.Push(992);
      data.Push(0);

      if (isConfirmed)// 同意
      {
        data.Push(0);
      }
      else// 拒绝
      {
        data.Push(1);
      }
      data.Push(userData.GetInt(0));
      data.Push(userData.GetLong(1));
      data.Push(userData.GetInt(2));
      data.Push(userData.GetWideStr(3));
      data.Flush();
    }

    /// <summary>
    /// Requsets the family info.
    /// </summary>
    /// <param name="userid">Userid.</param>
    public void RequsetFamilyInfo(long userid)
    {
      CDataArray data = new CDataArray();
      data.Push(995);
      data.Push(userid);
      data.Flush();
    }

    /// <summary>
    /// Requsets the ping data.
    /// </summary>
    public void RequsetPingData(long userid)
    {
      CDataArray data = new CDataArray();
      data.Push(994);
      data.Push(userid);
      data.Flush();
    }

    /// <summary>
    /// Confirms the ping data.
    /// </summary>
    public void ConfirmPingData()
    {
      // Sends the selected type and target. FreshPingData does not reset _selected, so without a
      // SetSelected call it holds the previous choice or enumFamilyType_none from construction.
      CDataArray data = new CDataArray();
      data.Push(991);
      data.Push(0);
      data.Push((int)m_curPingData._selected);
      data.Push(m_curPingData._userID);
      data.Push("");
      data.Flush();
    }

    /// <summary>
    /// Families the broken.
    /// </summary>
    /// <param name="userid">Userid.</param>
    public void FamilyBroken(long userid)
    {
      CDataArray data = new CDataArray();
      data.Push(997);
      data.Push(userid);
      data.Flush();
    }

    /// <summary>
    /// Selecteds the ping data.
    /// </summary>
    /// <param name="index">Index.</param>
    public void SelectedPingData(int index)
    {
      if (m_curPingData != null)
      {
        m_curPingData.SetSelected(index);
      }
    }

    /// <summary>
    /// An index at or past the end of the option list yields enumFamilyType_none.
    /// </summary>
    public enumFamilyType getPingType(int index)
    {
      if (m_curPingData._pingList.Count > index)
      {
        return m_curPingData._pingList[index];
      }

      return enumFamilyType.enumFamilyType_none;
    }

    /// <summary>
    /// Fresh the ping data.
    /// </summary>
    /// <param name="msg">Message.</param>
    public void FreshPingData(CDataArray msg)
    {
      // Same layout as the other handlers: fields start at index 1, and the option types follow
      // the count, one int each.
      int i = 0;
      m_curPingData._userID = msg.GetLong(++i);
      m_curPingData._sex = msg.GetInt(++i);
      m_curPingData._name = msg.GetWideStr(++i);
      int count = msg.GetInt(++i);
      // The old list is cleared on every refresh, so a count of 0 leaves no options.
      m_curPingData._pingList.Clear();
      for (int pos = 0; pos < count; pos++)
      {
        m_curPingData._pingList.Add((enumFamilyType)msg.GetInt(++i));
      }
      m_curPingData._bChange = true;
      // 打开Ping界面
      CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_FamilyPing);
    }

    /// <summary>
    /// Maps each relationship type to a sprite name by generation and sex. Any type not listed,
    /// including enumFamilyType_none, falls back to "PBMAN".
    /// </summary>
    public string getSpriteName(enumFamilyType type)
    {
      switch (type)
      {
        case enumFamilyType.enumFamilyType_father:
        case enumFamilyType.enumFamilyType_god_father:
        case enumFamilyType.enumFamilyType_father_in_law:
          return "ZBMAN";
        case enumFamilyType.enumFamilyType_mother:
        case enumFamilyType.enumFamilyType_god_mother:
        case enumFamilyType.enumFamilyType_mother_in_law:
          return "ZBWOMAN";
        case enumFamilyType.enumFamilyType_older_brother:
        case enumFamilyType.enumFamilyType_second_older_brother:
        case enumFamilyType.enumFamilyType_second_younger_brother:
        case enumFamilyType.enumFamilyType_younger_brother:
          return "PBMAN";
        case enumFamilyType.enumFamilyType_older_sister:
        case enumFamilyType.enumFamilyType_second_older_sister:
        case enumFamilyType.enumFamilyType_second_younger_sister:
        case enumFamilyType.enumFamilyType_younger_sister:
          return "PBWOMEN";
        case enumFamilyType.enumFamilyType_son:
        case enumFamilyType.enumFamilyType_god_son:
        case enumFamilyType.enumFamilyType_son_in_law:
          return "WBMAN";
        case enumFamilyType.enumFamilyType_daughter:
        case enumFamilyType.enumFamilyType_god_daughter:
        case enumFamilyType.enumFamilyType_daughter_in_law:
          return "WANWOMEN";
        default:
          return "PBMAN";
      }
    }

    /// <summary>
    /// Gets the ping data.
    /// </summary>
    /// <returns>The ping data.</returns>
    public cPingDataList GetPingData()
    {
      return m_curPingData;
    }
  }
}
