/*
 * Checks timing against real game scenes: the loading scene's switch to the match, its stall while
 * timeScale is zero, and a scroll speed eased to its end.
 */
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The engine stand-in, through the game's own scripts.</summary>
    public class EngineTests : Play
    {
        [Fact]
        public void NowLoadingLoadsTheMatchAfterItsPauseAndKeepsThePersistentObjects()
        {
            StartWithClub();
            PlayerData pd = Pd;
            Engine.BuildScene("Now Loading");
            // The switch falls between 0.9 and 1.1 seconds in: still loading after 0.9, the match
            // scene after 0.2 more.
            Wait(0.9f);
            Assert.Equal("Now Loading", Engine.sceneName);
            Wait(0.2f);
            Assert.Equal("New Play", Engine.sceneName);
            Assert.True(pd);
            Assert.Same(pd, Pd);
        }

        [Fact]
        public void WaitForSecondsStallsWhileTimeIsStopped()
        {
            StartWithClub();
            Engine.BuildScene("Now Loading");
            Time.timeScale = 0f;
            Wait(3f);
            Assert.Equal("Now Loading", Engine.sceneName);
            Time.timeScale = 1f;
            // The 3 s at timeScale 0 count for nothing, so 1.1 s more reaches the load as in the
            // test above.
            Wait(1.1f);
            Assert.Equal("New Play", Engine.sceneName);
        }

        [Fact]
        public void EaseVelocityTweensTheScrollSpeedToItsEnd()
        {
            Start();
            GameObject go = new GameObject("Mover");
            BackgroundMover mover = go.AddComponent<BackgroundMover>();
            mover.audience = new GameObject("Audience").transform;
            mover.ground = new GameObject("Ground").transform;
            Wait(0.1f);
            mover.EaseVelocity(1f, 8f, LeanTweenType.easeInQuad);
            Wait(0.5f);
            Assert.InRange(mover.velocity, 0.5f, 4f);
            Wait(0.6f);
            Assert.Equal(8f, mover.velocity);
            float z = go.transform.position.z;
            Wait(0.5f);
            // At the eased-to velocity of 8, the test expects half a second to take 8 × 0.5 = 4
            // off z, compared to one decimal place.
            Assert.Equal(z - 4f, go.transform.position.z, 1);
        }
    }
}
