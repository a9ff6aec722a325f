using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Every scene of the host's table runs for a few seconds without an exception.</summary>
    public class SceneTests : Play
    {
        [Theory]
        [InlineData("Initial Team Select")]
        [InlineData("Lobby")]
        [InlineData("Coin Flip")]
        [InlineData("New Play")]
        public void TheSceneRuns(string scene)
        {
            StartWithClub();
            Engine.BuildScene(scene);
            Assert.Equal(scene, Engine.sceneName);
            Wait(3f);
            Assert.Equal(scene, Engine.sceneName);
        }
    }
}
