using DG.Tweening;
using UnityEngine;

/// <summary>
/// The HUD over the game world: the button that opens the menu, and the numbers and words that float up from hits.
/// </summary>
public class UIManager : MonoSingleton<UIManager>
{
    private const float floatingTextRise = 100f;
    private const float floatingTextDuration = 1f;

    public SpriteButton menuButton;

    protected override void init()
    {
        base.init();

        menuButton.OnClick += ShowMenu;
    }

    public void ShowMenu()
    {
        MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.MENU);
    }

    public void DisplayDamageNumber(BigNumber damage, Vector3 position, bool isCritical)
    {
        DisplayFloatingText(isCritical ? "CriticalDamageText" : "DamageText", position).SetText(damage.ToGameDisplayString());
    }

    public void DisplayDodgeText(Vector3 position)
    {
        DisplayFloatingText("DodgeText", position);
    }

    public void DisplayBlockText(Vector3 position)
    {
        DisplayFloatingText("BlockText", position);
    }

    /// <summary>A text from the pool of that name, shown at the position; it floats up and goes after a second.</summary>
    private tk2dTextMesh DisplayFloatingText(string poolName, Vector3 position)
    {
        GameObject textObject = MonoSingleton<ObjectPoolManager>.Instance.GetPool(poolName).RequestObject();
        textObject.transform.position = position;
        textObject.SetActive(true);
        DOTween.To(() => textObject.transform.position, value => textObject.transform.position = value, position + Vector3.up * floatingTextRise, floatingTextDuration)
            .OnComplete(() => textObject.SetActive(false))
            .SetTarget(textObject.transform);
        return textObject.GetComponent<tk2dTextMesh>();
    }
}
