/*
 * Checks Data's save round trip and its random draw. The save test fills every field, saves to a
 * temp prefs file, clears memory with Data.New and rereads a copy, so every value must come from
 * disk.
 */
using System.Linq;
using System.IO;
using UnityEngine;
using Xunit;

public class DataTests
{
    [Fact]
    public void SaveWritesEveryFieldToThePrefsFileAndLoadReadsItBack()
    {
        PlayerPrefs.path = Path.GetTempFileName();
        Data.New();
        Data.AddCoin(1234);
        Data.SubmitScore(77);
        Data.UnlockChar(5);
        Data.SelectChar(5);
        Data.PurchasePremium();
        Data.ResetNextLuckyChanceTime();
        var luckyTime = Data.GetNextLuckyChanceTime();
        Data.Save();

        Data.New();
        Play.LoadSave();
        Assert.True(Data.HasSaveData());

        Assert.Equal(1234, Data.GetCoin());
        Assert.Equal(77, Data.GetScore());
        Assert.Equal(5, Data.GetSelectedChar());
        Assert.True(Data.IsPremiumPurchased());
        Assert.Equal(luckyTime, Data.GetNextLuckyChanceTime());
        // A fresh save unlocks ids 0 and 1, and only id 5 was added.
        for (int i = 0; i <= Data.totalChar; i++) Assert.Equal(i <= 1 || i == 5, Data.CharUnlocked(i));
    }
}

public class RandomCharTests
{
    [Fact]
    public void TheRandomCharacterIsDrawnFromTheUnlockedOnesOnly()
    {
        Data.New();
        Data.UnlockChar(9);
        var drawn = new System.Collections.Generic.HashSet<int>();
        for (int i = 0; i < 200; i++) drawn.Add(Data.GetRandomChar());
        // Id 0 is unlocked too but must not be drawn. The 200 draws are relied on to hit both 1
        // and 9.
        Assert.Equal(new[] { 1, 9 }, drawn.OrderBy(id => id));
    }
}
