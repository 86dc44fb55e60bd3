using UnityEngine;
using Xunit;

namespace ZaldaDor.Tests
{
    /// <summary>
    /// The root's tick from the start scene (the core managers' jobs are walked from the windows in later parts).
    /// </summary>
    [Collection("Engine")]
    public class CoreTests
    {
        public CoreTests()
        {
            EngineHost.Reset();
        }

        [Fact]
        public void StartSceneScriptTicksTheWholeLogicTreeEachFrame()
        {
            // logicRoot/logoState: the start scene's script that ticks CRoot each frame.
            new GameObject("logicRoot").AddComponent<logoState>();
            bool fired = false;
            IHelp.GetEventManager().PushOnce(0f, (first, delta, data) => fired = true);
            float root = CRoot.GetInstance().Tell();
            EngineHost.Frame();
            Assert.Equal(root + Time.deltaTime, CRoot.GetInstance().Tell(), 3);
            Assert.True(fired);
        }
    }
}
