using UnityEngine;
using Evmevan;

/// <summary>
/// Opens the player's co-op chests one tap at a time, as the event chest does: each gives three random creature parts
/// to the collection at once and leaves the count of unopened chests; the next tap puts the parts away, and the pop-up
/// closes after the last chest.
/// </summary>
public class CoopChestPopUp : PopUp
{
    public Transform chestSpriteTransform;
    public tk2dUIItem uiItem;
    public OpenChestEffect openChestEffect;
    public ChestCustomCreaturePartUI[] chestCustomCreatureParts;
    public tk2dTextMesh setCompleteText;

    private bool isChestOpen;

    protected virtual int UnopenedChests
    {
        get { return MonoSingleton<CoopManager>.Instance.UnopenedChests; }
    }

    protected virtual void TakeChest()
    {
        MonoSingleton<CoopManager>.Instance.AddChest(-1);
    }

    protected virtual CustomCreaturePartSettings GetRandomPart()
    {
        return MonoSingleton<CustomCreatureManager>.Instance.GetRandomCustomCreaturePartSettings(1, 0, 0);
    }

    public override bool Init()
    {
        if (base.Init())
        {
            uiItem.OnClick += UiItemClickHandler;
            return true;
        }
        return false;
    }

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();
        isChestOpen = false;
        uiItem.enabled = true;
        chestSpriteTransform.localScale = Vector3.one;
        setCompleteText.gameObject.SetActiveWithCheck(false);
        for (int i = 0; i < chestCustomCreatureParts.Length; i++)
        {
            chestCustomCreatureParts[i].gameObject.SetActiveWithCheck(false);
        }
    }

    private void UiItemClickHandler()
    {
        if (!isChestOpen)
        {
            OpenChest();
        }
        else
        {
            CloseChest();
        }
    }

    private void OpenChest()
    {
        // Does nothing once no chests remain.
        if (UnopenedChests <= 0)
        {
            return;
        }
        isChestOpen = true;
        uiItem.enabled = false;

        // Each draw starts the chest's count of new sets, so the parts are drawn first and acquired after.
        CustomCreaturePartSettings[] parts = new CustomCreaturePartSettings[chestCustomCreatureParts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i] = GetRandomPart();
            chestCustomCreatureParts[i].UpdateItem(parts[i]);
        }
        for (int i = 0; i < parts.Length; i++)
        {
            MonoSingleton<CustomCreatureManager>.Instance.AcquireNewPart(parts[i]);
        }
        TakeChest();

        setCompleteText.SetText(string.Format(Language.Get("ui_text_collection_complete", "Game"), MonoSingleton<CustomCreatureManager>.Instance.ThisChestNewSetCount));
        setCompleteText.gameObject.SetActiveWithCheck(MonoSingleton<CustomCreatureManager>.Instance.ThisChestNewSetCount > 0);

        openChestEffect.PlayEffect(delegate ()
        {
            uiItem.enabled = true;
        });
    }

    private void CloseChest()
    {
        isChestOpen = false;
        setCompleteText.gameObject.SetActiveWithCheck(false);
        for (int i = 0; i < chestCustomCreatureParts.Length; i++)
        {
            chestCustomCreatureParts[i].gameObject.SetActiveWithCheck(false);
        }
        if (UnopenedChests > 0)
        {
            chestSpriteTransform.localScale = Vector3.one;
        }
        else
        {
            HidePopUp(true);
        }
    }
}
