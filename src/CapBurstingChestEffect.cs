/*
 * Plays a chest-opening reward: the lid shakes, glows and flies off, then one crystal for each
 * entry passed to SetCrystalDataList flies out into a fanned layout. SetCrystalDataList must run
 * before PlayEffect, because the list is read when the lid sequence ends and its last callback
 * calls PlayFlyCrystal. Each landing crystal reports to ParticleTargetReached, which counts down
 * currentParticleCount and makes the overlay clickable once all have landed. A click on the
 * overlay then hides the crystals, restores the back button, raises the completion event and hides
 * the effect.
 */
using Common.Utils;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class CapBurstingChestEffect : VisualEffect {

    public tk2dUIItem overlay;
    public tk2dSprite boxCoverSprite;
    public tk2dSprite boxChestSprite;
    public tk2dSprite glowSprite;
    public Transform spawnParticleTrans;
    public ParticleSystem particleSystem;
    public float overlayClickDelay = 0.5f;

    public float startAngle = -60f;
    public float endAngle = 60f;

    private const float gemSpacingX = 160f;
    private const float gemSpacingY = 50f;
    /// <summary>
    /// Position of the first crystal's landing slot; the others are placed around and below it.
    /// </summary>
    public Vector2 gemCenterDest = new Vector2(0f, 150f);

    /// <summary>
    /// Crystals still flying; set to the spawn count, then decremented as each one lands.
    /// </summary>
    private int currentParticleCount;
    public float speed = 1000f;
    private List<GameObject> particleList;

    private List<CrystalData> crystalList;
    private void Awake() {
        overlay.OnClick += this.OverlayClickHandler;
    }


    void OverlayClickHandler() {
        overlay.enabled = false;
        this.DeactivateAllParticle(this.particleList);
        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = true;
        this.InvokeCompleteEvent();
        this.gameObject.SetActiveWithCheck(false);
    }

    public void SetCrystalDataList(List<CrystalData> crystalList) {
        // Copies the list, so later changes by the caller do not alter which crystals the next
        // play spawns.
        this.crystalList = new List<CrystalData>(crystalList);
    }

    public override void PlayEffect(System.Action onCompleteHandler, System.Action onTriggerHandler) {
        base.PlayEffect(onCompleteHandler, onTriggerHandler);

        // Puts the lid back over the chest, since a previous play left it at local Y 1500.
        boxCoverSprite.transform.localPosition = new Vector3(0f, 0f, -0.01f);
        glowSprite.SetAlpha(0f);
        this.gameObject.SetActive(true);
        // The overlay stays unclickable until ParticleTargetReached sees every crystal land.
        this.overlay.enabled = false;

        Vector3 originalScale = Vector3.one;
        // Joined tweens all start at time 0: the lid lifts one unit, scales to 1.1 and shakes for
        // 0.5 s while the glow brightens. At 0.5 s the lid's rotation returns to zero over 0.1 s,
        // then the lid moves to local Y 1500 in 0.2 s, and only after that do the particles play
        // and the crystals fly.
        DOTween.Sequence()
            .Append(boxCoverSprite.transform.DOMoveY(boxCoverSprite.transform.position.y + 1f, 0.1f))
            .Join(glowSprite.DOToAlpha(0.2f, 0.1f))
            .Join(boxCoverSprite.transform.DOScale(originalScale * 1.1f, 0.3f))
            .Join(boxCoverSprite.transform.DOShakePosition(0.5f, new Vector3(20f, 20f, 0f), 50, 90f))
            .Join(boxCoverSprite.transform.DOShakeRotation(0.5f, new Vector3(0f, 0.0f, 20f), vibrato: 30, randomness: 90f))
            .Join(glowSprite.DOToAlpha(1f, 0.2f).SetEase(Ease.InCubic))
            .Append(boxCoverSprite.transform.DORotate(Vector3.zero, 0.1f, RotateMode.Fast))
            .Append(boxCoverSprite.transform.DOLocalMoveY(1500f, 0.2f).SetEase(Ease.InOutSine))
            .AppendCallback(delegate {
                this.particleSystem.Play();
            })
            .AppendCallback(delegate {
                this.PlayFlyCrystal(this.crystalList);
            });
    }

    /// <summary>
    /// Spawns the crystals 0.5 s into the returned sequence. Each starts at spawnParticleTrans,
    /// flies at 1000 units per second to its slot's X at height 600, then at 700 units per second
    /// down into its slot. With a null or empty list nothing spawns and ParticleTargetReached never
    /// runs.
    /// </summary>
    Sequence PlayFlyCrystal(List<CrystalData> crystalList) {
        Sequence sequence = DOTween.Sequence();

        Vector3 origin = glowSprite.transform.position;
        float intervalDelay = 0.5f;
        if (crystalList != null && crystalList.Count > 0) {
            if (this.particleList != null) {
                this.DeactivateAllParticle(this.particleList);
            }
            this.particleList = new List<GameObject>();

            sequence.InsertCallback(intervalDelay, delegate {
                this.currentParticleCount = 0;
                ObjectPool crystalParticlePool = MonoSingleton<ObjectPoolManager>.Instance.GetPool(nameof(CrystalParticle));
                Vector2[] crystalDestinations = this.GetCrystalDestinations(crystalList.Count);
                for (int i = 0; i < crystalList.Count; i++) {
                    GameObject item = crystalParticlePool.RequestObject();
                    CrystalParticle crystalParticle = item.GetComponent<CrystalParticle>();
                    crystalParticle.SetCrystal(crystalList[i]);

                    crystalParticle.transform.position = this.spawnParticleTrans.position;
                    Vector3 crystalSpawnPosition = new Vector3(crystalDestinations [i].x, 600f, this.glowSprite.transform.position.z);
                    Vector3 crystalDestination = new Vector3(crystalDestinations [i].x, crystalDestinations [i].y, this.glowSprite.transform.position.z);

                    Quaternion rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(this.startAngle, this.endAngle), Vector3.forward);
                    Vector3 direction = rotation * Vector3.up;

                    Tween particleTween = crystalParticle.transform.DOMove(crystalSpawnPosition, 1000f)
                        .SetEase(Ease.OutExpo)
                        .SetSpeedBased()
                        .OnComplete(() => {

                            crystalParticle.transform.DOMove(crystalDestination, 700f)
                            .SetEase(Ease.InOutSine)
                            .SetSpeedBased()
                            .OnComplete(() => {
                                this.ParticleTargetReached(crystalParticle);
                            });
                        });

                    item.SetActive(true);
                    this.particleList.Add(item);
                    sequence.Join(particleTween);
                }

                // Set after every tween is created, so the countdown starts from the full number
                // spawned.
                currentParticleCount = this.particleList.Count;
            });
        }

        return sequence;
    }

    void DeactivateAllParticle(List<GameObject> list) {
        if (list != null) {
            for (int i = 0; i < list.Count; i++) {
                list[i].SetActive(false);
            }

            list.Clear();
        }
    }

    public void ParticleTargetReached(CrystalParticle particle) {

        currentParticleCount--;
        if (particle.gameObject.GetComponent<FloatingLoopTween>() != null) {
            particle.gameObject.GetComponent<FloatingLoopTween>().StartTween();
        }

        // Only the last crystal to land schedules the overlay, overlayClickDelay seconds later and
        // regardless of time scale.
        if (currentParticleCount == 0) {
            DOVirtual.DelayedCall(overlayClickDelay, delegate {
                this.overlay.enabled = true;
            }, ignoreTimeScale: true);
        }
    }

    /// <summary>
    /// Slot 0 is gemCenterDest; after it, slots alternate left and right, each left-right pair 160
    /// further out and 50 lower. For count 4 with the default centre (0, 150): (0, 150), (-160,
    /// 100), (160, 100), (-320, 50).
    /// </summary>
    Vector2[] GetCrystalDestinations(int count) {
        Vector2[] crystalDestinations = new Vector2[count];

        int multiplier = 0;

        for (int i = 0; i < count; i++) {

            if (i % 2 == 0) {
                crystalDestinations[i] = new Vector2(gemCenterDest.x + CapBurstingChestEffect.gemSpacingX * multiplier, gemCenterDest.y -  multiplier * CapBurstingChestEffect.gemSpacingY);
                multiplier++;
            } else{
                crystalDestinations[i] = new Vector2(gemCenterDest.x + CapBurstingChestEffect.gemSpacingX * -multiplier, gemCenterDest.y -  multiplier * CapBurstingChestEffect.gemSpacingY);
            }
        }
        return crystalDestinations;
    }

    public void Update() {
        // Pressing Space stops the lid's tweens and starts the effect again.
        if (Input.GetKeyDown(KeyCode.Space)) {
            boxCoverSprite.DOKill(false);
            PlayEffect();
        }
    }
}
