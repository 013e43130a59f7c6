/*
 * Runs one round. Awake picks a theme and a hero, places them and the UI, and resets GameStats.
 * The first press starts the run; after that, holding stops the hero and releasing resumes it.
 * FixedUpdate scrolls the world while the hero moves and ends the round when the terrain reports a
 * trap. Death leads either to the ad-based second-chance prompts or straight to the summary, which
 * saves a best score, pays coins equal to the score and wires the summary buttons. Four static
 * fields outlive the scene reload and carry theme, hero and score into a second-chance run until a
 * summary exit clears them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Game : MonoBehaviour
{
    public GameObject[] heroPrefabs;
    public GameObject[] themePrefabs;
    public GameObject summaryPrefab;
    public GameObject charPagePrefab;
    public GameObject transitionPrefab;
    public GameObject secondChanceBannerPrefab;
    public Color[] instructionColors;

    private Canvas canvas;
    private GameObject titleScreen;
    private GameObject summary;
    private GameObject secondChanceBanner;
    private GameObject charPage;
    private GameObject theme;
    private Background1 background1;
    private TopPlatform topPlatform;
    private Terrain terrain;
    private Cloud cloud;
    private GameObject hero;

    private Text textScore;
    private GameObject boxInstruction;
    private int setId;
    private int charId;

    private bool moving;
    private int score;
    private bool gameStarted;
    private bool gameover;
    private int sfxScoreId;
    private int secondChanceTime;
    private readonly float speed = 0.17f;

    /// <summary>
    /// These are static, so they keep their values when Replay reloads the Game scene. A -1 in
    /// either id tells Awake to choose again. PlaySecondChance fills them with the finished run's
    /// values.
    /// </summary>
    private static bool isSecondChance;
    private static int startingScore = 0;
    private static int selectedSetId = -1;
    private static int selectedCharId = -1;

    private void Awake()
    {
        // Picks a random theme if is not second chance.
        if (selectedSetId == -1)
        {
            // This index selects from themePrefabs, the instruction box's MultiSprite frames and
            // instructionColors alike. All three need an entry for every value it can return.
            setId = RandomModule.Range(0, 5);
        }
        else
        {
            setId = selectedSetId;
        }

        // Picks hero.
        if (selectedCharId == -1)
        {
            // Selected character 0 is the Random entry of CharPreview.names. It is resolved here
            // to one of the unlocked heroes 1 to totalChar through Data.GetRandomChar.
            if (Data.GetSelectedChar() != 0)
            {
                charId = Data.GetSelectedChar();
            }
            else
            {
                charId = Data.GetRandomChar();
            }

            hero = Instantiate(heroPrefabs[charId]) as GameObject;
        }
        else
        {
            // A second-chance run reuses the hero of the run it continues.
            hero = Instantiate(heroPrefabs[selectedCharId]) as GameObject;
        }

        // Initializes the game.
        canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        // Resets the tile-run state that GameStats keeps in static fields, so a reloaded scene
        // does not inherit the previous run's counts.
        GameStats.Start();
        theme = Instantiate(themePrefabs[setId]) as GameObject;
        background1 = theme.transform.FindChild("Background1").GetComponent<Background1>();
        topPlatform = theme.transform.FindChild("TopPlatform").GetComponent<TopPlatform>();
        terrain = theme.transform.FindChild("Terrain").GetComponent<Terrain>();
        cloud = theme.transform.FindChild("Cloud").GetComponent<Cloud>();
        textScore = GameObject.Find("BoxScore").transform.FindChild("Text").GetComponent<Text>();
        boxInstruction = GameObject.Find("BoxInstruction");
        boxInstruction.GetComponent<MultiSprite>().SetSprite(setId);
        boxInstruction.transform.FindChild("Text").GetComponent<Text>().color = instructionColors[setId];

        // Positions objects at their starting locations.
        float cameraWidth = Camera.main.aspect * Camera.main.orthographicSize;
        // cameraWidth is half the visible width in world units (aspect times orthographic size),
        // so -cameraWidth is the left edge. With a 16:9 view of size 5 it is about 8.89, which
        // puts the terrain at -10.89 and the hero at -7.29.
        topPlatform.transform.position = new Vector2(-cameraWidth, topPlatform.transform.position.y);
        terrain.transform.position = new Vector2(-cameraWidth - 2, terrain.transform.position.y);
        hero.transform.position = new Vector2(-cameraWidth + 1.6f, hero.transform.position.y);

        // Initializes data.
        score = startingScore;
        gameStarted = false;
        moving = false;
        gameover = false;
        textScore.text = score.ToString();

        // Plays background music.
        AudioSource audioSourceBgm = GetComponent<AudioSource>();
        // Audio is given this scene's music source whether or not it plays, so later mute changes
        // can reach it.
        Audio.activeBgm = audioSourceBgm; 

        if (!Audio.muteBgm)
        {
            audioSourceBgm.Play();
        }

        // Destroys the loading screen.
        if (Initiator.loadingScreen != null)
        {
            // The null check covers the case where no loading screen exists.
            Destroy(Initiator.loadingScreen);
        }
    }

    /// <summary>
    /// Footsteps repeat every 0.2 seconds from now. PlaySfxFootstep checks moving itself, so
    /// stopping silences them without cancelling the repeat; only death cancels it.
    /// </summary>
    private void StartGame()
    {
        gameStarted = true;
        moving = true;
        sfxScoreId = 1;
        hero.GetComponent<Hero>().Move();
       boxInstruction.transform.FindChild("Text").GetComponent<Text>().text = "TAP AND HOLD TO STOP";
        InvokeRepeating("PlaySfxFootstep", 0, 0.2f);
    }

    /// <summary>
    /// Loads titlescreen level.
    /// </summary>
    private void Home()
    {
        Application.LoadLevel("TitleScreen");
    }

    /// <summary>
    /// Reloads current level.
    /// </summary>
    private void Replay()
    {
        Application.LoadLevel("Game");
    }

    /// <summary>
    /// Both summary exits first remove all five summary listeners, so further clicks during the
    /// transition start nothing. They then clear the four statics so the next run is a fresh one,
    /// and hand the scene load to the transition as its handler.
    /// </summary>
    private void TransitionToTitleScreen()
    {
        // Removes listener to prevent multiple triggers.
        summary.transform.FindChild("ButtonRetry").GetComponent<Button>().onClick.RemoveListener(TransitionToReplay);
        summary.transform.FindChild("ButtonHome").GetComponent<Button>().onClick.RemoveListener(TransitionToTitleScreen);
        summary.transform.FindChild("ButtonLeaderboard").GetComponent<Button>().onClick.RemoveListener(OpenLeaderboard);
        summary.transform.FindChild("ButtonFavorite").GetComponent<Button>().onClick.RemoveListener(OpenFavorite);
        summary.transform.FindChild("ButtonChar").GetComponent<Button>().onClick.RemoveListener(OpenCharPage);
        isSecondChance = false;
        startingScore = 0;
        selectedSetId = -1;
        selectedCharId = -1;
        GameObject transition = Instantiate(transitionPrefab) as GameObject;
        transition.GetComponent<Transition>().Play(0.2f);
        transition.GetComponent<Transition>().handler = Home;
        Audio.PlaySfx("SfxClick");
    }

    /// <summary>
    /// Same steps as TransitionToTitleScreen, ending in a reload of the Game scene instead.
    /// </summary>
    private void TransitionToReplay()
    {
        // Removes listener to prevent multiple triggers.
        summary.transform.FindChild("ButtonRetry").GetComponent<Button>().onClick.RemoveListener(TransitionToReplay);
        summary.transform.FindChild("ButtonHome").GetComponent<Button>().onClick.RemoveListener(TransitionToTitleScreen);
        summary.transform.FindChild("ButtonLeaderboard").GetComponent<Button>().onClick.RemoveListener(OpenLeaderboard);
        summary.transform.FindChild("ButtonFavorite").GetComponent<Button>().onClick.RemoveListener(OpenFavorite);
        summary.transform.FindChild("ButtonChar").GetComponent<Button>().onClick.RemoveListener(OpenCharPage);
        isSecondChance = false;
        startingScore = 0;
        selectedSetId = -1;
        selectedCharId = -1;
        GameObject transition = Instantiate(transitionPrefab) as GameObject;
        transition.GetComponent<Transition>().Play(0.2f);
        transition.GetComponent<Transition>().handler = Replay;
        Audio.PlaySfx("SfxClick");
    }

    private void HideInstruction()
    {
        GameObject.Find("BoxInstruction").SetActive(false);
    }

    private void PlaySfxFootstep()
    {
        if (moving)
        {
            Audio.PlaySfx("SfxFootstep");
        }
    }

    private void Update()
    {
        // The press that starts the run does not also stop the hero. GetMouseButtonDown is true
        // only in the frame the press began, and that frame is handled here, so the hero keeps
        // walking until the next press.
        if (!gameStarted)
        {
            if (Input.GetMouseButton(0))
            {
                StartGame();
            }
        }
        else if (!gameover)
        {
            // After the start, pressing stops the hero and releasing makes it walk again, matching
            // the instruction text.
            if (Input.GetMouseButtonDown(0))
            {
                moving = false;
                hero.GetComponent<Hero>().Idle();
            }
            else if (Input.GetMouseButtonUp(0))
            {
                moving = true;
                hero.GetComponent<Hero>().Move();
            }

            // Keeps the hero in the sorting order of the tile it stands on.
            hero.GetComponent<Hero>().SetSortOrder(
                terrain.GetCurrentTile().GetComponent<SpriteRenderer>().sortingOrder);
        }
    }

    private void FixedUpdate()
    {
        // Runs at the physics step, so speed is a distance per fixed step rather than per frame.
        if (gameStarted && !gameover)
        {
            if (moving)
            {
                MoveObjects();
            }

            // Traps are checked even while the hero stands still. A hit ends the round once,
            // because gameover keeps this block from running again.
            if (terrain.HitTrap())
            {
                hero.GetComponent<Hero>().Die();
                gameover = true;
                Audio.PlaySfx("SfxHit");
                CancelInvoke("PlaySfxFootstep");
                // iTween fades this object's audio volume and pitch to 0 over 2 seconds.
                iTween.AudioTo(gameObject, 0, 0, 2);
                
                // A second chance is offered at most once per chain of runs, because
                // isSecondChance stays true until a summary exit clears it. It also needs a score
                // of 50 or more; otherwise the summary appears at once.
                if (!isSecondChance && score >= 50)
                {
                    CheckSecondChanceBanner();
                } 
                else
                {
                    ShowSummary();
                }
            }
        }
    }

    /// <summary>
    /// Moves objects.
    /// </summary>
    private void MoveObjects()
    {
        // The far background scrolls at a third of the speed, about 0.057 per step, while
        // everything else moves the full 0.17.
        background1.Move(speed / 3);
        topPlatform.Move(speed);
        terrain.Move(speed);
        cloud.Move(speed);

        // Read before NextTile advances, so it describes the tile the hero has just passed, not
        // the next one.
        bool tileNotNormal = 
            terrain.GetCurrentTile().GetTileType() != Tile.Type.Normal;

        if (terrain.PassCurrentTile(hero.transform))
        {
            terrain.NextTile();

            if (tileNotNormal)
            {
                // Only non-Normal tiles add to the score, and the first such point hides the
                // instruction box.
                score++;
                textScore.text = score.ToString();
                
                if (boxInstruction.activeSelf)
                {
                    boxInstruction.SetActive(false);
                }

                // sfxScoreId counts a streak of scoring tiles from 1 to 5 and wraps, and a Normal
                // tile sets it back to 1. Six scoring tiles in a row give 2, 3, 4, 5, 1, 2.
                sfxScoreId += 1;

                if (sfxScoreId > 5)
                {
                    sfxScoreId = 1;
                }
            }
            else
            {
                sfxScoreId = 1;
            }
        }
    }

    /// <summary>
    /// Gives the helper-ad request four callbacks: its own show call, the neutral-ad second-chance
    /// prompt, ShowSummary and PlaySecondChance.
    /// </summary>
    private void CheckSecondChanceBanner()
    {
        AdsorbManager.LoadHelperAd("Do you want to score more?", "Watch ads to continue", "Continue with last score", "Tap to continue", false, AdsorbManager.ShowHelperAd, CheckSecondChanceBanner2, ShowSummary, PlaySecondChance);
    }

    /// <summary>
    /// The callbacks follow the same order as the coin offer in ShowSummary: a banner to show,
    /// ShowSummary, then PlaySecondChance.
    /// </summary>
    private void CheckSecondChanceBanner2()
    {
        AdsorbManager.LoadNeutralAd("Do you want a second chance?", "Watch ads to continue", false, ShowSecondChanceBanner, ShowSummary, PlaySecondChance);
    }

    /// <summary>
    /// Played second chance mode after completes watching ads.
    /// </summary>
    private void PlaySecondChance()
    {
        // Copies this run's score, theme and hero into the statics and reloads the scene directly,
        // with no transition. Awake reads the values back, and isSecondChance keeps the next death
        // from offering another chance.
        isSecondChance = true;
        startingScore = score;
        selectedSetId = setId;
        selectedCharId = charId;
        Replay();
    }

    /// <summary>
    /// Shows second chance banner.
    /// </summary>
    private void ShowSecondChanceBanner()
    {
        secondChanceBanner = Instantiate(secondChanceBannerPrefab) as GameObject;
        secondChanceBanner.transform.FindChild("ButtonYes").GetComponent<Button>().onClick.AddListener(ShowVideoAdsSecondChance);
        secondChanceBanner.transform.FindChild("ButtonNo").GetComponent<Button>().onClick.AddListener(CloseSecondChanceBanner);
        // Parented with worldPositionStays false so the prefab keeps its canvas layout. It starts
        // fully transparent and fades in over 0.5 seconds.
        secondChanceBanner.transform.SetParent(canvas.transform, false);
        secondChanceBanner.GetComponent<CanvasGroup>().alpha = 0;
        secondChanceBanner.GetComponent<UITween>().FadeTo(1, 0.5f);
    }

    /// <summary>
    /// Show video ads to second chance.
    /// </summary>
    private void ShowVideoAdsSecondChance()
    {
        // The second chance itself arrives through the callback given in CheckSecondChanceBanner2,
        // not from here.
        AdsorbManager.ShowNeutralAd();
    }

    /// <summary>
    /// Closes the second chance banner.
    /// </summary>
    private void CloseSecondChanceBanner()
    {
        // Declining removes the banner and continues to the normal summary.
        Destroy(secondChanceBanner);
        ShowSummary();
    }

    /// <summary>
    /// Shows summary.
    /// </summary>
    private void ShowSummary()
    {
        // Determines if new high score.
        bool newHighScore = false;
        textScore.gameObject.SetActive(false);
        
        // Data holds the best score, and SubmitScore also saves it, so a higher score is stored
        // before the summary reads it back as the best.
        if (score > Data.GetScore())
        {
            Data.SubmitScore(score);
            newHighScore = true;
        }

        // Instantiates summary, sets position, sets texts and listeners.
        summary = Instantiate(summaryPrefab) as GameObject;
        summary.transform.SetParent(canvas.transform, false);
        summary.transform.FindChild("TextScoreValue").GetComponent<Text>().text = score.ToString();
        summary.transform.FindChild("TextBestValue").GetComponent<Text>().text = Data.GetScore().ToString();
        summary.transform.FindChild("TextCoinValue").GetComponent<Text>().text = Data.GetCoin().ToString();
        summary.transform.FindChild("IconNew").gameObject.SetActive(newHighScore);
        summary.transform.FindChild("ButtonRetry").GetComponent<Button>().onClick.AddListener(TransitionToReplay);
        summary.transform.FindChild("ButtonHome").GetComponent<Button>().onClick.AddListener(TransitionToTitleScreen);
        summary.transform.FindChild("ButtonLeaderboard").GetComponent<Button>().onClick.AddListener(OpenLeaderboard);
        summary.transform.FindChild("ButtonFavorite").GetComponent<Button>().onClick.AddListener(OpenFavorite);
        summary.transform.FindChild("ButtonChar").GetComponent<Button>().onClick.AddListener(OpenCharPage);
        summary.GetComponent<UITween>().FadeFrom(0, 0.5f);

        // Shows animation.
        if (score > 0)
        {
            // Coins paid equal the score. Both animators read Data.GetCoin before AddCoin runs.
            // With 300 coins and a score of 12, the total counts from 300 to 312 while the +12
            // label counts down to 0 and HideCoinIncrement clears it. Adding first would start the
            // count at 312.
            summary.transform.FindChild("TextCoinIncrement").GetComponent<Text>().text = "+" + score;
            summary.transform.FindChild("TextCoinValue").GetComponent<NumberAnimator>().Initialize(
                Data.GetCoin(),
                Data.GetCoin() + score,
                1,
                0.5f);
            summary.transform.FindChild("TextCoinIncrement").GetComponent<NumberAnimator>().Initialize(
                score,
                0,
                1,
                1,
                "+",
                string.Empty,
                HideCoinIncrement);
            Data.AddCoin(score);
        }
        else
        {
            // With no score there is nothing to animate, so the increment label is simply emptied.
            summary.transform.FindChild("TextCoinIncrement").GetComponent<Text>().text = string.Empty;
        }

        // Gives player a choice to increase coins.
        AdsorbManager.LoadNeutralAd("Do you want free coins?", "Watch ads to continue..", false, ShowVideoAdsBanner, SkipVideoAdsBanner, IncreaseCoinsSummary);
    }

    /// <summary>
    /// The banner's button plays the ad through ShowVideoAdsSummary.
    /// </summary>
    private void ShowVideoAdsBanner()
    {
        summary.transform.FindChild("VideoAdsBanner").gameObject.SetActive(true);
        summary.transform.FindChild("VideoAdsBanner").FindChild("Button").GetComponent<Button>().onClick.AddListener(ShowVideoAdsSummary);
    }

    /// <summary>
    /// Hides the banner, resets the Retry button to full scale and moves it down 70 units.
    /// ShowVideoAdsSummary does the same, so the layout ends up alike either way.
    /// </summary>
    private void SkipVideoAdsBanner()
    {
        summary.transform.FindChild("VideoAdsBanner").gameObject.SetActive(false);
        summary.transform.FindChild("ButtonRetry").localScale = new Vector3(1, 1, 1);
        summary.transform.FindChild("ButtonRetry").localPosition -= new Vector3(0, 70, 0);
    }

    /// <summary>
    /// Resets text.
    /// </summary>
    private void HideCoinIncrement()
    {
        summary.transform.FindChild("TextCoinIncrement").GetComponent<Text>().text = string.Empty;
    }

    /// <summary>
    /// Shows video ads and increase summary coins.
    /// </summary>
    private void ShowVideoAdsSummary()
    {
        AdsorbManager.ShowNeutralAd();
        summary.transform.FindChild("VideoAdsBanner").gameObject.SetActive(false);
        summary.transform.FindChild("ButtonRetry").localScale = new Vector3(1, 1, 1);
        summary.transform.FindChild("ButtonRetry").localPosition -= new Vector3(0, 70, 0);
    }

    /// <summary>
    /// Increases summary coins after ads.
    /// </summary>
    private void IncreaseCoinsSummary()
    {
        // The ad reward of 100 coins is animated like the score payout, again reading the coin
        // total before AddCoin. With 312 coins, the total counts up to 412.
        int value = 100;
        summary.transform.FindChild("TextCoinIncrement").GetComponent<Text>().text = "+" + value;
        summary.transform.FindChild("TextCoinValue").GetComponent<NumberAnimator>().Initialize(
            Data.GetCoin(),
            Data.GetCoin() + value,
            1.5f,
            0.5f);
        summary.transform.FindChild("TextCoinIncrement").GetComponent<NumberAnimator>().Initialize(
            value,
            0,
            1.5f,
            0.5f,
            "+",
            string.Empty,
            HideCoinIncrement);
        Data.AddCoin(value);
    }

    /// <summary>
    /// Signs in first if needed. ShowLeaderboard does nothing when sign-in fails.
    /// </summary>
    private void OpenLeaderboard()
    {
        // Sign In to Google Play Games.
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                ShowLeaderboard(success);
            });
        }
        else
        {
            ShowLeaderboard(true);
        }
    }

    private void OpenFavorite()
    {
        Application.OpenURL("https://www.facebook.com/examplestudio");
    }

    private void ShowLeaderboard(bool success)
    {
        if (success)
        {
            // Shows Leaderboard according to given score.
            Social.ReportScore(Data.GetScore(), "LEADERBOARD_ID_PLACEHOLDER", ScoreSubmitted);
        }
    }

    /// <summary>
    /// The leaderboard opens only after the best score has been reported successfully.
    /// </summary>
    private void ScoreSubmitted(bool success)
    {
        if (success)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
        }
    }

    /// <summary>
    /// Both the close and select buttons just close the page. The page's music starts and then
    /// takes its mute state from Audio.muteBgm.
    /// </summary>
    private void OpenCharPage()
    {
        charPage = Instantiate(charPagePrefab) as GameObject;
        charPage.transform.SetParent(canvas.transform, false);
        charPage.transform.FindChild("ButtonClose").GetComponent<Button>().onClick.AddListener(CloseCharPage);
        charPage.transform.FindChild("ButtonSelect").GetComponent<Button>().onClick.AddListener(CloseCharPage);
        Audio.PlaySfx("SfxClick");

        AudioSource audioSourceBgm = charPage.GetComponent<AudioSource>();
        audioSourceBgm.Play();
        audioSourceBgm.mute = Audio.muteBgm;
    }

    /// <summary>
    /// The coin label is re-read from Data, so the summary shows the total as it stands when the
    /// page closes.
    /// </summary>
    private void CloseCharPage()
    {
        Destroy(charPage.gameObject);
        Audio.PlaySfx("SfxClick");
        summary.transform.FindChild("TextCoinValue").GetComponent<Text>().text = Data.GetCoin().ToString();
    }
}
