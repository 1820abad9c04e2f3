using UnityEngine;
using Xunit;

public class UIPartTests
{
    [Fact]
    public void TwoClicksWithinTheLimitMakeADoubleClick()
    {
        GameSession.Start();
        tk2dUIItemEx itemEx = new GameObject("Item").AddComponent<tk2dUIItemEx>();
        int doubleClicks = 0;
        itemEx.OnDoubleClick += () => doubleClicks++;

        GameSession.Tap("Item/uiItem");
        GameSession.Wait(0.5f);
        GameSession.Tap("Item/uiItem");
        Assert.Equal(1, doubleClicks);

        GameSession.Wait(1.5f);
        GameSession.Tap("Item/uiItem");
        Assert.Equal(1, doubleClicks);
    }

    [Fact]
    public void TextWrapsToTheLayoutWidthAndFollowsItsReshape()
    {
        GameSession.Start();
        GameObject gameObject = new GameObject("Label");
        gameObject.SetActive(false);
        WordWrapByLayout wrap = gameObject.AddComponent<WordWrapByLayout>();
        wrap.uiLayout.bMax = new Vector3(300.7f, 40f, 0f);
        wrap.wordwrapWidthMargin = 20f;
        gameObject.SetActive(true);
        GameSession.Wait(0.1f);
        Assert.Equal(280, wrap.textMesh.wordWrapWidth);

        wrap.uiLayout.Reshape(Vector3.zero, new Vector3(100f, 0f, 0f), true);
        Assert.Equal(380, wrap.textMesh.wordWrapWidth);
    }
}
