/*
 * Builds the scenes and their prefabs in code and registers the two scene builders with Engine,
 * which runs one on each LoadScene. Both builders start with MakeCamera. Its first call also
 * builds the prefabs through MakePrefabs and keeps them in static fields, so later loads reuse the
 * same prefab objects. A prefab is made with Make, MakeButton or MakeText like any scene object,
 * then handed to Engine.Prefab, which takes it out of the scene roots. The builders then store
 * those prefab references in the scripts' fields, and Sprites supplies arrays of blank sprites
 * named by prefix and index.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity's part: builds the scenes TitleScreen and Game and their prefabs in code, with just the
/// objects, components and field values that the scripts look up. Art is blank sprites.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Prefab references filled by MakePrefabs; coin doubles as the flag telling MakeCamera whether
    /// they exist yet.
    /// </summary>
    private static GameObject coin, loadingScreen, analytic, charPage, luckyChancePage;
    private static GameObject[] heroes, themes;
    private static GameObject summary, transition, secondChanceBanner;

    public static void Register()
    {
        // Only stores the builders; nothing is built until LoadScene runs one.
        Engine.RegisterScene("TitleScreen", TitleScreen);
        Engine.RegisterScene("Game", Game);
    }

    private static void TitleScreen()
    {
        // Must come before the Background below, whose coinPrefab reads coin, which is still null
        // until MakeCamera has built the prefabs.
        MakeCamera();
        Make("Canvas", null, typeof(Canvas));
        Make("AdsorbManager", null, typeof(AdsorbManager));
        var page = Make("TitlePage", null, typeof(TitlePage), typeof(AudioSource));
        Make("Title", page, typeof(LWFLoader)).GetComponent<LWFLoader>().source = "title";
        Make("Background", page, typeof(MovingCoins)).GetComponent<MovingCoins>().coinPrefab = coin;
        MakeButton("ButtonPlay", page);
        MakeButton("ButtonChar", page);
        MakeButton("ButtonMute", page);
        MakeButton("ButtonUnmute", page);
        var lucky = MakeButton("ButtonLuckyChance", page);
        MakeText("Text", lucky, "LUCKY CHANCE IN");
        MakeText("TextTime", lucky, string.Empty);
        // The prefab fields are wired after all children exist, copying references already made by
        // MakePrefabs.
        var titlePage = page.GetComponent<TitlePage>();
        titlePage.loadingScreenPrefab = loadingScreen;
        titlePage.charPagePrefab = charPage;
        titlePage.luckyChancePagePrefab = luckyChancePage;
        titlePage.analyticPrefab = analytic;
    }

    private static void Game()
    {
        MakeCamera();
        var canvas = Make("Canvas", null, typeof(Canvas));
        MakeText("Text", Make("BoxScore", canvas), "0");
        // The box shows one of six blank sprites, Instruction0 to Instruction5.
        var instruction = Make("BoxInstruction", canvas, typeof(Image), typeof(MultiSprite));
        instruction.GetComponent<MultiSprite>().sprites = Sprites("Instruction", 6);
        MakeText("Text", instruction, "TAP AND HOLD TO START");
        // typeof(Game) names the game's component type, not this builder method.
        var game = Make("Game", null, typeof(Game), typeof(AudioSource)).GetComponent<Game>();
        game.heroPrefabs = heroes;
        game.themePrefabs = themes;
        game.summaryPrefab = summary;
        game.charPagePrefab = charPage;
        game.transitionPrefab = transition;
        game.secondChanceBannerPrefab = secondChanceBanner;
        game.instructionColors = new Color[6];
        // A ramp in steps of 0.2: i = 0 gives (0, 1, 0.5), i = 2 gives (0.4, 0.6, 0.5), i = 5
        // gives (1, 0, 0.5).
        for (int i = 0; i < 6; i++) game.instructionColors[i] = new Color(i / 5f, 1f - i / 5f, 0.5f);
    }

    /// <summary>The camera comes first: CharPage reads Camera.main as its prefab is made.</summary>
    private static void MakeCamera()
    {
        var camera = Make("Main Camera", null, typeof(Camera)).GetComponent<Camera>();
        // An orthographic size of 5.4 shows 10.8 units of height, and at 16:9 that makes 19.2
        // units of width.
        camera.orthographicSize = 5.4f;
        camera.aspect = 16f / 9f;
        camera.transform.localPosition = new Vector3(0, 0, -10);
        // Runs after the camera exists, and only on the first scene load; later loads keep the
        // prefabs built then.
        if (coin == null) MakePrefabs();
    }

    private static void MakePrefabs()
    {
        coin = Prefab(Make("Coin", null, typeof(SpriteRenderer)));
        loadingScreen = Prefab(Make("LoadingScreen", null, typeof(Image)));
        analytic = Prefab(Make("GoogleAnalytics", null, typeof(GoogleAnalyticsV3)));
        charPage = MakeCharPage();
        luckyChancePage = MakeLuckyChancePage();
        // One hero per index from 0 to Data.totalChar, each named from CharPreview.names at the
        // same index.
        heroes = new GameObject[Data.totalChar + 1];
        for (int i = 0; i <= Data.totalChar; i++) heroes[i] = MakeHero(CharPreview.names[i]);
        var iconWarning = Prefab(Make("IconWarning", null, typeof(SpriteRenderer), typeof(IconWarning)));
        // The tile prefab is built from a root tile and holds the IconWarning prefab in its Tile
        // script.
        var tile = Prefab(MakeTile(null, iconWarning));
        themes = new GameObject[6];
        // All six themes share the same tile and IconWarning prefabs.
        for (int i = 0; i < 6; i++) themes[i] = MakeTheme(i, tile, iconWarning);
        summary = MakeSummary();
        transition = Prefab(Make("Transition", null, typeof(Transition), typeof(Image)));
        secondChanceBanner = Prefab(Make("SecondChanceBanner", null, typeof(CanvasGroup), typeof(UITween)));
        // Added as children of the already-made banner prefab, so they become part of it.
        MakeButton("ButtonYes", secondChanceBanner);
        MakeButton("ButtonNo", secondChanceBanner);
    }

    private static GameObject MakeHero(string name)
    {
        var hero = Make("Hero " + name, null, typeof(Hero));
        hero.transform.localPosition = new Vector3(0, -1.6f, 0);
        // Each hero gets three renderer children: Idle, Move and Die.
        foreach (var child in new[] { "Idle", "Move", "Die" }) Make(child, hero, typeof(SpriteRenderer));
        return Prefab(hero);
    }

    private static GameObject MakeTheme(int id, GameObject tilePrefab, GameObject iconWarning)
    {
        var theme = Make("Theme " + id);
        // Three layers at x = 0, 12.8 and 25.6.
        MakeRow(Make("Background1", theme, typeof(Background1)), "Layer", 3, 12.8f);
        var platform = Make("TopPlatform", theme, typeof(TopPlatform));
        platform.transform.localPosition = new Vector3(0, 4.6f, 0);
        // Platforms at x = 0, 6.3, 12.6 and 18.9 under a parent at y = 4.6.
        MakeRow(platform, "Platform", 4, 6.3f);
        var terrain = Make("Terrain", theme, typeof(Terrain));
        terrain.transform.localPosition = new Vector3(0, -3.2f, 0);
        // The prefab lets Terrain add tiles beyond the two placed below.
        terrain.GetComponent<Terrain>().tilePrefab = tilePrefab;
        for (int i = 0; i < 2; i++)
        {
            var tile = MakeTile(terrain, iconWarning);
            tile.transform.localPosition = new Vector3(2.1f * i, 0, 0);
            // The starting tiles sit at x = 0 and 2.1 with sorting orders 0 and 1.
            tile.GetComponent<SpriteRenderer>().sortingOrder = i;
        }
        var cloud = Make("Cloud", theme, typeof(Cloud));
        cloud.transform.localPosition = new Vector3(0, 3.2f, 0);
        MakeRow(cloud, "Cloud", 3, 12.8f);
        return Prefab(theme);
    }

    private static void MakeRow(GameObject parent, string name, int count, float spacing)
    {
        // Child i goes to x = i * spacing; a count of 0 makes no children.
        for (int i = 0; i < count; i++) Make(name + i, parent, typeof(SpriteRenderer)).transform.localPosition = new Vector3(i * spacing, 0, 0);
    }

    /// <summary>A Thorn clip warns first, then is deadly; a Stomper's is deadly sooner. Both end by disabling.</summary>
    private static GameObject MakeTile(GameObject parent, GameObject iconWarning)
    {
        var tile = Make("Tile", parent, typeof(Tile), typeof(SpriteRenderer), typeof(MultiSprite), typeof(Animator));
        tile.GetComponent<Tile>().iconWarningPrefab = iconWarning;
        tile.GetComponent<MultiSprite>().sprites = Sprites("Tile", 3);
        // The BridgeShake clip has no events, so playing it calls nothing.
        tile.GetComponent<Animator>().clip = new AnimationClip { name = "BridgeShake" };
        // Thorn is deadly from 0.8 to 1.4 s and disabled at 1.5 s; Stomper is deadly from 0.5 to
        // 1.0 s and disabled at 1.1 s.
        MakeTrap("Thorn", tile, 0.8f, 1.4f, 1.5f);
        MakeTrap("Stomper", tile, 0.5f, 1.0f, 1.1f);
        return tile;
    }

    private static void MakeTrap(string name, GameObject tile, float activate, float deactivate, float disable)
    {
        var trap = Make(name, tile, typeof(SpriteRenderer), typeof(Animator), typeof(Trap));
        // The stub Animator walks the events by array position, so they must be listed in rising
        // time. Each function name is sent to the MonoBehaviours on this trap object.
        trap.GetComponent<Animator>().clip = new AnimationClip
        {
            name = name,
            events = new[]
            {
                new AnimationEvent { time = activate, functionName = "Activate" },
                new AnimationEvent { time = deactivate, functionName = "Deactivate" },
                new AnimationEvent { time = disable, functionName = "Disable" },
            },
        };
    }

    private static GameObject MakeSummary()
    {
        var page = Make("Summary", null, typeof(CanvasGroup), typeof(UITween));
        foreach (var name in new[] { "TextScoreValue", "TextBestValue", "TextCoinValue", "TextCoinIncrement" })
        {
            Make(name, page, typeof(Text), typeof(NumberAnimator));
        }
        Make("IconNew", page, typeof(Image));
        MakeButton("ButtonRetry", page).transform.localScale = new Vector3(1.2f, 1.2f, 1);
        foreach (var name in new[] { "ButtonHome", "ButtonLeaderboard", "ButtonFavorite", "ButtonChar" }) MakeButton(name, page);
        var banner = Make("VideoAdsBanner", page, typeof(Image));
        MakeButton("Button", banner);
        MakeText("Text", banner, "WATCH AN AD FOR +100 COINS");
        // Hidden at build time, so each copy of the summary starts with the banner inactive.
        banner.SetActive(false);
        return Prefab(page);
    }

    private static GameObject MakeCharPage()
    {
        var preview = Make("CharPreview", null, typeof(CharPreview), typeof(MultiSprite), typeof(Image), typeof(CanvasGroup), typeof(UITween));
        // Both arrays hold Data.totalChar + 1 sprites, one per hero index.
        preview.GetComponent<CharPreview>().sprites = Sprites("Char", Data.totalChar + 1);
        preview.GetComponent<CharPreview>().lockedSprites = Sprites("LockedChar", Data.totalChar + 1);
        preview.GetComponent<MultiSprite>().sprites = Sprites("Frame", 2);
        MakeText("TextName", preview, string.Empty);
        MakeText("TextSelected", preview, "SELECTED");
        MakeText("TextLocked", preview, "LOCKED");
        MakeText("TextUnlocked", preview, "UNLOCKED");
        Make("Char", preview, typeof(Image));
        // PremiumPage and PremiumUnlockedPage are separate roots until they are turned into
        // prefabs below.
        var premium = Make("PremiumPage", null, typeof(Image));
        MakeButton("ButtonBuy", premium);
        MakeButton("ButtonClose", premium);
        var unlocked = Make("PremiumUnlockedPage", null, typeof(Image));
        MakeText("Text", unlocked, "PREMIUM CHARACTERS UNLOCKED");
        MakeButton("ButtonClose", unlocked);

        var page = Make("CharPage", null, typeof(CharPage), typeof(AudioSource));
        var charPageScript = page.GetComponent<CharPage>();
        charPageScript.charPreviewPrefab = Prefab(preview);
        charPageScript.premiumPagePrefab = Prefab(premium);
        charPageScript.premiumUnlockedPagePrefab = Prefab(unlocked);
        charPageScript.effectBlinkPrefab = Prefab(Make("EffectBlink", null, typeof(Image)));
        Make("TextCoinValue", Make("BoxCoin", page), typeof(Text), typeof(NumberAnimator));
        // Unlike the other buttons, Previous and Next also carry a PointerEvent component.
        Make("ButtonPrevious", page, typeof(Image), typeof(Button), typeof(PointerEvent));
        Make("ButtonNext", page, typeof(Image), typeof(Button), typeof(PointerEvent));
        foreach (var name in new[] { "ButtonSelect", "ButtonBuy650", "ButtonBuy1500", "ButtonBuy3500", "ButtonPremium", "ButtonRestore", "ButtonClose" })
        {
            MakeButton(name, page);
        }
        MakeText("Text", Make("RestoreOutput", page), string.Empty);
        return Prefab(page);
    }

    private static GameObject MakeLuckyChancePage()
    {
        var page = Make("LuckyChancePage", null, typeof(LuckyChancePage));
        for (int i = 1; i <= 3; i++)
        {
            var card = Make("Card" + i, page, typeof(SpriteRenderer), typeof(MultiSprite));
            card.GetComponent<MultiSprite>().sprites = Sprites("Card", 4);
            card.GetComponent<SpriteRenderer>().sprite = card.GetComponent<MultiSprite>().sprites[0];
            // Cards 1 to 3 sit at x = -4.6, 0 and 4.6, at y = -0.4.
            card.transform.localPosition = new Vector3(4.6f * (i - 2), -0.4f, 0);
            // The button is a sibling of its card, placed over it, not a child.
            MakeButton("ButtonCard" + i, page).transform.localPosition = card.transform.localPosition;
        }
        MakeText("Text", Make("BoxInstruction", page), "PICK A CARD");
        MakeButton("ButtonDoubleReward", page);
        MakeButton("ButtonAccept", page);
        Make("TextCoinValue", page, typeof(Text), typeof(NumberAnimator));
        Make("TextCoinIncrement", page, typeof(Text), typeof(NumberAnimator));
        var blink = Make("EffectBlink", page, typeof(Image));
        blink.SetActive(false);
        // The blink is inside the page tree, so a clone's effectBlink points at that clone's own
        // blink.
        page.GetComponent<LuckyChancePage>().effectBlink = blink;
        return Prefab(page);
    }

    private static GameObject Prefab(GameObject go)
    {
        return Engine.Prefab(go);
    }

    private static GameObject Make(string name, GameObject parent = null, params System.Type[] components)
    {
        var go = new GameObject(name);
        // Passing false keeps the local position, scale and rotation as set, relative to the
        // parent.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        // Components are added in the order listed.
        foreach (var type in components) go.AddComponent(type);
        return go;
    }

    private static GameObject MakeButton(string name, GameObject parent)
    {
        return Make(name, parent, typeof(Image), typeof(Button));
    }

    private static GameObject MakeText(string name, GameObject parent, string text)
    {
        var go = Make(name, parent, typeof(Text));
        go.GetComponent<Text>().text = text;
        return go;
    }

    private static Sprite[] Sprites(string name, int count)
    {
        var sprites = new Sprite[count];
        // Names run from the prefix plus 0 upward, such as Tile0, Tile1 and Tile2.
        for (int i = 0; i < count; i++) sprites[i] = new Sprite { name = name + i };
        return sprites;
    }
}
