using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ZaldaDor.Framework.Localization;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Resource;

namespace ZaldaDor.Tests
{
    [Collection("Engine")]
    public class FrameworkTests
    {
        public FrameworkTests()
        {
            EngineHost.Reset();
        }

        [Fact]
        public void ResourceServiceReadsATextFileOfData()
        {
            string path = CLocalizationManager.GetLocalizePath("text/textItem");
            TextAsset text = IResourceManager.GetInstance().CreateResource(path) as TextAsset;
            Assert.NotNull(text);
            Assert.Contains("msgbox_title_default", text.text);
            Assert.Equal(enumResState.enumResState_InMemory, IResourceManager.GetInstance().GetResState(path));
        }

        // The logic tree's pass shows each box in the message box window; its buttons answer.
        [Fact]
        public void MessageBoxIsPushedConfirmedAndCancelled()
        {
            CScenes.Register();
            new GameObject("Camera").AddComponent<UICamera>();
            List<bool> results = new List<bool>();
            CMsgBoxControl box = CMsgBoxControl.GetInstance();
            while (null != box.GetHead())
            {
                box.CloseMsgBox();
            }
            box.Push(enumMsgBoxType.enumMsgBox_ConfirmCancel, "first", (bool ok, CDataArray data) => results.Add(ok), null);
            box.Push(enumMsgBoxType.enumMsgBox_ConfirmCancel, "second", (bool ok, CDataArray data) => results.Add(ok), null);
            const string Wnd = "Camera/wnd_MessageBox/uiRootMin/uiRoot/";

            CRoot.GetInstance().OnTick(0.1f);
            Assert.Equal("提示", EngineHost.Find(Wnd + "title").GetComponent<UILabel>().text);
            Assert.Equal("first", EngineHost.Find(Wnd + "content").GetComponent<UILabel>().text);
            UICamera.Click(EngineHost.Find(Wnd + "Button/btnOK"));
            CRoot.GetInstance().OnTick(0.1f);
            Assert.Equal("second", EngineHost.Find(Wnd + "content").GetComponent<UILabel>().text);
            UICamera.Click(EngineHost.Find(Wnd + "Button/btnClose"));

            Assert.Equal(new List<bool> { true, false }, results);
            Assert.False(box.IsMsgBoxActive());
        }

        // The root's event timers on its ticks, the timer manager's on the game controller's frames.
        [Fact]
        public void TimerFiresAfterItsDelay()
        {
            int fired = 0, timed = 0;
            CRoot.GetInstance().GetEventManager().PushOnce(0.5f, (bool first, float delta, int user) => fired++);
            new GameObject("GameController").AddComponent<CGameController>();
            // One that kills itself as it fires leaves the next one running.
            int self = 0;
            self = CTimerManager.GetInstance().CreateTimer(0.5f, () => CTimerManager.GetInstance().KillTimer(self), 1);
            CTimerManager.GetInstance().CreateTimer(0.5f, () => timed++, 1);
            for (int i = 0; i < 4; ++i)
            {
                CRoot.GetInstance().OnTick(0.1f);
            }
            EngineHost.Frames(9);
            Assert.Equal(0, fired + timed);
            CRoot.GetInstance().OnTick(0.2f);
            CRoot.GetInstance().OnTick(0.2f);
            EngineHost.Frames(2);
            Assert.Equal(2, fired + timed);
        }

        [Fact]
        public void ListViewIsFilledWithRowsAndScrolled()
        {
            DMListView list = ClippedList("Prefab/testRow");
            list.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
            list.SetCount(10);

            Assert.Equal(10, list.GetCount());
            // The clip's top (50) plus the five rows of 100 above row 5.
            list.MoveToIndex(5);
            Assert.Equal(550f, list.transform.Find("Controler").localPosition.y);
            // Rows deleted or removed above the chosen one leave that one chosen: choosing none turns it off.
            Transform chosen = list.GetChild(5);
            list.SetActive(5);
            Assert.True(list.Delete(0));
            list.RemoveRange(0, 2);
            list.SetActive(-1);
            Assert.False(chosen.GetComponent<DMListViewItem>().IsActive());
            UnityEngine.Object.Destroy(list.gameObject);
        }

        // A list scrolled before its Start still lays out the rows it gets later; a pooled list makes only the rows in
        // sight, on any screen, yet scrolls to any row of its data; a list without a row template makes no rows, pooled or not.
        [Fact]
        public void ListViewScrollsBeforeStartAndPastItsPool()
        {
            DMListView list = ClippedList("Prefab/testRow");
            list.MoveToBegin();
            list.SetCount(10);
            list.MoveToIndex(5);
            Assert.Equal(550f, list.transform.Find("Controler").localPosition.y);
            UnityEngine.Object.Destroy(list.gameObject);

            EngineHost.RegisterPrefab("testPooledRow", "testPooledRow:UIMonoInvoker",
                "testPooledRow:UIMonoInvoker.m_ParamNames=DMListViewItem.m_DisactiveLength", "testPooledRow:UIMonoInvoker.m_ParamVals=100");
            list = ClippedList("Prefab/testPooledRow");
            list.isCommonItemList = true;
            list.GenerateItemList(20);
            Assert.Equal(5, list.transform.Find("Controler").childCount);
            list.MoveToIndex(10);
            Assert.Equal(1050f, list.transform.Find("Controler").localPosition.y);
            UnityEngine.Object.Destroy(list.gameObject);
            // On a screen twice as tall, a list stretched on both axes makes rows twice as high: one in sight, and
            // the scroll reaches row 10 (the clip's top, 100, plus ten rows of 200).
            Screen.height = 1280;
            try
            {
                list = ClippedList("Prefab/testPooledRow");
                list.isCommonItemList = true;
                list.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Both);
                list.GenerateItemList(20);
                Assert.Equal(5, list.transform.Find("Controler").childCount);
                list.MoveToIndex(10);
                Assert.Equal(2100f, list.transform.Find("Controler").localPosition.y);
                UnityEngine.Object.Destroy(list.gameObject);
            }
            finally
            {
                Screen.height = 640;
            }

            list = ClippedList(null);
            list.isCommonItemList = true;
            list.GenerateItemList(3);
            Assert.Equal(0, list.GetCount());
            list.isCommonItemList = false;
            list.SetCount(3);
            Assert.Equal(0, list.GetCount());
            UnityEngine.Object.Destroy(list.gameObject);
        }

        // A list view on a panel clipped to 960 x 100, its rows made from the prefab at the path.
        static DMListView ClippedList(string childPath)
        {
            GameObject go = new GameObject("testList");
            go.AddComponent<UIPanel>().clipRange = new Vector4(0f, 0f, 960f, 100f);
            DMListView list = go.AddComponent<DMListView>();
            list.m_childPath = childPath;
            return list;
        }
    }
}
