/*
 * Plays the Game scene end to end. Play.Start or Runner.Reach loads a fresh run with a chosen set
 * of ready ads. Runner then steps the engine to reach a score or run into a trap, and the tests
 * read hero state, scroll positions, sound lines, summary texts and Data. The readyAds string
 * picks the path after a death at 50 or more: "helper" replays at once, "neutral" alone asks
 * first, and an empty string goes straight to the summary.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Runs, traps and death, the summary and the second chance.</summary>
public class GameTests
{
    [Fact]
    public void PlayLoadsTheGameWithTheSelectedHeroAndAHeldPressStartsAScrollingScoringRun()
    {
        Play.Start();
        Play.Do("click ButtonPlay", "wait 1");
        Assert.Equal("Game", Engine.sceneName);
        Assert.Null(GameObject.Find("LoadingScreen"));
        Assert.Equal("Hero John", Play.Find<Hero>().gameObject.name);
        Assert.StartsWith("Theme ", Play.Find<Terrain>().transform.parent.gameObject.name);
        Assert.Equal("idle", Play.Find<Hero>().GetState());

        float terrainX = Play.Find<Terrain>().transform.position.x, backgroundX = Play.Find<Background1>().transform.position.x;
        Play.Do("down", "wait 0.5");
        Assert.Equal("move", Play.Find<Hero>().GetState());
        Assert.Contains("sound SfxFootstep", Play.output);
        // Half a second of running is expected to move the terrain 25 × 0.17 = 4.25 units and
        // Background1 a third of that, about 1.42.
        Assert.Equal(terrainX - 25 * 0.17f, Play.Find<Terrain>().transform.position.x, 2);
        Assert.Equal(backgroundX - 25 * 0.17f / 3, Play.Find<Background1>().transform.position.x, 2);

        // Once the run has started, pressing holds the hero idle and releasing lets it run.
        // Runner.PlayTo relies on this to wait out traps.
        Play.Do("up", "down");
        Assert.Equal("idle", Play.Find<Hero>().GetState());
        terrainX = Play.Find<Terrain>().transform.position.x;
        // Clearing output limits the footstep check to the held half second.
        Play.output.Clear();
        Play.Do("wait 0.5");
        Assert.Equal(terrainX, Play.Find<Terrain>().transform.position.x);
        Assert.DoesNotContain("sound SfxFootstep", Play.output);
        Play.Do("up");
        Assert.Equal("move", Play.Find<Hero>().GetState());

        // Reach restarts the scene with no ads ready and replays fresh runs until one scores 3.
        Runner.Reach(3, "");
        Assert.Equal(3, Runner.Score());
    }

    [Fact]
    public void TheRandomSlotRunsWithAnUnlockedHero()
    {
        Play.Start();
        Data.UnlockChar(9);
        // Id 0 is the random slot, and with only 1 and 9 unlocked either of their heroes may
        // appear.
        Data.SelectChar(0);
        Play.Do("click ButtonPlay", "wait 1");
        Assert.Contains(Play.Find<Hero>().gameObject.name, new[] { "Hero John", "Hero Chororo" });
    }

    [Fact]
    public void AnActiveTrapUnderTheHeroKillsItAndTheMusicFades()
    {
        Play.Start("Game");
        Play.Do("down", "wait 0.1");
        Runner.RunIntoATrap();
        var hero = Play.Find<Hero>();
        Assert.True(hero.transform.FindChild("Die").gameObject.activeSelf);
        Assert.False(hero.transform.FindChild("Move").gameObject.activeSelf);
        Assert.Contains("sound SfxHit", Play.output);
        // After 2 s the dead hero has fallen more than 5 units, lies turned 90 degrees, and the
        // game music has faded to 0.
        float y = hero.transform.position.y;
        Play.Do("wait 2");
        Assert.True(hero.transform.position.y < y - 5);
        Assert.Equal(90f, hero.transform.localEulerAngles.z, 2);
        Assert.Equal(0f, Play.Find<Game>().GetComponent<AudioSource>().volume, 2);
    }

    [Fact]
    public void TheSummaryCountsTheScoreIntoTheCoinsAndItsAdBannerAddsAHundred()
    {
        Runner.Reach(1, "helper,neutral");
        // Coins are added after Reach, because its Play.Start wrote a fresh save.
        Data.AddCoin(1000);
        Runner.RunIntoATrap();
        int score = Runner.Score();
        // A score below 50 is expected to bring no second-chance banner.
        Assert.InRange(score, 1, 49);
        Play.Do("wait 2");
        Assert.Null(GameObject.Find("SecondChanceBanner"));
        Assert.Equal(score.ToString(), Play.Text("TextScoreValue"));
        Assert.Equal(score.ToString(), Play.Text("TextBestValue"));
        Assert.True(Program.Find("IconNew").activeSelf);
        Assert.Equal((1000 + score).ToString(), Play.Text("Summary/TextCoinValue"));
        Assert.Equal(1000 + score, Data.GetCoin());

        // The rewarded ad adds 100, and the banner hides after use.
        Play.Do("click VideoAdsBanner/Button", "wait 3");
        Assert.Equal(1100 + score, Data.GetCoin());
        Assert.Equal((1100 + score).ToString(), Play.Text("Summary/TextCoinValue"));
        Assert.False(Program.Find("Summary").transform.FindChild("VideoAdsBanner").gameObject.activeSelf);

        Play.Do("click ButtonLeaderboard", "click ButtonFavorite");
        Assert.Contains("leaderboard LEADERBOARD_ID_PLACEHOLDER: " + score, Play.output);
        Assert.Contains(Play.output, line => line.StartsWith("open URL https://"));

        Play.Do("click Summary/ButtonChar", "press ButtonNext", "release ButtonNext", "click ButtonBuy650", "click CharPage/ButtonClose");
        // Buying id 2 from the summary's character page costs 650, so 1100 + score − 650 = 450 +
        // score.
        Assert.Equal((450 + score).ToString(), Play.Text("Summary/TextCoinValue"));

        // Retry starts a new run at score 0 without the summary, and Home returns to the title.
        Play.Do("click ButtonRetry", "wait 1");
        Assert.Equal(0, Runner.Score());
        Assert.Null(GameObject.Find("Summary"));
        Runner.RunIntoATrap();
        Play.Do("wait 1", "click ButtonHome", "wait 1");
        Assert.Equal("TitleScreen", Engine.sceneName);
    }

    [Fact]
    public void WithNoAdTheBannerHidesAndTheBestScoreStaysUnlessBeaten()
    {
        Play.Start("Game", "");
        Data.SubmitScore(500);
        Play.Do("down", "wait 0.1");
        Runner.RunIntoATrap();
        Play.Do("wait 1");
        // The saved best of 500 beats this short run, so it stays and IconNew stays hidden.
        Assert.Equal("500", Play.Text("TextBestValue"));
        Assert.False(Program.Find("Summary").transform.FindChild("IconNew").gameObject.activeSelf);
        Assert.Null(GameObject.Find("VideoAdsBanner"));
        var retry = Program.Find("ButtonRetry").transform;
        Assert.Equal(-70f, retry.localPosition.y);
        Assert.Equal(1f, retry.localScale.x);
    }

    [Fact]
    public void DyingAtFiftyWithAHelperAdReplaysOnceWithTheSameThemeHeroAndScore()
    {
        // With a helper ad ready, the first death replays automatically and keeps the theme, hero
        // and score. The second death reaches the summary.
        Runner.Reach(50, "helper");
        string theme = Play.Find<Terrain>().transform.parent.gameObject.name, hero = Play.Find<Hero>().gameObject.name;
        Runner.RunIntoATrap();
        int score = Runner.Score();
        Play.Do("wait 1");
        Assert.Null(GameObject.Find("Summary"));
        Assert.False(Runner.Dead());
        Assert.Equal(score, Runner.Score());
        Assert.Equal(theme, Play.Find<Terrain>().transform.parent.gameObject.name);
        Assert.Equal(hero, Play.Find<Hero>().gameObject.name);

        Play.Do("down", "wait 0.1");
        Runner.RunIntoATrap();
        Play.Do("wait 1");
        Assert.NotNull(GameObject.Find("Summary"));
        Play.Do("click ButtonHome", "wait 1");
    }

    [Fact]
    public void WithOnlyAPlainAdTheSecondChanceBannerAsksAndNoGoesToTheSummary()
    {
        Runner.Reach(50, "neutral");
        Runner.RunIntoATrap();
        Play.Do("wait 1");
        Assert.Null(GameObject.Find("Summary"));
        // No leads to the summary. In the next run, Yes resumes with the score kept, and the death
        // after that ends on the summary.
        Play.Do("click ButtonNo", "wait 1");
        Assert.Null(GameObject.Find("SecondChanceBanner"));
        Assert.NotNull(GameObject.Find("Summary"));

        Runner.Reach(50, "neutral");
        Runner.RunIntoATrap();
        int score = Runner.Score();
        Play.Do("wait 1", "click ButtonYes", "wait 1");
        Assert.Null(GameObject.Find("SecondChanceBanner"));
        Assert.Equal(score, Runner.Score());
        Assert.False(Runner.Dead());
        Play.Do("down", "wait 0.1");
        Runner.RunIntoATrap();
        Play.Do("wait 1", "click ButtonHome", "wait 1");
    }

    [Fact]
    public void DyingAtFiftyWithNoAdGoesStraightToTheSummary()
    {
        Runner.Reach(50, "");
        Runner.RunIntoATrap();
        Play.Do("wait 1");
        Assert.NotNull(GameObject.Find("Summary"));
    }
}
