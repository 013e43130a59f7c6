/*
 * Checks the title's LWF loading and coin layer, how the children of Background1, Background2,
 * TopPlatform and Cloud wrap ahead as they move, and a Transition's fade.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The LWF loader and the scene parts: coins, backgrounds, platform, clouds and the transition.</summary>
public class ScenePartsTests
{
    [Fact]
    public void TheTitleLoadsItsAnimationDataFromResourcesAndItsCoinsDriftInALoop()
    {
        Play.Start();
        Play.Do("wait 0.02");
        Assert.Contains("LWF LWFAssets/title.swf/title: 0 bytes", Play.output);
        var coins = Program.Find("TitlePage/Background").transform;
        // The 56 coins start at x −960, and child 55 sits at y 540 − 200 × 6 = −660.
        Assert.Equal(56, coins.childCount);
        Assert.Equal(-960f, coins.GetChild(0).localPosition.x);
        Assert.Equal(540f - 200f * 6, coins.GetChild(55).localPosition.y);
        Assert.Equal(0.03f, coins.position.y, 3);
        // After another 1.4 s the layer is back near 0, which shows the drift loops.
        Play.Do("wait 1.4");
        Assert.InRange(coins.position.y, 0f, 2f);
        Assert.True(coins.position.y < 0.5f);
    }

    [Fact]
    public void BackgroundsPlatformAndCloudsWrapTheirChildrenAhead()
    {
        Play.Start("Game");
        var clouds = Play.Find<Cloud>().transform;
        for (int i = 0; i < clouds.childCount; i++) Assert.InRange(clouds.GetChild(i).localPosition.y, -0.5f, 0.5f);
        var background = Play.Find<Background1>();
        float behind = background.transform.GetChild(1).localPosition.x;
        // Moving by 20 wraps child 0 ahead to 38.4, while child 1 keeps its place.
        background.Move(20f);
        Assert.Equal(38.4f, background.transform.GetChild(0).localPosition.x, 3);
        Assert.Equal(behind, background.transform.GetChild(1).localPosition.x);
        var platform = Play.Find<TopPlatform>();
        platform.Move(platform.transform.position.x + 13.5f);
        Assert.Equal(25.2f, platform.transform.GetChild(0).localPosition.x, 3);
        Play.Find<Cloud>().Move(clouds.position.x + 15f);
        Assert.Equal(38.4f, clouds.GetChild(0).localPosition.x, 3);
        Assert.InRange(clouds.GetChild(0).localPosition.y, -0.5f, 0.5f);

        // A Background2 with a single layer also wraps: after Move(19.5) the layer sits at 57.6.
        var layers = new GameObject("Background2").AddComponent<Background2>();
        new GameObject("Layer").transform.SetParent(layers.transform, false);
        layers.Move(19.5f);
        Assert.Equal(57.6f, layers.transform.GetChild(0).localPosition.x, 3);
    }

    [Fact]
    public void ATransitionFadesInRunsItsHandlerAndFadesOut()
    {
        Play.Start("Game");
        var transition = Object.Instantiate(Play.Find<Game>().transitionPrefab).GetComponent<Transition>();
        bool handled = false;
        transition.Play(0.2f);
        // The handler is set after Play and still runs once the fade is full. The object then
        // destroys itself, and Unity's == null is true for destroyed objects.
        transition.handler = () => handled = true;
        Play.Do("wait 0.1");
        Assert.InRange(transition.GetComponent<Image>().color.a, 0.3f, 0.7f);
        Play.Do("wait 0.2");
        Assert.True(handled);
        Assert.Equal(1f, transition.GetComponent<Image>().color.a);
        Play.Do("wait 0.5");
        Assert.True(transition == null);
    }
}
