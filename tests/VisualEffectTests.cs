/*
 * Plays visual effects in a running GameSession and checks what they spawn and how they end.
 * Effects are created inactive through NewEffect and started with PlayEffect. After waits, the
 * tests count particle sprites in the screen dump with Shown and collect the live particles under
 * the ObjectPoolManager with Flying. They then compare the particles' end positions, their sprite
 * names, the background alpha and how often the completion callback ran.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class VisualEffectTests
{
    // Effects wait inactive in the scene until they are played.
    private static T NewEffect<T>() where T : VisualEffect
    {
        GameObject gameObject = new GameObject(typeof(T).Name);
        gameObject.SetActive(false);
        return gameObject.AddComponent<T>();
    }

    private static List<T> Flying<T>() where T : Component
    {
        // The overload without includeInactive returns only components on active objects, so only
        // particles still in play are listed.
        return MonoSingleton<ObjectPoolManager>.Instance.GetComponentsInChildren<T>().ToList();
    }

    private static int Shown(string sprite)
    {
        // The "sprite=" prefix keeps names apart: a line ending in "sprite=event_chest_particle"
        // does not end with "sprite=chest_particle".
        return GameSession.Screen.Split('\n').Count(line => line.EndsWith("sprite=" + sprite));
    }

    [Fact]
    public void AchievementGemsFlyToTheIconAndAddExactlyTheirAmountToTheDisplayedGems()
    {
        GameSession.Start();
        ClaimAchievementGemEffect effect = NewEffect<ClaimAchievementGemEffect>();
        // Playing with default fields and null callbacks must not throw; the engine loop's
        // exception count stays at zero.
        effect.PlayEffect(null, null);
        Assert.Equal(0, EngineLoop.ExceptionCount);

        effect.gemAmount = 25;
        // Ten particles carry 25 gems between them, so after they land the displayed total rises
        // by 25 once, not per particle.
        effect.gemCount = 10;
        effect.gemIcon.position = new Vector3(300f, 900f, 0f);
        int displayed = PlayerSystem.Instance.DisplayedGems;
        effect.PlayEffect(null, null);
        GameSession.Wait(0.1f);
        // The particles are captured while still flying, at 0.1 s, so the same objects can be
        // checked after they arrive.
        List<GemParticle> gems = Flying<GemParticle>();
        Assert.Equal(10, Shown("gem_particle"));

        GameSession.Wait(3f);
        Assert.All(gems, gem => Assert.Equal(effect.gemIcon.position, gem.transform.position));
        Assert.Equal(0, Shown("gem_particle"));
        Assert.Equal(displayed + 25, PlayerSystem.Instance.DisplayedGems);
    }

    [Fact]
    public void CrystalBurstSendsOneParticlePerCrystalShowingThatCrystal()
    {
        GameSession.Start();
        CrystalExplosionEffect effect = NewEffect<CrystalExplosionEffect>();
        effect.crystalDataList = new List<CrystalData> { new CrystalData { crystalIndex = 203 }, new CrystalData { crystalIndex = 305 } };
        effect.particleDestination.position = new Vector3(-200f, 700f, 0f);
        effect.PlayEffect(null, null);
        GameSession.Wait(0.1f);

        List<CrystalParticle> crystals = Flying<CrystalParticle>();
        CrystalManager crystalManager = MonoSingleton<CrystalManager>.Instance;
        // The particles come out in the same order as crystalDataList, each showing the sprite of
        // its own crystal index.
        Assert.Equal(new[] { crystalManager.GetCrystalSprite(203).SpriteName, crystalManager.GetCrystalSprite(305).SpriteName },
            crystals.Select(crystal => crystal.crystalSprite.SpriteName));
        GameSession.Wait(3f);
        Assert.All(crystals, crystal => Assert.Equal(effect.particleDestination.position, crystal.transform.position));
    }

    [Fact]
    public void ConchBurstSendsConchAmountParticlesFromTheLegendaryOrThePlainPool()
    {
        GameSession.Start();
        ConchExplosionEffect effect = NewEffect<ConchExplosionEffect>();
        effect.conchAmount = 3;
        effect.isLegendary = true;
        effect.PlayEffect(null, null);
        GameSession.Wait(0.1f);
        Assert.Equal(3, Shown("event_chest_particle"));
        Assert.Equal(0, Shown("chest_particle"));

        // The 3 s wait lets the first burst finish, so the second count holds only the plain
        // particles.
        GameSession.Wait(3f);
        effect.conchAmount = 2;
        effect.isLegendary = false;
        effect.PlayEffect(null, null);
        GameSession.Wait(0.1f);
        Assert.Equal(0, Shown("event_chest_particle"));
        Assert.Equal(2, Shown("chest_particle"));
    }

    [Fact]
    public void QuestCompleteFadesItsBackgroundInAndOutCompletesOnceAndStopsWhenDestroyed()
    {
        GameSession.Start();
        int completed = 0;
        CompleteQuestEffect effect = NewEffect<CompleteQuestEffect>();
        effect.PlayEffect(() => completed++, null);
        GameSession.Wait(1f);
        // At 1 s the background has faded in to alpha 0.8; by 4 s it is back to 0, the object is
        // inactive and the callback has run once.
        Assert.Equal(0.8f, effect.background.color.a, 3);

        GameSession.Wait(3f);
        Assert.Equal(0f, effect.background.color.a, 3);
        Assert.False(effect.gameObject.activeSelf);
        Assert.Equal(1, completed);

        effect.PlayEffect(() => completed++, null);
        GameSession.Wait(1f);
        // Destroying the effect partway through stops it, so the second play never calls back.
        Object.Destroy(effect.gameObject);
        GameSession.Wait(3f);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void DeactivatingTheParentStopsTheLinkedEffect()
    {
        GameSession.Start();
        int completed = 0;
        CompleteQuestEffect effect = NewEffect<CompleteQuestEffect>();
        GameObject panel = new GameObject("Panel");
        GameObject guard = new GameObject("Guard");
        guard.transform.SetParent(panel.transform);
        guard.AddComponent<DisableEffectWhenParentDisabled>().visualEffect = effect;
        effect.PlayEffect(() => completed++, null);
        GameSession.Wait(1f);

        // Deactivating the panel turns off the guard child, which deactivates the linked effect
        // and clears its background to alpha 0 at once; the callback still runs exactly once.
        panel.SetActive(false);
        Assert.False(effect.gameObject.activeSelf);
        Assert.Equal(0f, effect.background.color.a, 3);
        GameSession.Wait(3f);
        Assert.Equal(1, completed);
    }
}
