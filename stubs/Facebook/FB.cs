// Stand-in for the Facebook SDK (Facebook.Unity): Init marks the SDK initialized and calls back.
namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        internal static int initCalls;
        internal static HideUnityDelegate onHideUnity;

        public static bool IsInitialized { get; internal set; }

        /// <summary>
        /// Here Init ignores authResponse and runs onInitComplete at once, while the Facebook SDK
        /// finishes initializing asynchronously.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            initCalls++;
            IsInitialized = true;
            FB.onHideUnity = onHideUnity;
            if (onInitComplete != null)
                onInitComplete();
        }

        internal static void Reset()
        {
            initCalls = 0;
            onHideUnity = null;
            IsInitialized = false;
        }
    }
}
