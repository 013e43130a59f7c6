/*
 * Runs a card-pick bonus screen: three cards flip face up, flip back, shuffle and then wait for a
 * click. The clicked card flips to show a random coin reward. Awake sets the whole opening as a
 * timeline of Invoke calls. Each flip scales a card to zero width, swaps its sprite through
 * MultiSprite while it is flat, then scales it back. The reward is credited through Data and shown
 * by two NumberAnimator counters, and an ad prompt decides which buttons appear and can credit the
 * reward a second time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LuckyChancePage : MonoBehaviour
{
    private int reward;
    /// <summary>
    /// Zero x scale leaves a card edge-on, which is when its sprite is swapped.
    /// </summary>
    private Vector3 minScale = new Vector3(0f, 1f, 1f);
    private Vector3 maxScale = new Vector3(1f, 1f, 1f);
    private Vector3 leftPosition = new Vector3(-4.6f, -0.4f, 0f);
    private Vector3 middlePosition = new Vector3(0f, -0.4f, 0f);
    private Vector3 rightPosition = new Vector3(4.6f, -0.4f, 0f);
    private Vector3 smallScale = new Vector3(0.7f, 0.7f, 1f);
    private Vector3 fullScale = new Vector3(1f, 1f, 1f);
    /// <summary>
    /// Every timeline step is a multiple of this value, while each tween lasts a fixed 0.5 seconds,
    /// so sprite swaps only land on flat cards at the current value.
    /// </summary>
    private float baseTime = 0.5f;
    private GameObject[] cardList;
    private GameObject selectedCard;
    public GameObject effectBlink;

    void Awake()
    {
        cardList = new GameObject[3];
        for (var x = 0; x < cardList.Length; x++) {
            cardList[x] = transform.FindChild("Card" + (x + 1)).gameObject;
        }
        transform.FindChild("BoxInstruction").gameObject.SetActive(false);
        transform.FindChild("ButtonDoubleReward").gameObject.SetActive(false);
        transform.FindChild("ButtonAccept").gameObject.SetActive(false);
        transform.FindChild("TextCoinValue").GetComponent<Text>().text = Data.GetCoin().ToString();
        transform.FindChild("TextCoinIncrement").GetComponent<Text>().text = string.Empty;
        // With baseTime 0.5 the schedule is: 0.5 s shrink, 1.0 s sprites 1 to 3 shown while flat,
        // 2.0 s shrink, 2.5 s sprite 0 shown while flat, 3.5 s gather, 4.0 s spread, 4.5 s clicks
        // enabled.
        Invoke("ScaleDownAll", (baseTime));
        Invoke("ShowCards", (baseTime * 2f));
        Invoke("ScaleDownAll", (baseTime * 4f));
        Invoke("HideCards", (baseTime * 5f));
        Invoke("ShuffleIn", (baseTime * 7f));
        Invoke("ShuffleOut", (baseTime * 8f));
        Invoke("EnableInput", (baseTime * 9f));
    }

    private void ScaleDownAll()
    {
        for (var x = 0; x < cardList.Length; x++) {
            GameObject card = cardList[x];
            iTween.ScaleTo(card, new Hashtable() { {
    				"scale", minScale
                }, {
    				"time", 0.5f
                }, {
    				"easetype", iTween.EaseType.linear
                } });
            // ScaleUpAll starts just as the 0.5 second shrink ends, the same moment ShowCards or
            // HideCards swaps the sprites.
            Invoke("ScaleUpAll", 0.5f);
        }
        Audio.PlaySfx("SfxCard");
    }

    private void ScaleUpAll()
    {
        for (var x = 0; x < cardList.Length; x++) {
            GameObject card = cardList[x];
            iTween.ScaleTo(card, new Hashtable() { {
    				"scale", maxScale
                }, {
    				"time", 0.5f
                }, {
    				"easetype", iTween.EaseType.linear
                } });
        }
    }

    private void ScaleDownSelected()
    {
        // The listeners are removed first, so only the first click counts and later clicks on any
        // card do nothing.
        transform.FindChild("ButtonCard1").GetComponent<Button>().onClick.RemoveListener(OnClickCard1);
        transform.FindChild("ButtonCard2").GetComponent<Button>().onClick.RemoveListener(OnClickCard2);
        transform.FindChild("ButtonCard3").GetComponent<Button>().onClick.RemoveListener(OnClickCard3);
        iTween.ScaleTo(selectedCard, new Hashtable() { {
    				"scale", minScale
                }, {
    				"time", 0.5f
                }, {
    				"easetype", iTween.EaseType.linear
                } });
        Invoke("ScaleUpSelected", 0.5f);
        Audio.PlaySfx("SfxCard");
    }

    private void ScaleUpSelected()
    {
        iTween.ScaleTo(selectedCard, new Hashtable() { {
    				"scale", maxScale
                }, {
    				"time", 0.5f
                }, {
    				"easetype", iTween.EaseType.linear
                } });
        ShowSelectedCard();
    }

    private void ShowCards()
    {
        for (var x = 0; x < cardList.Length; x++) {
            // Cards get sprites 1, 2 and 3 in order, and HideCards returns all of them to sprite
            // 0.
            cardList[x].GetComponent<MultiSprite>().SetSprite(x + 1);
        }
    }

    private void HideCards()
    {
        for (var x = 0; x < cardList.Length; x++) {
            cardList[x].GetComponent<MultiSprite>().SetSprite(0);
        }
    }

    private void ShowSelectedCard()
    {
        // The int overload excludes the upper bound, so rand is 1, 2 or 3 and the reward is 100,
        // 200 or 300. The same number picks the sprite, whichever card was clicked.
        var rand = UnityEngine.Random.Range(1, 4);
        reward = 100 * rand;
        selectedCard.GetComponent<MultiSprite>().SetSprite(rand);
        effectBlink.SetActive(true);
        // Places the blink effect 3.2 units left of the chosen card's x, at height 4.
        effectBlink.transform.position = new Vector3(selectedCard.transform.position.x - 3.2f, 4f, 0f);
        Invoke("ShowButtons", 0.5f);
        Audio.PlaySfx("SfxCardReward");
    }

    private void ShuffleIn()
    {
        // Only the outer cards move toward the middle; the middle card is not moved and only
        // shrinks.
        GameObject card1 = cardList[0];
        iTween.MoveTo(card1, new Hashtable() { {
				"position", middlePosition
                }, {
				"time", 0.5f
                }, {
				"easetype", iTween.EaseType.linear
                } });
        GameObject card3 = cardList[2];
        iTween.MoveTo(card3, new Hashtable() { {
				"position", middlePosition
                }, {
				"time", 0.5f
                }, {
				"easetype", iTween.EaseType.linear
                } });
        for (var x = 0; x < cardList.Length; x++) {
            GameObject card = cardList[x];
            iTween.ScaleTo(card, new Hashtable() { {
    				"scale", smallScale
                }, {
    				"time", 0.5f
                }, {
    				"easetype", iTween.EaseType.linear
                } });
        }
    }

    private void ShuffleOut()
    {
        GameObject card1 = cardList[0];
        iTween.MoveTo(card1, new Hashtable() { {
    				"position", leftPosition
                }, {
    				"time", 0.5f
                }, {
    				"easetype", iTween.EaseType.linear
                } });
        GameObject card3 = cardList[2];
        iTween.MoveTo(card3, new Hashtable() { {
    				"position", rightPosition
                }, {
    				"time", 0.5f
                }, {
    				"easetype", iTween.EaseType.linear
                } });
        for (var x = 0; x < cardList.Length; x++) {
            GameObject card = cardList[x];
            iTween.ScaleTo(card, new Hashtable() { {
    				"scale", fullScale
                }, {
    				"time", 0.5f
                }, {
    				"easetype", iTween.EaseType.linear
                } });
        }
    }

    private void EnableInput()
    {
        transform.FindChild("ButtonCard1").GetComponent<Button>().onClick.AddListener(OnClickCard1);
        transform.FindChild("ButtonCard2").GetComponent<Button>().onClick.AddListener(OnClickCard2);
        transform.FindChild("ButtonCard3").GetComponent<Button>().onClick.AddListener(OnClickCard3);
        transform.FindChild("BoxInstruction").gameObject.SetActive(true);
    }

    private void OnClickCard1()
    {
        selectedCard = cardList[0];
        transform.FindChild("BoxInstruction").gameObject.SetActive(false);
        ScaleDownSelected();
    }

    private void OnClickCard2()
    {
        selectedCard = cardList[1];
        transform.FindChild("BoxInstruction").gameObject.SetActive(false);
        ScaleDownSelected();
    }

    private void OnClickCard3()
    {
        selectedCard = cardList[2];
        transform.FindChild("BoxInstruction").gameObject.SetActive(false);
        ScaleDownSelected();
    }

    private void ShowButtons()
    {
        // Depending on which callback the ad manager runs, this shows both buttons, shows only the
        // accept button, or grants the reward again. AddReward runs right away, so the base reward
        // is credited before any ad outcome.
        AdsorbManager.LoadNeutralAd("Do you want 2x reward?", "Watch ads to continue..", false, () =>
        {
            ShowDoubleRewardButton();
        }, () =>
        {
            SkipDoubleRewardButton();
        }, () =>
        {
            DoubleReward();
        });
        AddReward();
    }

    private void ShowDoubleRewardButton()
    {
        transform.FindChild("ButtonDoubleReward").gameObject.SetActive(true);
        transform.FindChild("ButtonAccept").gameObject.SetActive(true);
    }

    private void SkipDoubleRewardButton()
    {
        transform.FindChild("ButtonAccept").gameObject.SetActive(true);
        // transform.position is in world space, so the button lands at world x 0 whatever its
        // parent's layout.
        transform.FindChild("ButtonAccept").position = new Vector3(0, -4.2f, 0);
    }

    private void HideCoinIncrement()
    {
        transform.FindChild("TextCoinIncrement").GetComponent<Text>().text = string.Empty;
    }

    public void AddReward()
    {
        // Example with reward 200: the increment counts down from +200 to +0 in 25 steps of 8 over
        // 0.5 seconds, after a 1.5 second delay, and is then cleared.
        transform.FindChild("TextCoinIncrement").GetComponent<Text>().text = "+" + reward;
        // Both values come from Data.GetCoin before AddCoin below, so the count starts at the
        // pre-reward total.
        transform.FindChild("TextCoinValue").GetComponent<NumberAnimator>().Initialize(Data.GetCoin(), Data.GetCoin() + reward, 1.5f, 0.5f);
        transform.FindChild("TextCoinIncrement").GetComponent<NumberAnimator>().Initialize(reward, 0, 1.5f, 0.5f, "+", string.Empty, () =>
        {
            HideCoinIncrement();
        });
        Data.AddCoin(reward);
    }

    public void DoubleReward()
    {
        transform.FindChild("ButtonDoubleReward").gameObject.SetActive(false);
        transform.FindChild("ButtonAccept").position = new Vector3(0, -4.2f, 0);
        // Running AddReward a second time credits the same amount again, so the total is twice the
        // card value.
        AddReward();
    }
}
