using UnityEngine;
using Xunit;

namespace ZaldaDor.Tests
{
    [Collection("Engine")]
    public class FoundationTests
    {
        // A scrolling background moves its texture's UV by speed * time each frame and wraps at 1.
        [Fact]
        public void BackgroundScrollWrapsWithFrameTime()
        {
            EngineHost.Reset();
            GameObject bg = new GameObject("bg");
            uiBgUvAnim anim = bg.AddComponent<uiBgUvAnim>();
            anim.fSpeedX = 0.5f;
            anim.fSpeedY = 0.1f;
            EngineHost.Frames(50);
            Rect uv = bg.GetComponent<UITexture>().uvRect;
            Assert.Equal(0.25f, uv.x, 3);
            Assert.Equal(0.25f, uv.y, 3);
            Assert.Equal(1f, uv.width);
        }
    }
}
