using UnityEngine;

/// <summary>
/// A button that buys something for a price: it shows the cost and a caption, and can tint all its texts.
/// </summary>
public class BuyButton : ToggleSpriteButton
{
    public IconText costIconText;
    public tk2dTextMesh buttonText;
    public tk2dTextMesh buttonText2;

    public void UpdateCostText(BigNumber cost)
    {
        costIconText.SetText(NumberUtils.ToGameDisplayString(cost));
    }

    public void UpdateCostText(string cost)
    {
        costIconText.SetText(cost);
    }

    public void UpdateButtonText2(string text)
    {
        buttonText2.SetText(text);
    }

    public void setAllTextColor(Color color)
    {
        costIconText.text.color = color;
        buttonText.color = color;
        buttonText2.color = color;
    }
}
