// Stand-in for the Google Play Games plugin: Activate only records that the platform was made active; sign-in goes through UnityEngine.Social's local user.
namespace GooglePlayGames
{
    public static class PlayGamesPlatform
    {
        internal static bool activated;
        internal static int activations;

        public static void Activate()
        {
            activated = true;
            activations++;
        }

        internal static void Reset()
        {
            activated = false;
            activations = 0;
        }
    }
}
