// Stand-in for the Unity Ads plug-in, an ad service: not supported on this machine.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isSupported { get { return false; } }

        public static void Initialize(string appId, bool testMode) { }
    }
}
