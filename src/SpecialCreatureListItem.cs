using Evmevan;
using UnityEngine;

/// <summary>
/// A special creature's entry in the crab's list: its name, whether the player has it, and the button that opens its
/// details.
/// </summary>
public class SpecialCreatureListItem : MonoBehaviour
{
    public tk2dTextMesh nameText;
    public tk2dTextMesh statusText;
    public SpriteButton detailsButton;

    private SpecialCreatureSlot creatureSlot;

    public void AssignCreatureSlot(SpecialCreatureSlot slot)
    {
        creatureSlot = slot;
        nameText.SetText(slot.CreatureName);
        detailsButton.OnClick += () => MonoSingleton<UIManager>.Instance.ShowSpecialCreatureDetailsPopUp(creatureSlot);
    }

    private void Update()
    {
        statusText.SetText(Language.Get(creatureSlot.IsLocked ? "ui_text_notowned" : "ui_text_owned"));
    }
}
