using System;
using UnityEngine;

/// <summary>
/// An evolution in the collection: its creature once collected, else the locked look, with an alert while it is new.
/// Tapping it asks for its details.
/// </summary>
public class EvolutionPopUpItem : MonoBehaviour
{
    public EvolutionData evolutionData;
    public tk2dUIItem uiItem;
    public tk2dSprite thumbnailSprite;
    public tk2dSpriteData lockedSprite;
    public AlertIcon alertIcon;

    public event Action<EvolutionData> OnEvolutionItemClicked;

    private string ShortKey
    {
        get { return evolutionData.creatureData.shortKey; }
    }

    public void Init()
    {
        uiItem.OnClick += () => OnEvolutionItemClicked?.Invoke(evolutionData);
        Refresh();
    }

    private void OnEnable()
    {
        Refresh();
    }

    private void Refresh()
    {
        bool collected = MonoSingleton<EvolutionManager>.Instance.IsCollected(ShortKey);
        thumbnailSprite.SetSprite(collected ? evolutionData.creatureData.upgradeThumbnail : lockedSprite);
        alertIcon.SetActive(MonoSingleton<EvolutionManager>.Instance.GetEvolutionCreatureInfo(ShortKey).isNew);
    }

    public void ClearNewEvolution()
    {
        MonoSingleton<EvolutionManager>.Instance.ClearNewEvolution(ShortKey);
        alertIcon.SetActive(false);
    }
}
