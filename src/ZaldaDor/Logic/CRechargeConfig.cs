/*
 * Holds the recharge product list as a static list, loaded lazily from a localized XML config, and
 * answers lookups on it. Every lookup first goes through GetUnitCount or GetEnabledUnitCount,
 * which load the file when the list is null or empty. LoadConfig also registers LoadCfg with the
 * localization manager, so the list is rebuilt when that manager fires.
 * RequestRecharegeAdditonalInfo sends the IDs of the loaded units to the server; the reply
 * overwrites price and diamond fields on matching units and raises IsNeedRefreshData. Enable and
 * Disable toggle units by position and raise IsRechargeUnitChange; nothing here lowers either
 * flag.
 */
using UnityEngine;
using System;
using ZaldaDor.Net;
using System.Xml;
using System.Collections.Generic;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Localization;

namespace ZaldaDor.Logic {
    public class CRechargeConfig {
        /// <summary>
        /// Raised by Enable and Disable; it can be lowered only through the public setter.
        /// </summary>
        private static bool s_IsRechargeUnitChange;
        private static bool isNeedRefreshData;

      
        /// <summary>
        /// Filled by LoadCfg; high-level units are included only when the role's AllProdDoubleOpen
        /// property is 1.
        /// </summary>
        private static List<CRechargeUnit> m_RechargeUnitSet;	
	
	    public static void RequestRecharegeAdditonalInfo(){
		    int count = GetUnitCount();
		
		    // Calling GetUnitCount here also loads the config on first use.
		    if(count == 0){
			    return;
		    }
		
		    CDataArray msg = new CDataArray();
		
		    msg.Push((int)enumCommand.CMD_PRODUCT_INFO_REQ);
		
		    for(int i = 0; i < count; i++){
			    msg.Push(m_RechargeUnitSet[i].ID);
		    }
		
		    msg.Flush();
	    }

	    public static void ResponseRecharegeAdditonalInfo(CDataArray msg)
	    {
		    if(null == msg){
			    return;
		    }
		
		    int index = 0;
		    // The count sits at 1 and the per-record size at 2, and record i starts just past 2 +
		    // i × dataSize. With a size of 4, record 0 takes 3 to 6 and record 1 takes 7 to 10.
		    // Stepping by dataSize, not by fields read, keeps later records aligned even if a
		    // record carries extra values.
		    int count = msg.GetInt(++index, 0);
		    int dataSize = msg.GetInt(++index, 0);
		
		    for(int i = 0; i < count; i++){
			    int curIndex = index + i * dataSize;
			    int productID = msg.GetInt(++curIndex, 0);
			
			    CRechargeUnit curUnitInfo = GetUnitByID(productID);
                // Products missing from the local list are skipped without reading the rest of
                // their record; the dataSize stride still finds the next one.
                if (curUnitInfo != null)
                {
                    curUnitInfo.RmbCount = msg.GetFloat(++curIndex, 0f);
                    curUnitInfo.TotalDiamondCount = msg.GetInt(++curIndex, 0);
                    curUnitInfo.DiamondCount = msg.GetInt(++curIndex, 0);
                }
		    }
		
		    IsNeedRefreshData = true;
	    }

        public static int GetUnitCount()
        {
		    //recharge config
		    if((null == m_RechargeUnitSet) || (0 == m_RechargeUnitSet.Count)){
			    LoadConfig();
		    }
		
		    return m_RechargeUnitSet.Count;
	    }

        public static CRechargeUnit GetUnitByIndex(int index)
        {
		    int productCount = GetUnitCount();
		
		    // The index is into the whole list, disabled and non-recharge units included.
		    if((0 == productCount) || (index < 0) || (index >= productCount)){
			    return null;
		    }
		
		    return m_RechargeUnitSet[index];
	    }

        public static CRechargeUnit GetUnitByID(int ID)
        {
		    //recharge config
		    int productCount = GetUnitCount();
		
		    if(0 == productCount){
			    return null;
		    }
		
		    return m_RechargeUnitSet.Find(
			    delegate(CRechargeUnit curUnitInfo){
				    if(curUnitInfo.ID == ID){
					    return true;
				    }
				    return false;
			    }
		    );
	    }

        public static CRechargeUnit GetUnitByPrice(int unitPrise)
        {
		    //recharge config
		    int productCount = GetUnitCount();
		
		    if(0 == productCount){
			    return null;
		    }
		
		    // RmbCount is a float compared exactly with the integer price, so a unit priced 6
		    // matches 6, but one priced 6.5 never matches.
		    return m_RechargeUnitSet.Find(
			    delegate(CRechargeUnit curUnitInfo){
				    if(curUnitInfo.RmbCount == unitPrise){
					    return true;
				    }
				    return false;
			    }
		    );
	    }

        public static CRechargeUnit GetUnitByMemberLevel(enumMemberLevel memberLevel)
        {
            if (enumMemberLevel.None == memberLevel)
            {
			    return null;
		    }

		    int productCount = GetUnitCount();
		    if(0 == productCount){
			    return null;
		    }

            // The role's trial-membership flag must also match the unit's experienceState, so one
            // level can have separate trial and paid units.
            bool experienceMemberShipState = IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) == 1;//true: trial member, false:pay memeber
		    return m_RechargeUnitSet.Find(
			    delegate(CRechargeUnit curUnitInfo){
				    if((curUnitInfo.MemberLevel == memberLevel)
                        && (curUnitInfo.experienceState == experienceMemberShipState))
                    {
					    return true;
				    }
				    return false;
			    }
		    );
	    }

        public static CRechargeUnit GetUnitByRMBCountAndIsRechargeItem(int price)
        {
            int productCount = GetUnitCount();
            if (0 == productCount)
            {
                return null;
            }
            return m_RechargeUnitSet.Find(
                delegate(CRechargeUnit curUnitInfo)
                {
                    // Only units not marked as recharge items match, unlike GetUnitByPrice, which
                    // accepts either kind.
                    return (curUnitInfo.RmbCount == price) && (!curUnitInfo.IsRechargeItem);
                }
            );
        }

        /// <summary>
        /// Returns an empty string both when the list is empty and when no unit has the ID.
        /// </summary>
        public static string GetConfirmTipByID(int unitID)
        {
            //recharge config
            int productCount = GetUnitCount();

            if (0 == productCount)
            {
                return "";
            }

            CRechargeUnit curRechargeUnit = m_RechargeUnitSet.Find(
                delegate(CRechargeUnit curUnitInfo)
                {
                    if (curUnitInfo.ID == unitID)
                    {
                        return true;
                    }
                    return false;
                }
            );
            if (null == curRechargeUnit)
            {
                return "";
            }

            return curRechargeUnit.ConfirmTip;
        }

        public static void Enable(int index)
        {
		    CRechargeUnit rechargeUnit = GetUnitByIndex(index);
		
		    if(null == rechargeUnit){
			    return;
		    }
		
		    rechargeUnit.IsEnable = true;
		    IsRechargeUnitChange = true;
	    }

        public static void Disable(int index)
        {
		    CRechargeUnit rechargeUnit = GetUnitByIndex(index);
		
		    if(null == rechargeUnit){
			    return;
		    }
		
		    rechargeUnit.IsEnable = false;
		    IsRechargeUnitChange = true;
	    }

        /// <summary>
        /// Counts only units that are both enabled and recharge items; GetEnabledUnitByIndex
        /// accepts indexes only below this count.
        /// </summary>
        public static int GetEnabledUnitCount()
        {
		    if((null == m_RechargeUnitSet) || (0 == m_RechargeUnitSet.Count)){
			    LoadConfig();
		    }
		
		    int count = 0;
		
		    for(int i = 0, iLength = m_RechargeUnitSet.Count; i < iLength; i++){
                if (m_RechargeUnitSet[i].IsEnable && m_RechargeUnitSet[i].IsRechargeItem)
                {
				    count++;
			    }
		    }
		
		    return count;
	    }

        public static bool JudgeByProductID(int productID)
        {
            List<int> haveDoubleRechargeSet = new List<int>();
            string doubleRechargeStr = IHelp.GetMainRole().GetNetProperty().GetWideStr("AllDoubleRecharge", "");
            if (doubleRechargeStr != "")
            {
                // Empty pieces are skipped, so "3,,7" gives 3 and 7; int.Parse throws on any other
                // piece that is not a number.
                string[] productIDs = doubleRechargeStr.Split(',');
                foreach (string s in productIDs)
                {
                    if (s != "")
                    {
                        haveDoubleRechargeSet.Add(int.Parse(s));
                    }
                }
            }

            if (haveDoubleRechargeSet.Contains(productID))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The index counts only enabled recharge items, in list order. Take A (recharge, enabled),
        /// B (not recharge), C (recharge, disabled) and D (recharge, enabled): index 1 skips B,
        /// leaves the counter at 0 for C and returns D. A disabled unit never matches, because the
        /// counter equals the index only right after an enabled unit bumps it.
        /// </summary>
        public static CRechargeUnit GetEnabledUnitByIndex(int index)
        {
            int activeUnitCount = GetEnabledUnitCount();   
		
		    if((0 == activeUnitCount) || (index < 0) || (index >= activeUnitCount)){
			    return null;
		    }
		
		    int curIndex  = -1;
		
		    for(int i = 0, iLength = m_RechargeUnitSet.Count; i < iLength; i++){
			    CRechargeUnit rechargeUnit = m_RechargeUnitSet[i];
			
			    if(null == rechargeUnit){
				    continue;
			    }
			
			    if(!rechargeUnit.IsRechargeItem){
				    continue;
			    }
			
			    if(rechargeUnit.IsEnable){
				    curIndex++;
			    }
			
			    if(index == curIndex){
				    return rechargeUnit;
			    }
	        }	  
		    return null;
	    }

        /// <summary>
        /// Registers LoadCfg for later localization events, then runs it at once so the caller gets
        /// data in the same call.
        /// </summary>
        private static void LoadConfig() {
		    //config manager lost, so register watcher here.
		    CLocalizationManager.AddWatcher(LoadCfg);
		
		    LoadCfg(null);
	    }

        private static void LoadCfg(IEventBase evt) {
		    // The localization manager maps the base name to the path that is actually loaded.
		    string _fileName = CLocalizationManager.GetLocalizePath("Config/rechargeCfg");//file path_for_platform
            UnityEngine.TextAsset _tt = (TextAsset)IResourceManager.GetInstance().CreateResource(_fileName, false);
		    // When the asset is missing, the list keeps what it held before, which is null before
		    // the first successful load.
		    if(null == _tt)
		    {				
                IHelp.GetLogManager().Log(string.Format("File [{0}] isn't exist!!!", _fileName));
                return;
		    }
		
		    try{
                    XmlNodeList nodeList = null;
                    XmlDocument xmlDoc = new XmlDocument();
                    if (null != xmlDoc)
                    {
                        // A null resolver stops the XML parser from fetching external DTDs or
                        // entities.
                        xmlDoc.XmlResolver = null;
                        xmlDoc.LoadXml(_tt.text);
                        XmlElement element = xmlDoc.FirstChild as XmlElement;   //the first  child name is <file>
                        // If the first child is not an element, such as an XML declaration,
                        // nodeList stays null and the list is left untouched.
                        nodeList = element?.ChildNodes;//recharge node list
                    }
                 	
			    if(null != nodeList){
				    if(null == m_RechargeUnitSet){
					    m_RechargeUnitSet = new List<CRechargeUnit>();
				    }else{
					    // The list is cleared only once a node list exists, so a parse that finds
					    // no root element does not wipe the loaded units.
					    m_RechargeUnitSet.Clear();
				    }
				
				    for(int i = 0, iLength = nodeList.Count; i < iLength; i++){
					    XmlElement ele = nodeList.Item(i) as XmlElement;
					
					    CRechargeUnit newUnit = new CRechargeUnit();

					    newUnit.ID = CMiscHelp.GetXmlElemInt(ele, "ID", -1);
					    newUnit.IconPath = CMiscHelp.GetXmlElemString(ele, "IconPath", "");
					    newUnit.Description = CMiscHelp.GetXmlElemString(ele, "Desc", "");
					    newUnit.DiamondCount = CMiscHelp.GetXmlElemInt(ele, "DiamondCount", -1);
					    newUnit.RmbCount = CMiscHelp.GetXmlElemFloat(ele, "RmbCount", 0);
					    newUnit.Title = CMiscHelp.GetXmlElemString(ele, "title", "");
                        // Optional attributes fall back to an empty string or false when absent,
                        // while ID and DiamondCount default to -1.
                        newUnit.ConfirmTip = ele.HasAttribute("tipContent") ? CMiscHelp.GetXmlElemString(ele, "tipContent", "") : "";
                        newUnit.IsRecommend = ele.HasAttribute("Recommend") ? CMiscHelp.GetXmlElemInt(ele, "Recommend", 0) == 1 : false;
                        newUnit.IsRechargeItem = ele.HasAttribute("IsRechargeItem") ? CMiscHelp.GetXmlElemInt(ele, "IsRechargeItem", 0) == 1 : false;
                        newUnit.RmbSign = ele.HasAttribute("moneySign") ? CMiscHelp.GetXmlElemString(ele, "moneySign", "") : "";
                        newUnit.MemberLevel = (enumMemberLevel)CMiscHelp.GetXmlElemInt(ele, "MemberLevel", 0);
                        newUnit.experienceState = ele.HasAttribute("ExperienceState") ? CMiscHelp.GetXmlElemInt(ele, "ExperienceState", 0) == 1 : false;//false: no trial membership, true:trial member
                        int highState = CMiscHelp.GetXmlElemInt(ele, "HighLevel", 0);
                        newUnit.highLevel = (1 == highState);
                        // With AllProdDoubleOpen at 1, every unit is kept; otherwise units with
                        // HighLevel 1 are left out. A later change to that property takes effect
                        // only on the next load.
                        if (1 == IHelp.GetMainRole().GetNetProperty().GetInt("AllProdDoubleOpen", 0))//是否开启所有的产品的双倍功能
                        {
                            m_RechargeUnitSet.Add(newUnit);
                        }
                        else
                        {
                            if (!newUnit.highLevel)
                            {
                                m_RechargeUnitSet.Add(newUnit);
                            }
                        }
				    }
			    }
		    }catch(Exception e){
                // An exception partway through is logged and leaves in the list the units added
                // before it.
                IHelp.GetLogManager().LogFile(e.ToString());
		    }finally{
			    // The cached asset is released whether the parse succeeded or threw.
			    IResourceManager.GetInstance().ClearCache(_fileName);
		    }
	    }

         public static bool IsRechargeUnitChange {
		    get {
			    return s_IsRechargeUnitChange;
		    }
		    set {
			    s_IsRechargeUnitChange = value;
		    }
	    }

        public static bool IsNeedRefreshData {
		    get {
			    return isNeedRefreshData;
		    }
		    set {
			    isNeedRefreshData = value;
		    }
	    }
    }
}
