using System.Linq;
using UnityEngine;
using Xunit;

public class CharPageTests
{
    private static GameObject Preview(int id)
    {
        return Engine.SceneObjects().First(go => go.GetComponent<CharPreview>() != null && go.GetComponent<CharPreview>().GetId() == id);
    }

    [Fact]
    public void PreviewsOpenAtTheirCarouselSlotsAndThosePastTheEdgeAreHidden()
    {
        Play.Start();
        Play.Do("click ButtonChar");
        Assert.Equal(0f, Preview(1).transform.position.x, 3);
        Assert.Equal(-5.15f, Preview(0).transform.position.x, 3);
        Assert.Equal(5.15f, Preview(2).transform.position.x, 3);
        Assert.Equal(8f, Preview(3).transform.position.x, 3);
        Assert.Equal(1f, Preview(3).GetComponent<CanvasGroup>().alpha);
        Assert.Equal(10.4f, Preview(4).transform.position.x, 3);
        Assert.Equal(0f, Preview(4).GetComponent<CanvasGroup>().alpha);
    }
}
