/*
 * Runs a character shop page that shows every character as a preview in a horizontal carousel
 * centred on the current index, lets the player page through it, and select, buy with coins or
 * restore characters. Awake builds all previews once. The Previous and Next handlers then move,
 * scale and fade them through GetPosition and GetScale, and call SetChar to choose which select or
 * buy button shows. The totalChar field caps navigation and is raised to Data.totalChar once the
 * premium bundle is known to be owned. A purchase reaches this page through the
 * StoreEvents.OnItemPurchased callback that Awake subscribes.
 */
using Soomla.Analytics;

using UnityEngine;
using UnityEngine.UI;
using Soomla;
using Soomla.Store;

public class CharPage : MonoBehaviour {
    public GameObject charPreviewPrefab;
    public GameObject premiumPagePrefab;
    public GameObject premiumUnlockedPagePrefab;
    public GameObject effectBlinkPrefab;

    /// <summary>
    /// Half the visible width in the same units as a world x position times 100, so the edge tests
    /// can compare one against the other.
    /// </summary>
    float cameraHalfWidth;

	GameObject[] charPreviewList;
	int currentCharId;
	Transform buttonPrevious;
	Transform buttonNext;
    GameObject premiumPage;
	GameObject premiumUnlockedPage;
    GameObject effectBlink;

	/// <summary>
	/// Highest index the player can page to: Data.totalChar without premium, or three less, which
	/// hides the last three entries. For example, with Data.totalChar = 10 the indices run 0..10,
	/// and 8, 9 and 10 stay unreachable until premium is owned.
	/// </summary>
	int totalChar;

	void Awake () {
		cameraHalfWidth = Camera.main.orthographicSize * Camera.main.aspect * 100f;
		currentCharId = Data.GetSelectedChar ();
		// Must be set before the button checks below and before SetChar, which rely on it as the
		// upper bound.
		totalChar = Data.IsPremiumPurchased () ? Data.totalChar : Data.totalChar - 3;

		buttonPrevious = transform.FindChild ("ButtonPrevious");
		buttonNext = transform.FindChild ("ButtonNext");

		transform.FindChild("BoxCoin").FindChild("TextCoinValue").GetComponent<Text>().text = Data.GetCoin().ToString();

		// Both paging buttons use press-and-hold polling instead of onClick, so holding a button
		// keeps stepping.
		transform.FindChild ("ButtonPrevious").GetComponent<PointerEvent> ().onDown = OnDownPageButtons;
		transform.FindChild ("ButtonNext").GetComponent<PointerEvent> ().onDown = OnDownPageButtons;

		transform.FindChild ("ButtonSelect").GetComponent<Button> ().onClick.AddListener (OnClickSelect);
		transform.FindChild ("ButtonBuy650").GetComponent<Button> ().onClick.AddListener (OnClickBuy650);
		transform.FindChild ("ButtonBuy1500").GetComponent<Button> ().onClick.AddListener (OnClickBuy1500);
		transform.FindChild ("ButtonBuy3500").GetComponent<Button> ().onClick.AddListener (OnClickBuy3500);
		transform.FindChild ("ButtonPremium").GetComponent<Button> ().onClick.AddListener (OpenPremiumPage);
		transform.FindChild ("ButtonRestore").GetComponent<Button> ().onClick.AddListener (OnClickRestore);
        transform.FindChild("RestoreOutput").gameObject.SetActive(false);

		if (currentCharId <= 0) {
			transform.FindChild ("ButtonPrevious").GetComponent<Button> ().gameObject.SetActive(false);
		}

		if (currentCharId >= totalChar) {
			transform.FindChild("ButtonNext").GetComponent<Button>().gameObject.SetActive(false);
		}

		// Starts disabled; SetChar sets the real state at the end of Awake.
		transform.FindChild ("ButtonSelect").GetComponent<Button> ().interactable = false;

		// One slot per index 0..Data.totalChar inclusive, so premium previews exist from the start
		// and are only shown or hidden later.
		charPreviewList = new GameObject[Data.totalChar + 1];
		for (int i = 0; i <= Data.totalChar; i++) {
			AddChar (i);
		}

		if (Data.IsPremiumPurchased ()) {
			for (int i = Data.totalChar - 2; i <= Data.totalChar; i++) {
				charPreviewList[i].SetActive(true);
			}
		} else {
			for (int i = Data.totalChar - 2; i <= Data.totalChar; i++) {
				charPreviewList[i].SetActive(false);      
			}
		}

		// Previews must exist before this, because SetChar may call Select on the preview at the
		// current index.
		SetChar ();

		StoreEvents.OnItemPurchased += PurchaseSucceededEvent;
	}

	void OnDownPageButtons(GameObject obj) {
		// Cancels first so repeated presses do not stack several polling loops.
		CancelInvoke ("CheckButtons"); 
		// Polls at once and then every 0.18 s; each poll takes one step for as long as a button
		// reports pressed.
		InvokeRepeating ("CheckButtons", 0.0f, 0.18f);
	}

	void CheckButtons() {
		if (buttonPrevious.GetComponent<PointerEvent> ().pressed) {
			OnClickPrevious ();
			Audio.PlaySfx ("SfxSelectChar");
		}

		else if (buttonNext.GetComponent<PointerEvent> ().pressed) {
			OnClickNext ();
			Audio.PlaySfx ("SfxSelectChar");
		}
	}

	void OnClickPrevious() {
		// Every preview is re-laid out from its offset i - currentCharId, so the carousel shifts
		// by one slot.
		currentCharId--;

		for (int i = totalChar; i >= 0; i--) {
			Vector3 oldPos = charPreviewList [i].transform.position;
			Vector3 newPos = GetPosition(i - currentCharId);
			Vector3 newScale = GetScale(i - currentCharId);
			float halfWidth = 325f * newScale.x;

			iTween.MoveTo(charPreviewList[i], newPos, 0.3f);
			iTween.ScaleTo(charPreviewList[i], newScale, 0.3f);

			// Fades in a preview whose left edge was past the left screen edge and is now inside
			// it; oldPos is in world units, hence the same times-100 scaling.
			if (oldPos.x * 100f - halfWidth < -cameraHalfWidth && newPos.x * 100f - halfWidth > -cameraHalfWidth) {
				charPreviewList[i].GetComponent<UITween>().FadeTo(1f, 0.3f);
			}

			// Fades out any preview whose right edge would end up beyond the right screen edge.
			if (newPos.x * 100f + halfWidth > cameraHalfWidth) {
				charPreviewList[i].GetComponent<UITween>().FadeTo(0f, 0.3f);
			}
		}

		buttonNext.GetComponent<Button> ().gameObject.SetActive (true);

		if (currentCharId <= 0) {
			buttonPrevious.GetComponent<Button> ().gameObject.SetActive (false);
			// Clears the pressed flag at the first index so CheckButtons stops stepping past the
			// start.
			buttonPrevious.GetComponent<PointerEvent> ().pressed = false;
		}

		SetChar ();
	}

	void OnClickNext() {
		currentCharId++;

		for (int i = 0; i <= totalChar; i++) {
			Vector3 oldPos = charPreviewList [i].transform.position;
			Vector3 newPos = GetPosition(i - currentCharId);
			Vector3 newScale = GetScale(i - currentCharId);
			float halfWidth = 325f * newScale.x;

			iTween.MoveTo(charPreviewList[i], newPos, 0.3f);
			iTween.ScaleTo (charPreviewList [i], GetScale (i - currentCharId), 0.3f);

			// Mirror of the Previous case: fades in a preview whose right edge moves back inside
			// the screen and fades out those pushed past the left edge.
			if (oldPos.x * 100f + halfWidth > cameraHalfWidth && newPos.x * 100f + halfWidth < cameraHalfWidth) {
				charPreviewList[i].GetComponent<UITween>().FadeTo(1f, 0.3f);
			}

			if (newPos.x * 100f - halfWidth < -cameraHalfWidth) {
				charPreviewList[i].GetComponent<UITween>().FadeTo(0f, 0.3f);
			}   
		}

		buttonPrevious.GetComponent<Button> ().gameObject.SetActive (true);

		if (currentCharId >= totalChar) {
			buttonNext.GetComponent<Button> ().gameObject.SetActive (false);
			// Clears the pressed flag at the last reachable index so the polling loop stops
			// stepping.
			buttonNext.GetComponent<PointerEvent> ().pressed = false;
		}

		SetChar ();
	}

	void SetChar() {
		// Three states: the saved selection (Select shown but disabled), unlocked (Select enabled)
		// or locked (one buy button matching the cost).
		if (currentCharId == Data.GetSelectedChar ()) {
			charPreviewList [currentCharId].GetComponent<CharPreview> ().Select ();

			transform.FindChild ("ButtonSelect").gameObject.SetActive (true);
			transform.FindChild ("ButtonBuy650").gameObject.SetActive (false);
			transform.FindChild ("ButtonBuy1500").gameObject.SetActive (false);
			transform.FindChild ("ButtonBuy3500").gameObject.SetActive (false);

			transform.FindChild ("ButtonSelect").GetComponent<Button> ().interactable = false;
		} 

		else if (Data.CharUnlocked (currentCharId)) {
			transform.FindChild ("ButtonSelect").gameObject.SetActive (true);
			transform.FindChild ("ButtonBuy650").gameObject.SetActive (false);
			transform.FindChild ("ButtonBuy1500").gameObject.SetActive (false);
			transform.FindChild ("ButtonBuy3500").gameObject.SetActive (false);

			transform.FindChild ("ButtonSelect").GetComponent<Button> ().interactable = true;
		} 

		else {
			transform.FindChild("ButtonSelect").gameObject.SetActive(false);

			// Only costs of 650, 1500 and 3500 match a branch; any other cost shows no buy button
			// and leaves the buy buttons as they were.
			if (CharPreview.cost [currentCharId] == 650) {
				transform.FindChild("ButtonBuy650").gameObject.SetActive(true);
				transform.FindChild("ButtonBuy1500").gameObject.SetActive(false);
				transform.FindChild("ButtonBuy3500").gameObject.SetActive(false);

				// The button shows even when the player cannot afford it, but it only responds
				// once coins reach the cost.
				transform.FindChild("ButtonBuy650").GetComponent<Button>().interactable = Data.GetCoin () >= 650;
			} 

			else if (CharPreview.cost [currentCharId] == 1500) {
				transform.FindChild("ButtonBuy650").gameObject.SetActive(false);
				transform.FindChild("ButtonBuy1500").gameObject.SetActive(true);
				transform.FindChild("ButtonBuy3500").gameObject.SetActive(false);

				transform.FindChild("ButtonBuy1500").GetComponent<Button>().interactable = Data.GetCoin () >= 1500;
			} 

			else if (CharPreview.cost [currentCharId] == 3500) {
				transform.FindChild("ButtonBuy650").gameObject.SetActive(false);
				transform.FindChild("ButtonBuy1500").gameObject.SetActive(false);
				transform.FindChild("ButtonBuy3500").gameObject.SetActive(true);

				transform.FindChild("ButtonBuy3500").GetComponent<Button>().interactable = Data.GetCoin () >= 3500;
			}   
		}
	}

	void OnClickBuy650() {
		int cost = 650;
		// Hidden at once so the same purchase cannot be triggered again while the coin counter
		// animates.
		transform.FindChild("ButtonBuy650").gameObject.SetActive(false);

		// The balance is read before SpendCoin, so the counter animates from the old value down to
		// old minus cost.
		transform.FindChild("BoxCoin").FindChild("TextCoinValue").GetComponent<NumberAnimator>().Initialize(Data.GetCoin(), Data.GetCoin() - cost, 1f, 0.5f);
		Data.SpendCoin(cost);

		BuyChar();
	}

	void OnClickBuy1500() {
		int cost = 1500;
		transform.FindChild("ButtonBuy1500").gameObject.SetActive(false);

		transform.FindChild("BoxCoin").FindChild("TextCoinValue").GetComponent<NumberAnimator>().Initialize(Data.GetCoin(), Data.GetCoin() - cost, 1f, 0.5f);
		Data.SpendCoin(cost);

		// Spending happens before BuyChar, which unlocks and saves.
		BuyChar();
	}

	void OnClickBuy3500() {
		int cost = 3500;
		transform.FindChild("ButtonBuy3500").gameObject.SetActive(false);

		transform.FindChild("BoxCoin").FindChild("TextCoinValue").GetComponent<NumberAnimator>().Initialize(Data.GetCoin(), Data.GetCoin() - cost, 1f, 0.5f);
		Data.SpendCoin(cost);

		BuyChar();
	}

	void BuyChar() {
		// Saved before the UI refresh so the unlock persists even if later steps fail.
		Data.UnlockChar (currentCharId);
		Data.Save ();

		Initiator.analytic.LogEvent(new EventHitBuilder().SetEventCategory("Shop").SetEventAction("Buy Character").SetEventLabel(CharPreview.names[currentCharId]).SetEventValue(1));

		charPreviewList [currentCharId].GetComponent<CharPreview> ().SetStatus ();

		effectBlink = Instantiate (effectBlinkPrefab) as GameObject;
		effectBlink.transform.SetParent (transform, false);

		// With the character now unlocked, SetChar falls through to the unlocked branch and
		// enables Select.
		SetChar ();

		Audio.PlaySfx ("SfxBuyChar");
	}

	void OnClickSelect() {
		Data.SelectChar (currentCharId);
		Data.Save ();
	}

	void OnClickRestore() {
		transform.FindChild ("RestoreOutput").gameObject.SetActive (true);

		// Restores only when premium is not yet recorded and the store reports a positive balance
		// of the bundle item.
		if (!Data.IsPremiumPurchased () && StoreInventory.GetItemBalance ("lorrorix.slr.specialbundle") > 0) {
			Data.PurchasePremium ();

			for (int i = Data.totalChar - 2; i <= Data.totalChar; i++) {
				Data.UnlockChar(i);    
			}

			// Raising the cap lets Next reach the three premium previews.
			totalChar = Data.totalChar;

			for (int i = Data.totalChar - 2; i <= Data.totalChar; i++) {
				charPreviewList[i].SetActive(true);
				// These previews were hidden since Awake, so they are placed again relative to the
				// current index before being shown.
				charPreviewList[i].transform.position = GetPosition(i - currentCharId);
				charPreviewList[i].transform.localScale = GetScale(i - currentCharId);
				// Alpha is reset to 1 first and then cleared again if the preview sits past a
				// screen edge.
				charPreviewList[i].GetComponent<CanvasGroup>().alpha = 1f;
				// The same edge test as in AddChar.
				if (Mathf.Abs(GetPosition(i - currentCharId).x * 100f) + 325f * GetScale(i - currentCharId).x > cameraHalfWidth) {
					charPreviewList[i].GetComponent<CanvasGroup>().alpha = 0f;
				}
				Data.UnlockChar(i);
				charPreviewList[i].GetComponent<CharPreview> ().SetStatus ();
			}

			buttonNext.gameObject.SetActive(true);

			transform.FindChild ("RestoreOutput").FindChild("Text").GetComponent<Text> ().text = "Restore Succeeded";

			Data.Save ();
		} 

		else {
			transform.FindChild ("RestoreOutput").FindChild ("Text").GetComponent<Text> ().text = "Restore Failed";
		}

		// The message hides after 3 seconds whether the restore succeeded or failed.
		Invoke ("HideRestoreOutput", 3f);
	}

	void HideRestoreOutput() {
		transform.FindChild ("RestoreOutput").gameObject.SetActive (false);
	}

	void OpenPremiumPage() {
		premiumPage = Instantiate(premiumPagePrefab) as GameObject;
		premiumPage.transform.SetParent(transform, false);

		// Buying is disabled on the page when premium is already recorded.
		premiumPage.transform.FindChild ("ButtonBuy").GetComponent<Button> ().interactable = !Data.IsPremiumPurchased ();

		premiumPage.transform.FindChild("ButtonBuy").GetComponent<Button>().onClick.AddListener (OnClickBuyPremium);
		premiumPage.transform.FindChild("ButtonClose").GetComponent<Button>().onClick.AddListener (ClosePremiumPage);

		Audio.PlaySfx ("SfxClick"); 
	}

	void ClosePremiumPage() {
		DestroyObject(premiumPage);
		Audio.PlaySfx ("SfxClick");   
	}

	void OnClickBuyPremium() {
		// Only starts the purchase; the result arrives later through PurchaseSucceededEvent.
		StoreInventory.BuyItem ("lorrorix.slr.specialbundle");
		Audio.PlaySfx ("SfxClick");
	}

	void PurchaseSucceededEvent (VirtualItem virtualItem, string message) {
		// Every purchased store item raises this event, so anything but the premium bundle is
		// ignored.
		if (virtualItem == null || virtualItem.ItemId != "lorrorix.slr.specialbundle") {
			return;
		}

		Data.PurchasePremium ();
		OpenUnlockedPremiumPage ();
		// Destroys the purchase page that OpenPremiumPage stored in premiumPage.
		ClosePremiumPage ();
	}

	void OpenUnlockedPremiumPage() {
		premiumUnlockedPage = Instantiate (premiumUnlockedPagePrefab) as GameObject;
		premiumUnlockedPage.transform.SetParent (transform, false);

		premiumUnlockedPage.transform.FindChild("ButtonClose").GetComponent<Button>().onClick.AddListener (ClosePremiumUnlockedPage);

		Audio.PlaySfx ("SfxUnlockPremium");
	}

	void ClosePremiumUnlockedPage() {
		DestroyObject(premiumUnlockedPage);
		Audio.PlaySfx ("SfxClick");

		// Premium previews are revealed only when the unlocked page is closed, with the same steps
		// as a restore.
		totalChar = Data.totalChar;

		for (int i = Data.totalChar - 2; i <= Data.totalChar; i++) {
			Data.UnlockChar(i);  

			Vector3 pos = GetPosition(i - currentCharId) * 100f;
			Vector3 scale = GetScale(i - currentCharId);
			float halfWidth = 325f * scale.x;

			charPreviewList [i].SetActive (true);
			charPreviewList [i].transform.position = GetPosition (i - currentCharId);
			charPreviewList [i].transform.localScale = GetScale (i - currentCharId);
			charPreviewList [i].GetComponent<CanvasGroup> ().alpha = 1f;
			charPreviewList [i].GetComponent<CharPreview> ().SetStatus ();

			// Hides the preview when either edge falls outside the visible width; pos is already
			// scaled by 100 to match cameraHalfWidth.
			if (pos.x - halfWidth < -cameraHalfWidth || pos.x + halfWidth > cameraHalfWidth) {
				charPreviewList [i].GetComponent<CanvasGroup> ().alpha = 0f;  
			}
		}

		buttonNext.gameObject.SetActive (true);
	}

	void AddChar(int index) {
		// Position is scaled to screen units for the edge test, while the transform itself is
		// given the unscaled world position.
		Vector3 position = GetPosition(index - currentCharId) * 100f;
		Vector3 scale = GetScale(index - currentCharId);
		float halfWidth = 325f * scale.x;

		charPreviewList[index] = Instantiate(charPreviewPrefab) as GameObject;
		charPreviewList[index].transform.SetParent(transform, false);
		charPreviewList[index].transform.position = GetPosition(index - currentCharId);
		charPreviewList[index].transform.localScale = scale;
		charPreviewList[index].GetComponent<CharPreview>().Set(index);

		// Example: a camera half-width of 888.9 and offset 2 give x = 800 with half-width 0.3 ×
		// 325 = 97.5; 897.5 exceeds 888.9, so the preview starts invisible.
		if (position.x - halfWidth < -cameraHalfWidth || position.x + halfWidth > cameraHalfWidth) {
			charPreviewList[index].GetComponent<CanvasGroup>().alpha = 0f;
		}
	}

	/// <summary>
	/// Maps an offset from the centre to a world position: 0 at the centre, ±1 at ±5.15, ±2 at ±8,
	/// and every further step 2.4 farther out, so -3 gives -10.4 and 3 gives 10.4.
	/// </summary>
	Vector3 GetPosition(int displayPosition) {
		if (displayPosition == 0) {
			return new Vector3 (0.00f, 1f, 90f);
		} 

		else if (displayPosition < 0) {
			if (displayPosition == -1) {
				return new Vector3 (-5.15f, 1f, 90f);
			}
			return new Vector3 (-8f + (displayPosition + 2) * 2.4f, 1f, 90f);
		} 

		else if (displayPosition == 1) {
			return new Vector3 (5.15f, 1f, 90f);
		}

		return new Vector3 (8f + (displayPosition - 2) * 2.4f, 1f, 90f);
	}

	/// <summary>
	/// Full size at the centre, 0.45 for the direct neighbours and 0.3 for every other offset.
	/// </summary>
	Vector3 GetScale(int displayPosition) {
		if (displayPosition == 0) {
			return new Vector3 (1f, 1f, 1f);
		} 

		else if (displayPosition == -1 || displayPosition == 1) {
			return new Vector3 (0.45f, 0.45f, 1f);
		}

		return new Vector3 (0.3f, 0.3f, 1f);
	}
}
