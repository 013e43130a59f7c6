/*
 * Drives the title screen. On Awake it initializes shared game state and creates the analytics
 * object. It then scales the title and background to the screen width, wires the buttons, and
 * syncs the mute buttons and background music with the stored mute flags. Button handlers open and
 * close the character and lucky-chance pages as children of the scene Canvas, toggle sound, or
 * start the move to the Game scene. Update polls the next lucky-chance time each frame to enable
 * the button or show a countdown, and quits on Escape.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using System;

public class TitlePage : MonoBehaviour {

    public GameObject loadingScreenPrefab;
    public GameObject charPagePrefab;
    public GameObject luckyChancePagePrefab;
    public GameObject analyticPrefab;

    private Canvas canvas;
    private Transform title;
    private Transform background;
    private GameObject charPage;
    private float cameraHalfWidth;
    private Transform buttonLuckyChance;
    private GameObject luckyChancePageClone;

    private void Awake()
    {
        // Init
        Initiator.Initialize();

        // The analytics object is instantiated on each Awake of this page, and its component is
        // stored in the static field Initiator.analytic.
        Initiator.analytic = (Instantiate(analyticPrefab) as GameObject).GetComponent<GoogleAnalyticsV3>();

        canvas = GameObject.Find("Canvas").GetComponent<Canvas>();

        title = this.transform.FindChild("Title");
        background = this.transform.FindChild("Background");
        // Half the visible world width is the orthographic half-height times the aspect ratio.
        cameraHalfWidth = Camera.main.orthographicSize * Camera.main.aspect;
        // t maps the half-width linearly, with 7.2 giving 0 and 9.6 giving 1; it is not clamped,
        // so narrower or wider screens extrapolate past these ends.
        float t = (2.4f - (9.6f - cameraHalfWidth)) / 2.4f;
        // Title scale runs from 0.85 at t=0 to 1 at t=1, and the background moves from x=-60 to 0;
        // for example, half-width 8.4 gives t=0.5, scale 0.925 and x=-30.
        float size = 0.85f + t * 0.15f;
        title.localScale = new Vector3(size, size, 1);
        background.transform.localPosition = new Vector3(-60 + t * 60, 0, 0);

        this.transform.FindChild("ButtonPlay").GetComponent<Button>().onClick.AddListener(TransitionToGameplay);
        this.transform.FindChild("ButtonChar").GetComponent<Button>().onClick.AddListener(OpenCharPage);
        this.transform.FindChild("ButtonMute").GetComponent<Button>().onClick.AddListener(Mute);
        this.transform.FindChild("ButtonUnmute").GetComponent<Button>().onClick.AddListener(Unmute);
        buttonLuckyChance = this.transform.FindChild("ButtonLuckyChance");
        buttonLuckyChance.GetComponent<Button>().onClick.AddListener(OpenLuckyChancePage);
        // Only one of the two mute buttons is shown: ButtonUnmute while music is on, ButtonMute
        // while it is muted.
        if (!Audio.muteBgm)
        {
            this.transform.FindChild("ButtonMute").GetComponent<Button>().gameObject.SetActive(false);
            this.transform.FindChild("ButtonUnmute").GetComponent<Button>().gameObject.SetActive(true);
        }
        else
        {
            this.transform.FindChild("ButtonMute").GetComponent<Button>().gameObject.SetActive(true);
            this.transform.FindChild("ButtonUnmute").GetComponent<Button>().gameObject.SetActive(false);
        }

        // The AudioSource on this object becomes the shared background track, and its mute state
        // is set from the stored flag.
        var source = GetComponent<AudioSource>();
        Audio.activeBgm = source;
        Audio.activeBgm.mute = Audio.muteBgm;
    }

    private void TransitionToGameplay()
    {
        // Listeners are removed before the delayed load, so further clicks on these four buttons
        // do nothing while Play is pending.
        this.transform.FindChild("ButtonPlay").GetComponent<Button>().onClick.RemoveListener(TransitionToGameplay);
        this.transform.FindChild("ButtonChar").GetComponent<Button>().onClick.RemoveListener(OpenCharPage);
        this.transform.FindChild("ButtonMute").GetComponent<Button>().onClick.RemoveListener(Mute);
        this.transform.FindChild("ButtonUnmute").GetComponent<Button>().onClick.RemoveListener(Unmute);
        // The loading screen is kept on Initiator and marked DontDestroyOnLoad so it survives the
        // Game scene load that Play starts 0.3 seconds later.
        Initiator.loadingScreen = (Instantiate(loadingScreenPrefab) as GameObject);
        DontDestroyOnLoad(Initiator.loadingScreen);
        Invoke("Play", 0.3f);
        Audio.PlaySfx("SfxClick");
    }

    private void Play()
    {
        // Loads the scene named Game with the legacy Application.LoadLevel API, replacing the
        // current scene.
        Application.LoadLevel("Game");
    }

    private void Mute()
    {
        // Inverts both the music and effect flags and applies the music flag to the active track
        // at once; Unmute below does the same inversion and differs only in which button it
        // reveals.
        Audio.muteBgm = !Audio.muteBgm;
        Audio.muteSfx = !Audio.muteSfx;
        Audio.activeBgm.mute = Audio.muteBgm;
        Audio.PlaySfx("SfxClick");
        this.transform.FindChild("ButtonMute").GetComponent<Button>().gameObject.SetActive(false);
        this.transform.FindChild("ButtonUnmute").GetComponent<Button>().gameObject.SetActive(true);
    }

    private void Unmute()
    {
        Audio.muteBgm = !Audio.muteBgm;
        Audio.muteSfx = !Audio.muteSfx;
        Audio.activeBgm.mute = Audio.muteBgm;
        Audio.PlaySfx("SfxClick");
        this.transform.FindChild("ButtonMute").GetComponent<Button>().gameObject.SetActive(true);
        this.transform.FindChild("ButtonUnmute").GetComponent<Button>().gameObject.SetActive(false);
    }

    private void OpenCharPage()
    {
        // Each call creates a new page under the Canvas, with worldPositionStays false keeping its
        // prefab layout; only the latest instance is held in charPage, and both Close and Select
        // destroy it.
        charPage = (Instantiate(charPagePrefab) as GameObject);
        charPage.transform.SetParent(canvas.transform, false);
        charPage.transform.FindChild("ButtonClose").GetComponent<Button>().onClick.AddListener(CloseCharPage);
        charPage.transform.FindChild("ButtonSelect").GetComponent<Button>().onClick.AddListener(CloseCharPage);
        Audio.PlaySfx("SfxClick");
    }

    private void CloseCharPage()
    {
        Destroy(charPage.gameObject);
        Audio.PlaySfx("SfxClick");
    }

    private void OpenLuckyChancePage()
    {
        // Opening the page also resets and saves the next lucky-chance time, which Update reads
        // every frame to decide whether the button is usable.
        luckyChancePageClone = (Instantiate(luckyChancePagePrefab) as GameObject);
        luckyChancePageClone.transform.SetParent(canvas.transform, false);
        luckyChancePageClone.transform.FindChild("ButtonDoubleReward").GetComponent<Button>().onClick.AddListener(ShowVideoAdsDoubleReward);
        luckyChancePageClone.transform.FindChild("ButtonAccept").GetComponent<Button>().onClick.AddListener(CloseLuckyChancePage);
        Audio.PlaySfx("SfxClick");
        Data.ResetNextLuckyChanceTime();
        Data.Save();
    }

    private void CloseLuckyChancePage()
    {
        Destroy(luckyChancePageClone.gameObject);
        Audio.PlaySfx("SfxClick");
    }

    private void ShowVideoAdsDoubleReward()
    {
        AdsorbManager.ShowNeutralAd();
    }

    private void Update()
    {
        // Remaining time until the next lucky chance; zero or negative means it is available now.
        var diff = (Data.GetNextLuckyChanceTime() - DateTime.Now);
        if(diff.TotalSeconds <= 0)
        {
            buttonLuckyChance.GetComponent<Button>().interactable = true;
            buttonLuckyChance.FindChild("Text").gameObject.SetActive(false);
            buttonLuckyChance.FindChild("TextTime").gameObject.SetActive(false);
        }
        else
        {
            buttonLuckyChance.GetComponent<Button>().interactable = false;
            buttonLuckyChance.FindChild("Text").gameObject.SetActive(true);
            buttonLuckyChance.FindChild("TextTime").gameObject.SetActive(true);
            // TimeSpan text such as 01:23:45.6789 is cut to its first 8 characters, giving
            // 01:23:45.
            buttonLuckyChance.FindChild("TextTime").GetComponent<Text>().text = diff.ToString().Substring(0, 8);
        }

        // GetKey is true on every frame the key is held; in Unity, Escape also reports the Android
        // back button.
        if (Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
