/*
 * Manages UI pages identified by enumPersonPage: the constructor creates one CWndBase per
 * configured page, and ShowUI/HideUI go through ChangePage, DoOpenNewPage and DoOpenNewPageEnd to
 * create or reuse a page's GameObject, activate it and record it in the nested stack. The stack
 * sorts open pages by pageType and derives each page's depth from its position. Top and Topmost
 * pages are left out of active-page tracking and survive main-page switches. Opening a main page
 * drops other stacked pages, and closing a page falls back to a custom return page, the stack top,
 * or the root page.
 */
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using UnityEngine;
using System.Collections.Generic;

namespace ZaldaDor.Logic {
  public class CWndController {
    /// <summary>
    /// Ordered list of open pages that the controller shares. Each page appears once, and Push
    /// re-sorts the list by pageType so that list position decides depth.
    /// </summary>
    internal class UIWndStack {
      /// <summary>
      /// Selects in ClearInternal whether a page is closed through its fade-out path (Hide) or
      /// removed outright (Destroy).
      /// </summary>
      private enum ClearType {
        Hide = 0x0,
        Destroy = 0x1
      }

      /// <summary>
      /// Open pages in ascending pageType order after each Push; the last entry gets the largest
      /// depth.
      /// </summary>
      private BetterList<enumPersonPage> m_Data;
      /// <summary>
      /// Main page set by the last ChangeMainPage. PopAll resets it to PersonPage_MaxVal, which
      /// makes the next ChangeMainPage skip its clearing pass.
      /// </summary>
      private enumPersonPage m_CurMain;

      /// <summary>
      /// Walks from the end so the highest-sorted page wins, skipping Top and Topmost pages;
      /// PersonPage_MaxVal means no such page is stacked.
      /// </summary>
      public enumPersonPage Top {
        get {
          for (int i = m_Data.size - 1; i >= 0; --i) {
            if (!CWndController.GetInstance().IsProcessByOwn(m_Data[i])) {
              return m_Data[i];
            }
          }
          return enumPersonPage.PersonPage_MaxVal;
        }
      }

      public UIWndStack() {
        m_Data = new BetterList<enumPersonPage>();
      }

      /// <summary>
      /// Linear scan; Push never adds a page that is already present, so each page appears at most
      /// once.
      /// </summary>
      public bool IsExist(enumPersonPage page) {
        for (int i = 0; i < m_Data.size; ++i) {
          if (m_Data[i] == page) {
            return true;
          }
        }
        return false;
      }

      /// <summary>
      /// Pages without a CWndBase or description are ignored, so every stored entry has a
      /// description for SortFunctor. After sorting, each entry gets depth (i + 1) *
      /// SINGLE_PAGE_DEPTH; for example, three pages get 1, 2 and 3 times that constant, so later
      /// entries get larger depths.
      /// </summary>
      public void Push(enumPersonPage page) {
        CWndBase wndBase = CWndController.GetInstance().FindDelayBindWnd(page);
        CWndDescription desc = wndBase != null ? wndBase.GetDescription() : null;
        if (desc == null) {
          return;
        }

        if (!IsExist(page)) {
          m_Data.Add(page);
        }

        // Sorts on every push, even when the page was already present, so all depths are
        // reassigned each time.
        m_Data.Sort(SortFunctor);

        for (int i = 0; i < m_Data.size; ++i) {
          wndBase = CWndController.GetInstance().FindDelayBindWnd(m_Data[i]);
          if (wndBase != null) {
            wndBase.AdjustWndDepth((i + 1) * Common.SINGLE_PAGE_DEPTH);
          }
        }
      }

      /// <summary>
      /// Ascending order by pageType; equal types compare as 0, so their relative order is left to
      /// BetterList.Sort.
      /// </summary>
      private int SortFunctor(enumPersonPage left, enumPersonPage right) {
        // 使用desc.pageType大小排序
        EnumWndType typeLeft = CWndController.GetInstance().GetDescription(left).pageType;
        EnumWndType typeRight = CWndController.GetInstance().GetDescription(right).pageType;
        if (typeLeft > typeRight) {
          return 1;
        }
        if (typeLeft < typeRight) {
          return -1;
        }
        return 0;
      }

      /// <summary>
      /// Closes the page's UI first (destroyed, or deactivated for NeedHoldType pages), then
      /// removes the page. Returns false if the page was not stacked, even though ClearInternal has
      /// already run.
      /// </summary>
      public bool Pop(enumPersonPage page) {
        ClearInternal(page, ClearType.Destroy);
        return m_Data.Remove(page);
      }

      /// <summary>
      /// Runs only after a main page has been set. It removes every entry except the new main page
      /// and Top/Topmost pages, and destroys their UI.
      /// </summary>
      public void ChangeMainPage(enumPersonPage mainPage) {
        if (enumPersonPage.PersonPage_MaxVal != m_CurMain) {
          int index = 0;
          // index advances only when an entry is kept, because RemoveAt shifts the next entry into
          // the current slot.
          while (index < m_Data.size) {
            enumPersonPage singlePage = m_Data[index];
            if (singlePage == mainPage) {
              ++index;
              continue;
            }
            if (CWndController.GetInstance().IsProcessByOwn(singlePage)) {
              ++index;
              continue;
            }
            ClearInternal(singlePage, ClearType.Destroy);
            m_Data.RemoveAt(index);
          }
        }

        m_CurMain = mainPage;
      }

      /// <summary>
      /// Destroys the UI of every stacked page, then empties the list and forgets the main page.
      /// </summary>
      public void PopAll() {
        m_CurMain = enumPersonPage.PersonPage_MaxVal;

        for (int i = 0; i < m_Data.size; ++i) {
          ClearInternal(m_Data[i], ClearType.Destroy);
        }

        m_Data.Clear();
      }

      /// <summary>
      /// Works on a copy because the Hide path can call OnCloseWndAnimationEnd, whose HideUI
      /// removes entries from m_Data during the loop. Every page goes through the Hide path.
      /// </summary>
      public void SetAllVisible(bool visible) {
        enumPersonPage[] pages = m_Data.ToArray();
        for (int i = 0; i < pages.Length; ++i) {
          ClearInternal(pages[i], ClearType.Hide);
        }
      }

      /// <summary>
      /// Destroy keeps NeedHoldType pages alive but inactive, and destroys the rest through
      /// DestroyDelayWnd, which sends a hide notification first. Hide starts the fade-out; when the
      /// page has no animation roots, PlayWndEffect returns false and the page is closed at once
      /// through OnCloseWndAnimationEnd.
      /// </summary>
      private void ClearInternal(enumPersonPage page, ClearType type) {
        if (ClearType.Destroy == type) {
          CWndDescription desc = CWndController.GetInstance().GetDescription(page);
          if (desc != null && desc.NeedHoldType) {
            GameObject pageObj = CWndController.GetInstance().FindDelayBindWndUI(page);
            CMiscHelp.SetActive(pageObj, false);
          }
          else {
            CWndController.GetInstance().DestroyDelayWnd(page);
          }
        }
        else {
          if (!CWndController.GetInstance().PlayWndEffect(page, true)) {
            CWndController.GetInstance().OnCloseWndAnimationEnd(false, 0, (int)page);
          }
        }
      }
    }

    //
    // 成员变量
    //

    ///////////////////////////////////////////////////////////////////////////
    // 顶层全屏/半屏页面减环栈

    // 页面减环栈
    private UIWndStack m_ShowWndStack;

    //
    // 全局指针
    //

    // UI根节点
    private Transform m_rootScene;
    /// <summary>
    /// Page that HideUI falls back to when neither a custom return page nor a stacked page is
    /// available. Opening any other main page hides its UI.
    /// </summary>
    private enumPersonPage m_rootPage;
    /// <summary>
    /// Return target used when a main page closes. It is set through CustomReturnPage, which stores
    /// PersonPage_MaxVal in place of RootPage.
    /// </summary>
    private enumPersonPage m_customReturnPage;

    // 已同步的场景背景
    private Dictionary<string, Transform> m_SceneBGGroup;

    // 全局加载表
    private Dictionary<enumPersonPage, CWndBase> m_dictionary;
    
    ///////////////////////////////////////////////////////////////////////////
    // 关联页面指针

    private enumPersonPage m_activePage;           // 真正激活的页面指针
    /// <summary>
    /// Copied from m_activePage in each DoOpenNewPageEnd, so it can be PersonPage_MaxVal after
    /// HideUI has cleared the active page.
    /// </summary>
    private enumPersonPage m_lastActivePage;       // 上一次激活的页面指针

    // 等待打开的页面
    private enumPersonPage m_NeedShowTaskPage;

    // 控制器全局单实例
    private static CWndController s_Instance;   // 全局控制器类

    // 获取控制器单实例
    public static CWndController GetInstance() {
      // Created on first call. The constructor registers only the page IDs present in CWndConfig's
      // WndIDList at that moment.
      if (s_Instance == null) {
        s_Instance = new CWndController();
      }
      return s_Instance;
    }

    public bool ShowUI(enumPersonPage page) {
      return ChangePage(page);
    }

    /// <summary>
    /// The return page is stored before switching, so HideUI on a main page can return there;
    /// passing RootPage stores PersonPage_MaxVal.
    /// </summary>
    public bool ShowUI(enumPersonPage destPage, enumPersonPage returnPage) {
      CustomReturnPage = returnPage;
      return ChangePage(destPage);
    }

    /// <summary>
    /// Removes the page from the stack first, destroying or deactivating its UI. Top and Topmost
    /// pages stop here, since they never became the active page.
    /// </summary>
    public void HideUI(enumPersonPage page) {
      m_ShowWndStack.Pop(page);

      if (IsProcessByOwn(page)) {
        return;
      }

      // Fallback order for the page to reopen: CustomReturnPage (main pages only), then the stack
      // top, then RootPage.
      enumPersonPage backPage = enumPersonPage.PersonPage_MaxVal;
      CWndDescription desc = GetDescription(page);
      if (desc != null && EnumWndType.EnumWndType_Main == desc.pageType) {
        // 主页面关闭后要根据返回页面配置打开主页面
        backPage = CustomReturnPage;
      }

      if (enumPersonPage.PersonPage_MaxVal == backPage) {
        backPage = m_ShowWndStack.Top;
      }

      if (enumPersonPage.PersonPage_MaxVal == backPage) {
        backPage = RootPage;
      }

      // 真正关闭的窗口有可能是被当前窗口覆盖的那个窗口
      if (m_activePage == page) {
        // Clearing it makes DoOpenNewPageEnd record PersonPage_MaxVal as the last active page.
        // When a covered page was closed instead, m_activePage still names the open page, and
        // ChangePage returns early if backPage equals it.
        m_activePage = enumPersonPage.PersonPage_MaxVal;
      }

      // 切换上一个页面
      ChangePage(backPage);
    }

    public void ShowAll() {
      m_ShowWndStack.SetAllVisible(true);
    }

    public void HideAll() {
      m_ShowWndStack.SetAllVisible(false);
    }

    public void Clear() {
      // 清除
      m_ShowWndStack.PopAll();

      // 清除ugui背景图 
      m_SceneBGGroup.Clear();

      // 场景销毁
      Dictionary<enumPersonPage, CWndBase>.Enumerator iter_page = m_dictionary.GetEnumerator();
      // Destroys the UI of every registered page, including pages never stacked; the CWndBase
      // objects themselves stay in m_dictionary.
      while (iter_page.MoveNext()) {
        iter_page.Current.Value.DestroyUI();
      }

      // After this, HideUI's last fallback is PersonPage_MaxVal, which ChangePage rejects, until
      // RootPage is set again.
      m_lastActivePage = enumPersonPage.PersonPage_MaxVal;
      m_activePage = enumPersonPage.PersonPage_MaxVal;
      m_rootScene = null;
      m_rootPage = enumPersonPage.PersonPage_MaxVal;
      m_customReturnPage = enumPersonPage.PersonPage_MaxVal;
    }

    // 是否打开了某个窗体
    public bool IsExist(enumPersonPage page) {
      return m_ShowWndStack.IsExist(page);
    }

    public bool IsReady() {
      return true;
    }

    /// <summary>
    /// Returns false for unregistered pages; otherwise the roots become the targets of
    /// PlayWndEffect's fade animations.
    /// </summary>
    public bool SetAnimationRoot(enumPersonPage page, params GameObject[] root) {
      CWndBase wndBase = FindDelayBindWnd(page);
      if (wndBase == null) {
        return false;
      }
      wndBase.SetAnimationRoot(root);
      return true;
    }

    public void SetCustomParam(enumPersonPage page, CDataArray param) {
      CWndBase wndBase = FindDelayBindWnd(page);
      if (wndBase != null) {
        wndBase.SetCustomParam(param);
      }
    }

    public CDataArray GetCustomParam(enumPersonPage page) {
      CWndBase wndBase = FindDelayBindWnd(page);
      if (wndBase == null) {
        return null;
      }
      return wndBase.GetCustomParam();
    }

    public void SetSceneBG(params Transform[] bgGroup)
    {
      if (null == bgGroup)
      {
        return;
      }

      for (int idx = 0; idx < bgGroup.Length; ++idx)
      {
        Transform tmp = bgGroup[idx];
        if (null == tmp)
        {
          continue;
        }

        // Keys are transform names, and Dictionary.Add throws on a name already present, so a name
        // can be registered once between Clear calls. DoOpenNewPageEnd shows only the entry whose
        // name equals a main page's maskName.
        m_SceneBGGroup.Add(tmp.name, bgGroup[idx]);
      }
    }

    /// <summary>
    /// Returns whatever CWndBase.InitUI gives, or null for pages absent from m_dictionary.
    /// </summary>
    public GameObject CreateDelayBindWnd(enumPersonPage page) {
      CWndBase wndBase = null;
      if (m_dictionary.TryGetValue(page, out wndBase) && wndBase != null) {
        return wndBase.InitUI();
      }
      return null;
    }

    public CWndDescription GetDescription(enumPersonPage page) {
      CWndBase wndBase = FindDelayBindWnd(page);
      return (wndBase != null ? wndBase.GetDescription() : null);
    }

    /// <summary>
    /// Passes the page's prefab name to IResHelp.PushCache; unregistered pages are ignored.
    /// </summary>
    public void PushPageCache(enumPersonPage page) {
      CWndBase wndBase = null;
      if (m_dictionary.TryGetValue(page, out wndBase) && wndBase != null) {
        IResHelp.PushCache(wndBase.GetPrefabName());
      }
    }

    public enumPersonPage LastActivePage {
      get {
        return this.m_lastActivePage;
      }
    }

    public enumPersonPage ActivePage {
      get {
        return this.m_activePage;
      }
    }

    public enumPersonPage NeedShowPage {
      get {
        return m_NeedShowTaskPage;
      }
    }

    public Transform RootScene {
      get {
        return m_rootScene;
      }
      set {
        m_rootScene = value;
      }
    }

    public enumPersonPage RootPage {
      get {
        return m_rootPage;
      }
      set {
        m_rootPage = value;
      }
    }

    public enumPersonPage CustomReturnPage {
      get {
        return m_customReturnPage;
      }
      set {
        // Storing PersonPage_MaxVal for RootPage means no custom return, since HideUI reaches
        // RootPage as its last fallback anyway.
        m_customReturnPage = (value == RootPage ? enumPersonPage.PersonPage_MaxVal : value);
      }
    }

    /// <summary>
    /// Only pageVal is used: it is cast back to a page and closed through HideUI.
    /// </summary>
    public void OnCloseWndAnimationEnd(bool firstCall, float fTimeDelta, int pageVal) {
      HideUI((enumPersonPage)pageVal);
    }

    /// <summary>
    /// Points every NGUI UIStretch and UIAnchor under obj at the UI camera and recomputes them.
    /// GetComponentsInChildren without arguments skips inactive objects, so DoOpenNewPageEnd
    /// activates the page before calling this. Returns silently when obj or the camera is null.
    /// </summary>
    public static void DoWithWndEnable(GameObject obj) {
      if (null == obj) {
        return;
      }

      Camera ui_Camera = IHelp.GetUICamera();
      if (null == ui_Camera) {
        return;
      }

      // ngui同步锚和拉申
      UIStretch[] gos = obj.GetComponentsInChildren<UIStretch>();
      for (int i = 0; i < gos.Length; ++i) {
        gos[i].uiCamera = ui_Camera;
        gos[i].CheckStretch();
      }
      gos = null;

      UIAnchor[] gos2 = obj.GetComponentsInChildren<UIAnchor>();
      for (int i = 0; i < gos2.Length; ++i) {
        gos2[i].uiCamera = ui_Camera;
        gos2[i].CheckAnchor();
      }
      gos2 = null;
    }

    /// <summary>
    /// Calls func only for pages whose UI GameObject currently exists.
    /// </summary>
    public void ForEachExistWnd(DoWith func) {
      Dictionary<enumPersonPage, CWndBase>.Enumerator iter_page = m_dictionary.GetEnumerator();
      while (iter_page.MoveNext()) {
        GameObject gameObj = null;
        gameObj = iter_page.Current.Value.GetUI();
        if (null != gameObj) {
          func.Invoke(iter_page.Current.Value.GetWndPageID(), gameObj);
        }
      }
    }

    public void LogPageError(enumPersonPage page) {
    }

    private bool ChangePage(enumPersonPage destPage) {
      // 1.检测是否需要跳转、合法性
      if (enumPersonPage.PersonPage_MaxVal == destPage) {
        return false;
      }

      // 2.如果界面未初始化,射线检测会报很多NULL相关的异常信息
      Camera ui_Camera = IHelp.GetUICamera();
      if (null == ui_Camera) {
        return false;
      }

      // 3.更新等待打开页面
      m_NeedShowTaskPage = destPage;
      // m_NeedShowTaskPage is updated even when the page is already active, and that case reports
      // success without reopening the page.
      if (m_activePage == destPage) {
        return true;
      }

      // 4.更新主场景
      CWndDescription desc = GetDescription(destPage);
      if (desc == null) {
        return false;
      }
      // Switching to a main page drops other stacked pages and hides the root page's UI, unless
      // the root page is the destination.
      if (EnumWndType.EnumWndType_Main == desc.pageType) {
        m_ShowWndStack.ChangeMainPage(destPage);
        if (destPage != RootPage) {
          CMiscHelp.SetActive(FindDelayBindWndUI(RootPage), false);
        }
      }
      DoOpenNewPage(destPage);
      return true;
    }
    /// <summary>
    /// An existing UI goes straight to DoOpenNewPageEnd. Otherwise the UI is created and kept
    /// inactive until DoOpenNewPageEnd activates it.
    /// </summary>
    private void DoOpenNewPage(enumPersonPage newPage) {
      if (m_activePage == newPage) {
        return;
      }

      GameObject pageObj = FindDelayBindWndUI(newPage);
      if (null != pageObj) {
        DoOpenNewPageEnd(newPage);
        return;
      }

      GameObject obj = GetInstance().CreateDelayBindWnd(newPage);
      CMiscHelp.SetActive(obj, false);
      DoOpenNewPageEnd(newPage);
    }
    /// <summary>
    /// Records the previous active page, activates and stacks the new page, then updates the scene
    /// around it: backgrounds, return button, avatar and pet visibility, root scene mask, personal
    /// effect node, broadcast position and signs.
    /// </summary>
    private void DoOpenNewPageEnd(enumPersonPage newPage) {
      // 记住上一次页面
      m_lastActivePage = m_activePage;

      // 在顶端的窗体不能计入全局激活标志
      if (!IsProcessByOwn(newPage)) {
        // Top and Topmost pages open without replacing m_activePage, so HideUI and ChangePage
        // still treat the page beneath as active.
        m_activePage = newPage;
      }
      // Once the custom return page is active again, it has served its purpose and is cleared.
      if (CustomReturnPage == m_activePage) {
        CustomReturnPage = enumPersonPage.PersonPage_MaxVal;
      }

      // 变更活动场景
      GameObject obj = CreateDelayBindWnd(newPage);
      if (null != obj) {
        obj.SetActive(true);
        CWndController.DoWithWndEnable(obj);

        // The show notification and fade-in happen only when the page is newly stacked; Push then
        // re-sorts and reassigns depths in either case.
        if (!m_ShowWndStack.IsExist(newPage)) {
          Notify(newPage, false);
          PlayWndEffect(newPage, false);
        }
        m_ShowWndStack.Push(newPage);
      }

      // 变更活动场景
      bool maskFlag = true;
      CWndDescription desc = GetDescription(newPage);
      if (desc != null) {
        Camera ui_Camera = IHelp.GetUICamera();
        // Only main pages change backgrounds: the entry named by maskName is shown and all others
        // are hidden. The camera object also gets a ShowReturnBtn message that needs no receiver.
        if (null != ui_Camera && EnumWndType.EnumWndType_Main == desc.pageType) {
          Dictionary<string, Transform>.Enumerator iter = m_SceneBGGroup.GetEnumerator();
          while (iter.MoveNext()) {
            CMiscHelp.SetActive(iter.Current.Value, desc.maskName == iter.Current.Key);
          }

          ui_Camera.gameObject.SendMessage("ShowReturnBtn", desc.isShowReturnBtn, SendMessageOptions.DontRequireReceiver);
        }

        // Values other than 0, 1, 4 and 8 leave avatar and pet visibility unchanged.
        switch (desc.isShow3DModel) {
          // 都不显示
          case 0:
            CMiscHelp.SetAvatarVisible(false);
            CMiscHelp.SetPetVisible(false);
            break;

          // 都显示
          case 1:
            CMiscHelp.SetAvatarVisible(true);
            CMiscHelp.SetPetVisible(true);
            break;

          // 显示人物，不显示宠物
          case 4:
            CMiscHelp.SetAvatarVisible(true);
            CMiscHelp.SetPetVisible(false);
            break;

          // 显示宠物，不显示人物
          case 8:
            CMiscHelp.SetAvatarVisible(false);
            CMiscHelp.SetPetVisible(true);
            break;
        }

        // A Scene_2D mask hides RootScene when a main page opens; any other mask type shows it.
        maskFlag = (EnumMaskType.Scene_2D == desc.maskType ? false : true);
      }
      if (desc.pageType == EnumWndType.EnumWndType_Main) {
        CMiscHelp.SetActive(RootScene, maskFlag);
      }

      // 更新个性化节点
      GameObject persionalNode = FindDelayBindWndUI(enumPersonPage.PersonPage_PersonalEffectWnd);
      // The personal effect page's UI is shown only at high quality, checked on every page change.
      if (null != persionalNode) {
        persionalNode.SetActive(CAppOSHelp.IsHighQuality());
      }

      // 重置公告位置到默认值
      UnityEngine.Vector3 upParent = UnityEngine.Vector3.zero;
      Vector3 relativeParent = UnityEngine.Vector3.zero;
      // Reads the default broadcast positions and moves the broadcast there on each page change.
      CSystemBroadCast.GetInstance().GetBroadCastPos(ref upParent, ref relativeParent);
      CSystemBroadCast.GetInstance().TryMove(upParent, relativeParent);

      // 更新标志的状态
      CSignsManager.GetInstance().RefreshSigns();
    }

    /// <summary>
    /// Returns null for pages that are not registered or that map to null.
    /// </summary>
    private CWndBase FindDelayBindWnd(enumPersonPage page) {
      CWndBase wndBase = null;
      if (m_dictionary.TryGetValue(page, out wndBase) && wndBase != null) {
        return wndBase;
      }
      return null;
    }

    private GameObject FindDelayBindWndUI(enumPersonPage page) {
      CWndBase wndBase = FindDelayBindWnd(page);
      return (wndBase != null ? wndBase.GetUI() : null);
    }

    /// <summary>
    /// The hide notification is sent before DestroyUI, so receivers still see the live object.
    /// Returns false for unregistered pages.
    /// </summary>
    private bool DestroyDelayWnd(enumPersonPage page) {
      CWndBase wndBase = FindDelayBindWnd(page);
      if (wndBase != null) {
        Notify(page, true);
        wndBase.DestroyUI();
        return true;
      }
      return false;
    }

    // 返回配置中wndType值
    private EnumWndType GetWndTypeSafe(enumPersonPage page) {
      CWndDescription desc = GetInstance().GetDescription(page);
      return (desc != null ? desc.pageType : EnumWndType.EnumWndType_None);
    }
    /// <summary>
    /// Pages without a description count as EnumWndType_None, so they are neither Top nor Topmost.
    /// </summary>
    private bool IsProcessByOwn(enumPersonPage page) {
      EnumWndType type = GetWndTypeSafe(page);
      return (EnumWndType.EnumWndType_Top == type || EnumWndType.EnumWndType_Topmost == type);
    }

    // 通知页面显示或隐藏
    public bool Notify(enumPersonPage destPage, bool isHide) {
      return Notify(FindDelayBindWndUI(destPage), isHide);
    }
    /// <summary>
    /// Delivers the event through two channels: a SendMessage to the object's scripts, then a
    /// direct call on the IMonoBase found for its transform. Returns false only for a null object.
    /// </summary>
    public bool Notify(GameObject destObj, bool isHide) {
      if (null == destObj) {
        return false;
      } else if (isHide) {
        destObj.SendMessage("OnPageHide", SendMessageOptions.DontRequireReceiver);

        IMonoBase mono = CMonoManager.FindMono(destObj.transform);
        if (null != mono) {
          mono.OnPageHide();
        }
      }
      else {
        destObj.SendMessage("OnPageShow", SendMessageOptions.DontRequireReceiver);

        IMonoBase mono = CMonoManager.FindMono(destObj.transform);
        if (null != mono) {
          mono.OnPageShow();
        }
      }
      return true;
    }

    // 切换标签打开页面动画
    private bool PlayWndEffect(enumPersonPage destPage, bool isHide) {
      // Returns false when the page has no animation roots, which lets ClearInternal close it
      // immediately. The fade-out call is also given the page.
      CWndBase wndBase = FindDelayBindWnd(destPage);
      List<GameObject> animationList = (wndBase != null ? wndBase.GetAnimationRoot() : null);
      int animationCount = (animationList != null ? animationList.Count : 0);
      if (animationCount <= 0) {
        return false;
      }

      if (isHide) {
        for (int index = 0; index < animationCount; ++index) {
          CMiscHelp.PlayUIFadeOutAnim(animationList[index], destPage);
        }
      }
      else {
        for (int index = 0; index < animationCount; ++index) {
          CMiscHelp.PlayUIFadeInAnim(animationList[index]);
        }
      }
      return true;
    }

    // 构造
    private CWndController() {
      // 相关首选实例
      m_dictionary = new Dictionary<enumPersonPage, CWndBase>();
      // Each page ID in CWndConfig's WndIDList becomes one CWndBase. PersonPage_MaxVal is skipped
      // because it means "no page" throughout the controller, and keys of one collection are
      // unique, so Add cannot meet a duplicate.
      Dictionary<int, CDataProperty>.KeyCollection keyCollection = CWndConfig.GetInstance().WndIDList;
      Dictionary<int, CDataProperty>.KeyCollection.Enumerator iter_key = keyCollection.GetEnumerator();
      while (iter_key.MoveNext()) {
        // 构造UI模块实例
        enumPersonPage page = (enumPersonPage)iter_key.Current;
        if (enumPersonPage.PersonPage_MaxVal != page) {
          CWndBase wnd = new CWndBase(page);
          m_dictionary.Add(page, wnd);
        }
      }

      m_lastActivePage = enumPersonPage.PersonPage_MaxVal;
      m_activePage = enumPersonPage.PersonPage_MaxVal;
      m_NeedShowTaskPage = enumPersonPage.PersonPage_MaxVal;

      m_ShowWndStack = new UIWndStack();

      m_rootPage = enumPersonPage.PersonPage_MaxVal;
      m_customReturnPage = enumPersonPage.PersonPage_MaxVal;
      m_SceneBGGroup = new Dictionary<string, Transform>();
    }
  }
}
