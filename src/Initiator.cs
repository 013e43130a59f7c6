/*
 * Runs one-time game setup behind a static flag, so later calls do nothing. It caps the frame
 * rate, loads or creates save data, activates Play Games, sets up the store with StoreAssets and
 * starts ads when the platform supports them.
 */
using UnityEngine;
using Soomla.Store;
using GooglePlayGames;

public class Initiator : MonoBehaviour
{
    private static bool initialized = false;
    private static string unityAppIdAndroid = "YOUR_UNITY_ADS_GAME_ID";
    public static GoogleAnalyticsV3 analytic;
    public static GameObject loadingScreen;

    public static void Initialize()
    {
        if (!initialized) {
            initialized = true;
            Application.targetFrameRate = 60;
            // On a first run, fresh data is written at once.
            if (!Data.HasSaveData()) {
                Data.New();
                Data.Save();
            } else {
                Data.Load();
            }
            PlayGamesPlatform.Activate();
            SoomlaStore.Initialize(new StoreAssets());
			if (UnityEngine.Advertisements.Advertisement.isSupported) {
				UnityEngine.Advertisements.Advertisement.Initialize(unityAppIdAndroid, false);
			} else {
				Debug.Log("Platform not supported");
			}
        }
    }
}
