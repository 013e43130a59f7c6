using UnityEngine;

/// <summary>
/// Bridges Adsorb rewarded-ad events to the game's callbacks. All state is static, so only one
/// pending helper request and one pending neutral request are tracked at a time.
/// </summary>
public class AdsorbManager : MonoBehaviour 
{
	private static System.Action helperAdReadyCallback;
	private static System.Action helperAdUnavailableCallback;
	private static System.Action helperAdDismissedCallback;
	private static System.Action helperAdRewardedCallback;

	private static System.Action neutralAdReadyCallback;
	private static System.Action neutralAdUnavailableCallback;
	private static System.Action neutralAdRewardedCallback;

	private static string helperAdFilterName;
	private static string neutralAdFilterName;

	/// <summary>
	/// Each handler is removed before it is added so that enabling the component again does not
	/// subscribe it twice. Removing a delegate that is not subscribed does nothing. EnterGameScreen
	/// also runs on every enable.
	/// </summary>
	void OnEnable()
	{
		// Unregister our Adsorb helper ad handler delegates.
		AdsorbEvents.adsorbOnHelperRewardedAdReady -= AdsorbOnHelperRewardedAdReady;
		AdsorbEvents.adsorbOnHelperRewardedAdUnavailable -= AdsorbOnHelperRewardedAdUnavailable;
		AdsorbEvents.adsorbOnHelperRewardedAdDismissed -= AdsorbOnHelperRewardedAdDismissed;
		AdsorbEvents.adsorbOnHelperRewardedAdFailed -= AdsorbOnHelperRewardedAdFailed;
		AdsorbEvents.adsorbOnHelperRewardGranted -= AdsorbOnHelperRewardGranted;

		// Unregister our Adsorb neutral ad handler delegates.
		AdsorbEvents.adsorbOnNeutralRewardedAdReady -= AdsorbOnNeutralRewardedAdReady;
		AdsorbEvents.adsorbOnNeutralRewardedAdUnavailable -= AdsorbOnNeutralRewardedAdUnavailable;
		AdsorbEvents.adsorbOnNeutralRewardedAdDismissed -= AdsorbOnNeutralRewardedAdDismissed;
		AdsorbEvents.adsorbOnNeutralRewardedAdFailed -= AdsorbOnNeutralRewardedAdFailed;
		AdsorbEvents.adsorbOnNeutralRewardGranted -= AdsorbOnNeutralRewardGranted;

		// Register our Adsorb helper ad handler delegates.
		AdsorbEvents.adsorbOnHelperRewardedAdReady += AdsorbOnHelperRewardedAdReady;
		AdsorbEvents.adsorbOnHelperRewardedAdUnavailable += AdsorbOnHelperRewardedAdUnavailable;
		AdsorbEvents.adsorbOnHelperRewardedAdDismissed += AdsorbOnHelperRewardedAdDismissed;
		AdsorbEvents.adsorbOnHelperRewardedAdFailed += AdsorbOnHelperRewardedAdFailed;
		AdsorbEvents.adsorbOnHelperRewardGranted += AdsorbOnHelperRewardGranted;

		// Register our Adsorb neutral ad handler delegates.
		AdsorbEvents.adsorbOnNeutralRewardedAdReady += AdsorbOnNeutralRewardedAdReady;
		AdsorbEvents.adsorbOnNeutralRewardedAdUnavailable += AdsorbOnNeutralRewardedAdUnavailable;
		AdsorbEvents.adsorbOnNeutralRewardedAdDismissed += AdsorbOnNeutralRewardedAdDismissed;
		AdsorbEvents.adsorbOnNeutralRewardedAdFailed += AdsorbOnNeutralRewardedAdFailed;
		AdsorbEvents.adsorbOnNeutralRewardGranted += AdsorbOnNeutralRewardGranted;

		// Tell Adsorb Ads we are on a game screen.
		AdsorbAds.EnterGameScreen("main_menu", false);
	}

	/*
	* To use an Adsorb helper ad, load a helper ad via a call to LoadHelperAd(...) and wait for
	* the adsorbOnHelperRewardedAdReady event notification. When the helper ad view is ready, call
	* ShowHelperAd() to show the helper ad.
	*/
	public static void LoadHelperAd(string caption, string text, string reward, string buttonLabel, bool useGameGUI,
		System.Action readyCallback, System.Action unavailableCallback,
		System.Action dismissedCallback, System.Action rewardedCallback)
	{
		// A second load made before the first one reports replaces the first caller's callbacks.
		// The event handlers call every callback without a null check, so none of them may be
		// null.
		AdsorbAds.LoadHelperAd(caption, 
			text, 
			reward, 
			buttonLabel, 
			useGameGUI);
		helperAdReadyCallback = readyCallback;
		helperAdUnavailableCallback = unavailableCallback;
		helperAdDismissedCallback = dismissedCallback;
		helperAdRewardedCallback = rewardedCallback;
	}

	/// <summary>
	/// This uses the filter name saved by the most recent helper ready event, so call it only after
	/// readyCallback has fired.
	/// </summary>
	public static void ShowHelperAd()
	{
		AdsorbAds.ShowHelperAd(null, helperAdFilterName);
	}

	/*
	* To use an Adsorb neutral ad, load a neutral ad via a call to LoadNeutralAd(...) and wait for
	* the adsorbOnNeutralRewardedAdReady event notification. When the neutral ad is ready, call
	* ShowNeutralAd() to show the neutral ad.
	*/
	public static void LoadNeutralAd(string caption, string body, bool useGameGUI,
		System.Action readyCallback, System.Action unavailableCallback,
		System.Action rewardedCallback)
	{
		// No dismissed callback is kept for neutral ads. As with helper ads, a later load replaces
		// the stored callbacks.
		AdsorbAds.LoadNeutralAd(caption, 
			body,
			useGameGUI);
		neutralAdReadyCallback = readyCallback;
		neutralAdUnavailableCallback = unavailableCallback;
		neutralAdRewardedCallback = rewardedCallback;
	}

	/// <summary>
	/// This relies on the filter name saved by the neutral ready event, both for the log and for
	/// the show call.
	/// </summary>
	public static void ShowNeutralAd()
	{
		// Log the network details [optional].
		Debug.Log("Adsorb Example - adsorbOnNeutralRewardedAdReady for filter '" + neutralAdFilterName + 
			"', network: " + AdsorbAds.GetNeutralAdNetworkName(neutralAdFilterName) +
			", type: " + AdsorbAds.GetNeutralAdNetworkType(neutralAdFilterName) +
			", tags: " + AdsorbAds.GetNeutralAdNetworkTags(neutralAdFilterName) +
			", has GUI: " + AdsorbAds.DoesNeutralAdProvideGUI(neutralAdFilterName));

		AdsorbAds.ShowNeutralAd(null, neutralAdFilterName);
	}

	// --------------------------------
	// Adsorb helper ad delegate method.
	// --------------------------------

	public static void AdsorbOnHelperRewardedAdReady(string filterName)
	{
		// This delegate method is called by Adsorb Ads when a rewarded helper 
		// ad is ready to be shown. You can send your own messages and perform your
		// own logic here.
		helperAdFilterName = filterName;
		// The filter name is stored before the callback runs, so the callback may call
		// ShowHelperAd straight away.
		helperAdReadyCallback();
	}

	public static void AdsorbOnHelperRewardedAdUnavailable(string filterName)
	{
		// This delegate method is called by Adsorb Ads when there are no rewarded helper 
		// ads available to show for the specified filter name. 
		// Make sure the Ads Monitor is reporting that the 
		// Adsorb Ads SDK has been initialized and that at least one of your helper filters
		// is reporting that it is ready. You can send your own messages
		// and perform your own logic here.

		Debug.Log("Adsorb Example - adsorbOnHelperRewardedAdUnavailable for filter '" + filterName + "'");
		helperAdUnavailableCallback();
	}

	public static void AdsorbOnHelperRewardedAdDismissed(string filterName)
	{
		// This delegate method is called by Adsorb Ads when a rewarded helper 
		// ad has been dismissed. Typically this message is received when the ad 
		// view is closed and the user has returned to the game and is receiving
		// rewards. You can send your own messages and perform your
		// own logic here.

		Debug.Log("Adsorb Example - adsorbOnHelperRewardedAdDismissed for filter '" + filterName + "'");

		helperAdDismissedCallback();
	}


	public static void AdsorbOnHelperRewardedAdFailed(string filterName)
	{
		// This delegate method is called by Adsorb Ads when a rewarded helper 
		// ad has failed to show. This event should only occur with certain 
		// third-party ads that are being run by your mediation partner. You can 
		// send your own messages and perform your own logic here.

		Debug.Log("Adsorb Example - adsorbOnHelperRewardedAdFailed for filter '" + filterName + "'");

		// A failure to show reaches the game as "unavailable", so the game handles it the same way
		// as having no ad.
		helperAdUnavailableCallback();
	}


	public static void AdsorbOnHelperRewardGranted(string filterName)
	{
		// This delegate method is called by Adsorb Ads when a rewarded helper 
		// ad has finished playing and the user needs to be rewarded for watching it.

		Debug.Log("Adsorb Example - adsorbOnHelperRewardGranted for filter '" + filterName + "'");
		helperAdRewardedCallback();
	}

	// ---------------------------------
	// Adsorb neutral ad delegate methos
	// ---------------------------------

	public static void AdsorbOnNeutralRewardedAdReady(string filterName)
	{
		// This delegate method is called by Adsorb Ads when a rewarded neutral 
		// ad is ready
		neutralAdFilterName = filterName;
		// The filter name is stored first, so the callback may call ShowNeutralAd straight away.
		neutralAdReadyCallback();
	}

	public static void AdsorbOnNeutralRewardedAdUnavailable(string filterName)
	{
		// This delegate method is called by Adsorb Ads when there are no rewarded neutral 
		// ads available to show for the specified filter name. 
		// Make sure the Ads Monitor is reporting that the
		// Adsorb Ads SDK has been initialized and that at least one of your neutral filters
		// is reporting that it is ready.

		Debug.Log("Adsorb Example - adsorbOnNeutralRewardedAdUnavailable for filter '" + filterName + "'");
		neutralAdUnavailableCallback();
	}

	/// <summary>
	/// A neutral dismissal or failure only logs and calls no game callback. After showing, the only
	/// neutral outcome the caller hears about is the reward.
	/// </summary>
	public static void AdsorbOnNeutralRewardedAdDismissed(string filterName)
	{
		// This delegate method is called by Adsorb Ads when a rewarded neutral 
		// ad has been dismissed. Typically this message is received when the ad 
		// view is closed and the user has returned to the game. You can send your 
		// own messages and perform your own logic here.

		Debug.Log("Adsorb Example - adsorbOnNeutralRewardedAdDismissed for filter '" + filterName + "'");
	}


	public static void AdsorbOnNeutralRewardedAdFailed(string filterName)
	{
		// This delegate method is called by Adsorb Ads when a rewarded neutral 
		// ad has failed to show. This event should only occur with certain 
		// third-party ads that are being run by your mediation partner. You can send 
		// your own messages and perform your own logic here.

		Debug.Log("Adsorb Example - adsorbOnNeutralRewardedAdFailed for filter '" + filterName + "'");
	}


	public static void AdsorbOnNeutralRewardGranted(string filterName)
	{
		// This delegate method is called by Adsorb Ads when a rewarded neutral 
		// ad has finished playing and the user needs to be rewarded for watching it.

		Debug.Log("Adsorb Example - adsorbOnNeutralRewardGranted for filter '" + filterName + "'");
		neutralAdRewardedCallback();
	}
}
