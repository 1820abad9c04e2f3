using System.Collections.Generic;
using Evmevan;

/// <summary>
/// A special creature's slot, such as the Evmevan crab's: locked until the player gets the creature, which then spawns
/// on its interval wearing the skin chosen among those unlocked. Its first skin is had from the start.
/// </summary>
public class SpecialCreatureSlot : CreatureSlot
{
    public SpecialCreatureSlot(SpecialCreatureSlotSetting setting)
    {
        BaseSetting = setting;
        CreatureType = UpgradeSystem.CreatureUpgradeType.Creature;
        UnlockedSkins = new List<string> { setting.skinDataList[0].name };
        SelectedSkin = setting.skinDataList[0].name;
    }

    public SpecialCreatureSlotSetting Setting
    {
        get { return (SpecialCreatureSlotSetting)BaseSetting; }
    }

    public List<string> UnlockedSkins { get; private set; }

    public bool IsPremium
    {
        get { return Setting.isPremium; }
    }

    public float FinalSpawnInterval
    {
        get { return Setting.spawnInterval; }
    }

    public string ExtraInfo1
    {
        get { return Language.Get(Setting.extraInfoKey, "SpecialCreatures"); }
    }

    public override string CreatureDescription
    {
        get { return Language.Get(Setting.descriptionKey, "SpecialCreatures"); }
    }

    /// <summary>The selected skin's thumbnail.</summary>
    public override tk2dSpriteData CreatureThumbnailSprite
    {
        get { return GetSkinData(SelectedSkin).upgradeThumbnail; }
    }

    /// <summary>Gets the creature at level 1, as the shop gives it.</summary>
    public override void Unlock()
    {
        if (IsLocked)
        {
            SetLevel(1);
        }
        base.Unlock();
    }

    public void UnlockSkin(string skinName)
    {
        if (!UnlockedSkins.Contains(skinName))
        {
            UnlockedSkins.Add(skinName);
        }
        TriggerCreatureChanged();
    }

    public void SelectSkin(string skinName)
    {
        SelectedSkin = skinName;
        TriggerCreatureChanged();
    }
}
