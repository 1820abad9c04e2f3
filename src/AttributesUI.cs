using System.Linq;
using UnityEngine;

/// <summary>
/// The bingo board's attributes panel: the bonuses the activated runes give, one line per stat. A tap on its
/// background closes it.
/// </summary>
public class AttributesUI : MonoBehaviour
{
    public SpriteButton background;
    public tk2dTextMesh attributesText;

    public void UpdateItems()
    {
        attributesText.SetText(string.Join("\n", MonoSingleton<MonthlySkillManager>.Instance.GetAttributeStats().Select(stat => stat.GetDescription(true))));
    }
}
