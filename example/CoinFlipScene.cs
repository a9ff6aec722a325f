using UnityEngine;
using UnityEngine.UI;
using static Example.Kit;

namespace Example
{
    internal static partial class Scenes
    {
        private static void CoinFlipScene()
        {
        }
    }
}
