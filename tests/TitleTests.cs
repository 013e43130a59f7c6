/*
 * Covers launch, the title screen and the lucky chance. StartExample runs the built host as a
 * child dotnet process, with PREFS_FILE naming the save. It writes the commands to stdin and
 * closes it so that the host reaches the end of its input, then returns all of stdout. The other
 * tests drive the title in process through Play.
 */
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Launch, the title screen, its sound button and the lucky chance.</summary>
public class TitleTests
{
    private static string StartExample(string prefs, string input)
    {
        var start = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.Environment["PREFS_FILE"] = prefs;
        using (var process = Process.Start(start))
        {
            process.StandardInput.Write(input);
            process.StandardInput.Close();
            // Reading stdout to the end before WaitForExit keeps a full output pipe from blocking
            // the child.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }

    [Fact]
    public void TheFirstStartWritesAFreshSaveAndASecondStartReadsIt()
    {
        // A random name that does not exist yet, so the first start finds no save.
        string prefs = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        string first = StartExample(prefs, "wait 0.1\n");
        Assert.Contains("store ready: 1 goods", first);
        Assert.Contains("log Platform not supported", first);

        // The file the child wrote must hold the defaults: no coins or score, id 1 selected, only
        // ids 0 and 1 unlocked, and a lucky chance already due.
        PlayerPrefs.path = prefs;
        Data.Load();
        Assert.Equal(0, Data.GetCoin());
        Assert.Equal(0, Data.GetScore());
        Assert.Equal(1, Data.GetSelectedChar());
        Assert.False(Data.IsPremiumPurchased());
        for (int i = 0; i <= Data.totalChar; i++) Assert.Equal(i <= 1, Data.CharUnlocked(i));
        Assert.True(Data.GetNextLuckyChanceTime() <= System.DateTime.Now);

        // The second process reads only the file, so AddCoin's change must already be saved there.
        Data.AddCoin(777);
        string second = StartExample(prefs, "click ButtonChar\nshow\n");
        Assert.Contains("TextCoinValue [\"777\"]", second);
    }

    [Fact]
    public void TheTitleFitsTheCameraTheSoundButtonFlipsMusicAndEffectsAndEscapeQuits()
    {
        Play.Start();
        Assert.Equal(1f, Program.Find("Title").transform.localScale.x, 3);
        Assert.Equal(0f, Program.Find("TitlePage/Background").transform.localPosition.x, 3);
        var music = Play.Find<TitlePage>().GetComponent<AudioSource>();

        // ButtonUnmute sets both mute flags, so its click is silent, and it swaps to ButtonMute.
        // Clicking ButtonMute clears both flags, and that click is heard.
        Play.Do("click ButtonUnmute");
        Assert.True(Audio.muteBgm && Audio.muteSfx && music.mute);
        Assert.DoesNotContain("sound SfxClick", Play.output);
        Assert.True(Program.Find("ButtonMute").activeSelf);
        Assert.Null(GameObject.Find("ButtonUnmute"));

        Play.Do("click ButtonMute");
        Assert.False(Audio.muteBgm || Audio.muteSfx || music.mute);
        Assert.Contains("sound SfxClick", Play.output);
        Assert.Null(GameObject.Find("ButtonMute"));

        Play.Do("key escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void PlaySfxIsSilencedByTheEffectsFlagAlone()
    {
        Play.Start();
        Audio.muteBgm = true;
        // PlaySfx checks only muteSfx, so a muted BGM still lets SfxCoin play.
        Audio.PlaySfx("SfxCoin");
        Audio.muteBgm = false;
        Audio.muteSfx = true;
        Audio.PlaySfx("SfxHit");
        Assert.Contains("sound SfxCoin", Play.output);
        Assert.DoesNotContain("sound SfxHit", Play.output);
    }

    [Fact]
    public void TheLuckyChancePaysThePickedCardOffersADoubleAndThenCountsDown()
    {
        Play.Start();
        Assert.True(Play.Get<UnityEngine.UI.Button>("ButtonLuckyChance").interactable);
        // The instruction box is gone after 4.4 s, and a card is picked 0.2 s later.
        Play.Do("click ButtonLuckyChance", "wait 4.4");
        Assert.Null(GameObject.Find("BoxInstruction"));
        Play.Do("wait 0.2", "click ButtonCard2", "wait 3");
        int reward = Data.GetCoin();
        // The picked card pays 100, 200 or 300 and shows sprite reward / 100, from 1 to 3. The
        // unpicked card 1 keeps sprite 0.
        Assert.Contains(reward, new[] { 100, 200, 300 });
        Assert.Equal(reward.ToString(), Play.Text("LuckyChancePage/TextCoinValue"));
        Assert.Equal(reward / 100, Program.Find("Card2").GetComponent<MultiSprite>().GetSprite());
        Assert.Equal(0, Program.Find("Card1").GetComponent<MultiSprite>().GetSprite());

        Play.Do("click ButtonDoubleReward", "wait 3");
        Assert.Equal(2 * reward, Data.GetCoin());
        Play.Do("click ButtonAccept", "wait 0.1");
        Assert.Null(GameObject.Find("LuckyChancePage"));
        Assert.False(Play.Get<UnityEngine.UI.Button>("ButtonLuckyChance").interactable);
        // After Accept the countdown shows 01:29 or 01:30 followed by seconds, and the saved next
        // time is more than 1.4 h away.
        Assert.Matches(new Regex("^01:(29|30):[0-5][0-9]$"), Play.Text("ButtonLuckyChance/TextTime"));

        Play.LoadSave();
        Assert.True(Data.GetNextLuckyChanceTime() > System.DateTime.Now.AddHours(1.4));
    }

    [Fact]
    public void WithNoAdTheLuckyChanceOffersOnlyAcceptInTheMiddle()
    {
        Play.Start("TitleScreen", "");
        // With no ads ready only Accept appears, centred at x 0 and y −4.2.
        Play.Do("click ButtonLuckyChance", "wait 4.6", "click ButtonCard3", "wait 2");
        Assert.Null(GameObject.Find("ButtonDoubleReward"));
        Assert.Equal(-4.2f, Program.Find("ButtonAccept").transform.position.y, 3);
        Assert.Equal(0f, Program.Find("ButtonAccept").transform.position.x, 3);
    }
}
