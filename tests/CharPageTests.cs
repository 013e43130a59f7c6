/*
 * Drives the character page through the scripted host. Each test calls Play.Start for a fresh save
 * and title scene and opens the page with "click ButtonChar". It then presses buttons and advances
 * time with "wait" commands before reading preview positions and alpha, the shown buttons and
 * Data. Purchases are checked in memory and again after Play.LoadSave rereads the prefs file.
 */
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The character page: the carousel, buying, selecting, the premium bundle and restore.</summary>
public class CharPageTests
{
    private static GameObject Preview(int id)
    {
        // Searches SceneObjects(false), not the default call, so that the premium previews, which
        // later tests expect to be inactive, are still found. First throws if no preview has the
        // id.
        return Engine.SceneObjects(false).First(go => go.GetComponent<CharPreview>() != null && go.GetComponent<CharPreview>().GetId() == id);
    }

    private static void Step(string button, int steps)
    {
        // Each press and release moves one slot. From the opening id 1, one step reaches id 2, six
        // reach id 7 and fourteen reach id 15.
        for (int i = 0; i < steps; i++) Play.Do("press " + button, "release " + button);
        Play.Do("wait 0.4");
    }

    private static bool Shown(string name)
    {
        return Program.Find("CharPage").transform.FindChild(name).gameObject.activeSelf;
    }

    [Fact]
    public void PreviewsOpenAtTheirCarouselSlotsAndThosePastTheEdgeAreHidden()
    {
        Play.Start();
        Play.Do("click ButtonChar");
        // The counted previews plus 3 must make 28, the ids 0 to 27. The premium tests find 25 to
        // 27 inactive before purchase.
        Assert.Equal(28, Engine.SceneObjects().Count(go => go.GetComponent<CharPreview>() != null) + 3);
        // The page opens centred on id 1, and the slots are not evenly spaced: the neighbours sit
        // at ±5.15, id 3 sits at 8 and is still opaque, and id 4 at 10.4 has alpha 0.
        Assert.Equal(0f, Preview(1).transform.position.x, 3);
        Assert.Equal(-5.15f, Preview(0).transform.position.x, 3);
        Assert.Equal(5.15f, Preview(2).transform.position.x, 3);
        Assert.Equal(8f, Preview(3).transform.position.x, 3);
        Assert.Equal(1f, Preview(3).GetComponent<CanvasGroup>().alpha);
        Assert.Equal(10.4f, Preview(4).transform.position.x, 3);
        Assert.Equal(0f, Preview(4).GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void HoldingAPageButtonScrollsAndTheEndsHideTheirButton()
    {
        Play.Start();
        // Holding Next for 0.4 s scrolls three slots. Id 4 is then centred, id 6 is visible and id
        // 0, four slots left, has faded.
        Play.Do("click ButtonChar", "press ButtonNext", "wait 0.4", "release ButtonNext", "wait 0.4");
        Assert.Equal(0f, Preview(4).transform.position.x, 3);
        Assert.Equal(1f, Preview(6).GetComponent<CanvasGroup>().alpha);
        Assert.Equal(0f, Preview(0).GetComponent<CanvasGroup>().alpha);
        // A 1 s hold runs back to id 0, where the carousel stops. The first id hides Previous, and
        // since it is unlocked on a fresh save it shows Select.
        Play.Do("press ButtonPrevious", "wait 1", "release ButtonPrevious", "wait 0.4");
        Assert.Equal(0f, Preview(0).transform.position.x, 3);
        Assert.False(Shown("ButtonPrevious"));
        Assert.True(Shown("ButtonSelect"));
    }

    [Fact]
    public void BuyingAndSelectingACharacterMakesTheNextRunUseIt()
    {
        Play.Start();
        // 700 coins cover the 650 price of id 2 and leave the 50 checked below.
        Data.AddCoin(700);
        Play.Do("click ButtonChar");
        Step("ButtonNext", 1);
        Assert.False(Preview(2).transform.FindChild("TextUnlocked").gameObject.activeSelf);
        Play.Do("click ButtonBuy650", "wait 2");
        Assert.Equal(50, Data.GetCoin());
        Assert.Equal("50", Play.Text("BoxCoin/TextCoinValue"));
        Assert.Contains("analytics Shop / Buy Character / Afro / 1", Play.output);
        Assert.True(Preview(2).transform.FindChild("TextUnlocked").gameObject.activeSelf);
        Assert.False(Shown("ButtonBuy650"));

        Play.Do("click ButtonSelect", "wait 0.1");
        Assert.Null(GameObject.Find("CharPage"));
        // Rereading from disk proves that the purchase and the selection were written to the file,
        // not only held in memory.
        Play.LoadSave();
        Assert.Equal(2, Data.GetSelectedChar());
        Assert.True(Data.CharUnlocked(2));
        Assert.Equal(50, Data.GetCoin());

        Play.Do("click ButtonPlay", "wait 1");
        Assert.Equal("Hero Afro", Play.Find<Hero>().gameObject.name);
    }

    [Fact]
    public void EachLockedCharacterShowsTheBuyButtonOfItsCostEnabledOnlyWhenAffordable()
    {
        Play.Start();
        // 1500 coins make the 650 and 1500 prices affordable, equality included, but not 3500, so
        // only the last button is disabled.
        Data.AddCoin(1500);
        Play.Do("click ButtonChar");
        Step("ButtonNext", 1);
        Assert.True(Shown("ButtonBuy650") && !Shown("ButtonBuy1500") && !Shown("ButtonBuy3500") && !Shown("ButtonSelect"));
        Assert.True(Play.Get<Button>("ButtonBuy650").interactable);
        Step("ButtonNext", 5);
        Assert.True(!Shown("ButtonBuy650") && Shown("ButtonBuy1500") && !Shown("ButtonBuy3500"));
        Assert.True(Play.Get<Button>("ButtonBuy1500").interactable);
        Step("ButtonNext", 8);
        Assert.True(!Shown("ButtonBuy650") && !Shown("ButtonBuy1500") && Shown("ButtonBuy3500"));
        Assert.False(Play.Get<Button>("ButtonBuy3500").interactable);
    }

    [Fact]
    public void ThePremiumCharactersAreBrowsableOnlyOncePurchased()
    {
        Play.Start();
        // With id 24 selected the page opens at the last regular character, where Next stays
        // hidden until the bundle makes 25 to 27 browsable.
        Data.SelectChar(24);
        Play.Do("click ButtonChar");
        Assert.False(Shown("ButtonNext"));
        Assert.False(Preview(25).activeSelf || Preview(26).activeSelf || Preview(27).activeSelf);
        Play.Do("click CharPage/ButtonClose");

        Data.PurchasePremium();
        Play.Do("wait 0.1", "click ButtonChar");
        Assert.True(Shown("ButtonNext"));
        Assert.True(Preview(25).activeSelf && Preview(26).activeSelf && Preview(27).activeSelf);
    }

    [Fact]
    public void ThePremiumBuyAsksTheUnpaidStoreAndOnlyAPurchaseUnlocksTheLastThree()
    {
        Play.Start();
        // Setting an empty delegate keeps the event non-null for the direct calls below. Only
        // handlers added after this line see those calls.
        StoreEvents.OnItemPurchased = delegate { };
        Play.Do("click ButtonChar", "click ButtonPremium");
        Play.Do("click PremiumPage/ButtonBuy", "wait 1");
        Assert.Contains(Play.output, line => line.StartsWith("store: lorrorix.slr.specialbundle not bought"));
        Assert.False(Data.IsPremiumPurchased());

        StoreEvents.OnItemPurchased(new VirtualItem { ItemId = "another.item" }, string.Empty);
        Assert.False(Data.IsPremiumPurchased());
        StoreEvents.OnItemPurchased(StoreAssets.SPECIAL_BUNDLE, string.Empty);
        Play.Do("wait 0.1");
        Assert.True(Data.IsPremiumPurchased());
        Assert.Null(GameObject.Find("PremiumPage"));
        Play.Do("click PremiumUnlockedPage/ButtonClose", "wait 0.1");
        Assert.True(Data.CharUnlocked(27));
        Assert.True(Preview(27).activeSelf);
        Assert.True(Preview(27).transform.FindChild("TextUnlocked").gameObject.activeSelf);
        Assert.True(Shown("ButtonNext"));
        Play.Do("click ButtonPremium");
        Assert.False(Play.Get<Button>("PremiumPage/ButtonBuy").interactable);
    }

    [Fact]
    public void RestoreFailsUntilTheStoreHoldsTheBundleAndShowsItsAnswerForThreeSeconds()
    {
        Play.Start();
        // With an empty inventory, restore reports failure, and its message object is gone after 3
        // s.
        Play.Do("click ButtonChar", "click ButtonRestore");
        Assert.Equal("Restore Failed", Play.Text("RestoreOutput/Text"));
        Play.Do("wait 3");
        Assert.Null(GameObject.Find("RestoreOutput"));
        Assert.False(Data.IsPremiumPurchased());

        StoreInventory.balances[StoreAssets.SPECIAL_BUNDLE_PRODUCT_ID] = 1;
        // balances is static, so clearing it in finally keeps the bundle from leaking into later
        // tests even if the click throws.
        try { Play.Do("click ButtonRestore"); }
        finally { StoreInventory.balances.Clear(); }
        Assert.Equal("Restore Succeeded", Play.Text("RestoreOutput/Text"));
        Assert.True(Data.IsPremiumPurchased());
        Assert.True(Data.CharUnlocked(25) && Data.CharUnlocked(26) && Data.CharUnlocked(27));
        Assert.True(Preview(25).activeSelf);
        // The restored premium ids become active, but id 25 lies far from the centred id 1, so it
        // stays faded.
        Assert.Equal(0f, Preview(25).GetComponent<CanvasGroup>().alpha);
    }
}
