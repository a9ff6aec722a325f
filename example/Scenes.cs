using System;
using System.Collections.Generic;

namespace Example
{
    /// <summary>The scene table: each scene name to the code that creates its objects.</summary>
    internal static partial class Scenes
    {
        internal static void Register(Dictionary<string, Action> table)
        {
            table["Main"] = MainScene;
            table["Initial Team Select"] = InitialTeamSelectScene;
            table["Lobby"] = LobbyScene;
            table["Coin Flip"] = CoinFlipScene;
            table["Now Loading"] = NowLoadingScene;
            table["New Play"] = NewPlayScene;
        }
    }
}
