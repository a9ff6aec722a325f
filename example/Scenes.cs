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
            table["Now Loading"] = NowLoadingScene;
        }
    }
}
