/*
 * Flies a firework bomb to a target point and blows it up, killing creatures within a radius.
 * LaunchBomb runs once per activation: it starts a DOTween sequence that moves the bomb in three
 * legs while it spins and grows, and it schedules ActivateBomb after delayExplosion seconds.
 * During flight the sprite moves to the Effects sorting layer, and its particles turn on, once it
 * drops below a given y; on landing it goes back to the MonsterTongue layer. ActivateBomb hits the
 * creatures in range and plays death, blood and sound effects. DeactivateBomb then cancels the
 * timer and the tween and disables the object, and Reset restores the layer, particles and launch
 * flag.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class CrackerBomb : MonoBehaviour
{
    [Header("VisualEffect")]
    [Space(5)]
    public Renderer imageRenderer;

    public GameObject particleFX;

    [UnityEngine.Serialization.FormerlySerializedAs("curve")]
    public AnimationCurve scalingCurve;

    private const string monsterTongueLayer = "MonsterTongue";
    private const string effectLayer = "Effects";

    private Transform myTransform;

    /// <summary>
    /// Makes LaunchBomb act only once per activation; Reset clears it, so a bomb can launch again
    /// after it is disabled and enabled.
    /// </summary>
    private bool hasLaunched;

    [Header("Launch")]
    public float speed = 1000f;

    [Header("Explosion")]
    [Space(5)]
    public float delayExplosion = 2;

    public float radius = 3f;
    /// <summary>
    /// A layer name, turned into a one-bit mask at blast time; a layer at index 9 gives 1 &lt;&lt;
    /// 9 = 512.
    /// </summary>
    public string layerMask = "Creature";

    public void ActivateBomb()
    {
        myTransform = transform;
        Vector2 pos = new Vector3(transform.position.x, transform.position.y);

        // Subtracting (0, -8, 0) places the blast effect 8 units above the bomb.
        MonoSingleton<EffectsManager>.Instance.PlayEffect(EffectsManager.Effects.CrackerEffect, myTransform.position - new Vector3(0, -8f, 0), Quaternion.identity);

        // Only 2D colliders whose z lies between -0.2 and 0.2 are returned, on top of the radius
        // and layer tests.
        Collider2D[] creatures = Physics2D.OverlapCircleAll(pos, radius, (1 << LayerMask.NameToLayer(layerMask)), -0.2f, 0.2f);
        if (creatures != null)
        {
            for (int i = 0; i < creatures.Length; i++)
            {
                if (creatures[i].GetComponent<Creature>() != null)
                {
                    Creature creature = creatures[i].GetComponent<Creature>();
                    // A creature for which AttackedByMonster returns false (it dodged, blocked or
                    // was not alive) is spared; the rest of the blast still hits.
                    if (!creature.AttackedByMonster())
                    {
                        continue;
                    }
                    creature.Die();
                    MonoSingleton<EffectsManager>.Instance.PlayEffect(EffectsManager.Effects.Creature_Death, creature.Transform.position, Quaternion.LookRotation(creature.Transform.position - transform.position, Vector3.back));

                    // Default used when the creature's type is none of the three checked below.
                    var bloodEffect = EffectsManager.Effects.AutoCreature_BloodStain;
                    var bloodScaleVector = Vector3.one;

                    // AutoCreature and CustomCreature both leave the AutoCreature stain, but
                    // CustomCreature's is larger (0.8–1 against 0.6–0.8); plain Creature gets its
                    // own stain at 0.3–0.5.
                    if (creature.OriginCreatureSlot.CreatureType == UpgradeSystem.CreatureUpgradeType.AutoCreature)
                    {
                        bloodEffect = EffectsManager.Effects.AutoCreature_BloodStain;
                        bloodScaleVector = Vector3.one * UnityEngine.Random.Range(0.6f, 0.8f);
                    }

                    else if (creature.OriginCreatureSlot.CreatureType == UpgradeSystem.CreatureUpgradeType.Creature)
                    {
                        bloodEffect = EffectsManager.Effects.Creature_BloodStain;
                        bloodScaleVector = Vector3.one * UnityEngine.Random.Range(0.3f, 0.5f);
                    }
                    else if (creature.OriginCreatureSlot.CreatureType == UpgradeSystem.CreatureUpgradeType.CustomCreature)
                    {
                        bloodEffect = EffectsManager.Effects.AutoCreature_BloodStain;
                        bloodScaleVector = Vector3.one * UnityEngine.Random.Range(0.8f, 1f);
                    }

                    MonoSingleton<EffectsManager>.Instance.PlayEffect(bloodEffect, creature.Transform.position, Quaternion.AngleAxis(UnityEngine.Random.Range(0, 360f), Vector3.forward), bloodScaleVector);

                    // One crab death sound per non-clone creature killed, so a blast that kills
                    // three non-clones plays it three times.
                    if (!creature.isClone)
                    {
                        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.CRAB_DEATH);
                    }
                }
            }
        }

        // Played whether or not anything was hit.
        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.FIREWORK_EXPLORE);

        DeactivateBomb();
    }

    public void DeactivateBomb()
    {
        // Stops a pending timed explosion, and the flight when the bomb goes before it lands, so a
        // reused bomb is not moved by its old flight.
        this.CancelInvoke("ActivateBomb");
        // Kills only tweens whose target is this component, which is the flight sequence set up in
        // LaunchBehaviorCurve; passing false skips completion, so its OnComplete layer switch does
        // not run.
        DOTween.Kill(this, false);

        // OnDisable also calls DeactivateBomb, so disabling the object from outside cancels the
        // timer and the flight too.
        Die();
    }

    public void LaunchBomb(Vector3 fromPos, Vector3 targetPos, float thresholdY)
    {
        if (!hasLaunched)
        {
            hasLaunched = true;
            LaunchBehaviorCurve(fromPos, targetPos, thresholdY);


            // Invoke goes by method name, so renaming ActivateBomb would stop the timed explosion
            // without a compile error.
            this.Invoke("ActivateBomb", delayExplosion);
        }

    }

    private void LaunchBehavior(Vector3 fromPos, Vector3 targetPos, float thresholdY)
    {
        Vector3 p0 = fromPos; //start pos
        Vector3 p2 = targetPos;//last pos

        Vector3 dir = p2 - p0; //direction

        float distance = dir.magnitude;
        Vector3 normalizedDir = dir / distance;

        float duration = distance / speed;

        Vector3 offset = normalizedDir * distance;

        Sequence seq = DOTween.Sequence();
        seq.OnUpdate(() =>
        {
            OnAfterMouth(thresholdY);
        });

        Vector3 middle = p0 + offset * 0.3f;
        seq.Insert(0, transform.DOMove(middle, 0.4f * duration, true));

        seq.Insert(0, transform.DOScale(new Vector3(1.7f, 1.7f, 1f), duration).SetEase(scalingCurve));


        int spinAngle = 0;

        spinAngle = UnityEngine.Random.Range(0, 2) == 0 ? UnityEngine.Random.Range(-230, -260) : UnityEngine.Random.Range(230, 260);

        spinAngle *= 3;
        seq.Insert(0, transform.DOBlendableRotateBy(new Vector3(0, 0, spinAngle), 0.4f * duration, RotateMode.WorldAxisAdd));


        middle = p0 + offset * 0.8f;
        seq.Insert(0.4f * duration, transform.DOMove(middle, 0.4f * duration, true));

        seq.Insert(0.4f * duration, transform.DOBlendableRotateBy(new Vector3(0, 0, spinAngle * 0.7f), 0.4f * duration, RotateMode.WorldAxisAdd));


        middle = p2;
        seq.Insert(0.8f * duration, transform.DOMove(middle, 0.2f * duration, true));

        seq.Insert(0.8f * duration, transform.DOBlendableRotateBy(new Vector3(0, 0, spinAngle * 0.1f), 0.2f * duration, RotateMode.WorldAxisAdd));

        seq.OnComplete(() =>
        {
            SwitchLayer(monsterTongueLayer);
        });
    }

    /// <summary>
    /// The path is split in time 40/40/20 to reach 30%, 80% and 100% of the way. With distance 1000
    /// and speed 1000 (1 s), the legs cover 300 units in 0.4 s (750/s), 500 in 0.4 s (1250/s) and
    /// 200 in 0.2 s (1000/s). DOMove snapping is on, so positions are rounded to whole units.
    /// </summary>
    private void LaunchBehaviorCurve(Vector3 fromPos, Vector3 targetPos, float thresholdY)
    {
        Vector3 p0 = fromPos; //start pos
        Vector3 p2 = targetPos;//last pos

        Vector3 dir = p2 - p0; //direction

        float distance = dir.magnitude;
        Vector3 normalizedDir = dir / distance;

        float duration = distance / speed;

        Vector3 offset = normalizedDir * distance;

        // The target is what lets DeactivateBomb's DOTween.Kill(this) find and stop this sequence.
        Sequence seq = DOTween.Sequence().SetTarget(this);
        // Runs every tween update, so the layer switch happens on the first frame the bomb is
        // below thresholdY.
        seq.OnUpdate(() =>
        {
            OnAfterMouth(thresholdY);
        });

        // Grows to 1.7 in x and y over the whole flight, with the curve as the ease; z stays 1.
        seq.Insert(0, transform.DOScale(new Vector3(1.7f, 1.7f, 1f), duration).SetEase(scalingCurve));

        int spinAngle = 0;

        spinAngle = UnityEngine.Random.Range(0, 2) == 0 ? UnityEngine.Random.Range(-230, -260) : UnityEngine.Random.Range(230, 260);

        // The spin is tripled, then scaled by 1, 0.7 and 0.1 over the three legs: 240 gives 720,
        // 504 and 72 degrees, 1296 in all, added about the world z axis.
        spinAngle *= 3;
        seq.Insert(0, transform.DOBlendableRotateBy(new Vector3(0, 0, spinAngle), 0.4f * duration, RotateMode.WorldAxisAdd));

        seq.Insert(0.4f * duration, transform.DOBlendableRotateBy(new Vector3(0, 0, spinAngle * 0.7f), 0.4f * duration, RotateMode.WorldAxisAdd));

        seq.Insert(0.8f * duration, transform.DOBlendableRotateBy(new Vector3(0, 0, spinAngle * 0.1f), 0.2f * duration, RotateMode.WorldAxisAdd));

        Vector3 jumpPos = p0 + offset * 0.3f;
        seq.Insert(0, transform.DOMove(jumpPos, 0.4f * duration, true));

        jumpPos = p0 + offset * 0.8f;
        seq.Insert(0.4f * duration, transform.DOMove(jumpPos, 0.4f * duration, true));

        jumpPos = p2;
        seq.Insert(0.8f * duration, transform.DOMove(jumpPos, 0.2f * duration, true));

        // After landing, the sprite goes back to the MonsterTongue sorting layer.
        seq.OnComplete(() =>
        {
            SwitchLayer(monsterTongueLayer);
        });
    }

    private void SwitchLayer(string layer)
    {
        imageRenderer.sortingLayerName = layer;
    }

    /// <summary>
    /// Checks in one direction only: once the sprite is on the Effects layer it is never checked
    /// again, until Reset or landing moves it back.
    /// </summary>
    private void OnAfterMouth(float y)
    {
        if (imageRenderer.sortingLayerName != effectLayer)
        {
            if (transform.position.y < y)
            {
                particleFX.SetActive(true);
                SwitchLayer(effectLayer);
            }
        }
    }

    /// <summary>
    /// Runs on enable and from Die; it returns the sorting layer and particles to their pre-launch
    /// state and allows the next LaunchBomb.
    /// </summary>
    private void Reset()
    {
        if (imageRenderer.sortingLayerName != monsterTongueLayer)
        {
            SwitchLayer(monsterTongueLayer);
        }

        particleFX.SetActive(false);
        hasLaunched = false;
    }

    private void Die()
    {
        Reset();
        this.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        Reset();
    }

    void OnDisable()
    {
        DeactivateBomb();
    }
}
