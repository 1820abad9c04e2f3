/*
 * Shows a mission reward: a sprite pops in with a spinning glow, swaps to a second image, then
 * releases waves of pooled particles for gems, crystals, skill points, chests and trophies before
 * shrinking away. PlayEffect builds the outer sequence and nests the wave sequence from
 * DoExplosionTween inside it, so the shrink waits for every wave callback. A wave is spawned only
 * when its amount is positive; its particles fly to their destination if one is set and otherwise
 * fall under gravity. Gem particles add their amount to the displayed gem total as they arrive,
 * and a tutorial trigger fires one second after the last wave.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ClaimMissionGemEffect : VisualEffect
{
	[Header("Effect")]
	public tk2dBaseSprite sprite;

	public Transform glowTransform;

	public float delay;

	public tk2dSpriteData spriteData1;

	public tk2dSpriteData spriteData2;

	[Header("Gem")]
	public Transform gemDestination;

	public int gemAmount;

	public int gemCount;

	[Header("Crystal")]
	public Transform crystalDestination;

	public List<CrystalData> crystalDataList;

	[Header("Skill Point")]
	public Transform skillPointDestination;

	public int skillPointAmount;

	[Header("Trophy")]
	public Transform trophyDestination;

	public int trophyAmount;

	[Header("Chest")]
	public Transform chestDestination;

	public int chestAmount;

	[Header("Gravity")]
	public float gravity;

	/// <summary>
	/// Random spread added to gravity for each particle: gravity ± 5 by default.
	/// </summary>
	public float gravityVariance = 5f;

	/// <summary>
	/// Y limit handed to particles that fall under gravity instead of flying to a destination.
	/// </summary>
	public float positionLimitY = -2000f;

	[Header("Explosion")]
	public float explosionForce = 1300f;

	public float explosionForceVariance = 400f;

	public float startAngle = -60f;

	public float endAngle = 60f;

	private Transform thisTransform;

	private void Awake()
	{
		this.thisTransform = this.transform;
	}

	public override void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
	{
		base.PlayEffect(onCompleteHandler, onTriggerHandler);
		this.sprite.SetSprite(this.spriteData1);
		this.sprite.transform.localScale = Vector3.zero;
		this.glowTransform.localScale = Vector3.zero;
		// Timeline: the sprite grows over 0.2 s with the glow starting at 0.1 s, then the delay,
		// the image swap, a 0.2 s pause, the wave sequence, another 0.2 s pause, and finally the
		// sprite and then the glow shrink one after the other.
		DOTween.Sequence().Append(this.sprite.transform.DOScale(1f, 0.2f)).Insert(0.1f, this.glowTransform.DOScale(1f, 0.2f))
			.AppendInterval(delay)
			.AppendCallback(delegate
			{
				this.sprite.SetSprite(this.spriteData2);
			})
			.AppendInterval(0.2f)
			.Append(this.DoExplosionTween())
			.AppendInterval(0.2f)
			.Append(this.sprite.transform.DOScale(0f, 0.2f))
			.Append(this.glowTransform.DOScale(0f, 0.2f))
			.OnComplete(delegate
			{
				base.gameObject.SetActive(false);
				// Stops the separate glow rotation started below, which may still be running.
				this.glowTransform.DOKill(false);
				this.InvokeCompleteEvent();
			});
		// Runs beside the sequence, not inside it: half a turn over 4 s, added to the current
		// world rotation.
		this.glowTransform.DORotate(new Vector3(0f, 0f, -180f), 4f, RotateMode.WorldAxisAdd);
		// Activated after the tweens are set up; the sprite and glow start at zero scale, so
		// nothing shows before they grow.
		base.gameObject.SetActive(true);
	}

	/// <summary>
	/// Inserts one callback per reward type that is present, each 0.5 s after the previous one,
	/// starting at 0.5 s. With only gems and trophies, gems spawn at 0.5 s, trophies at 1.0 s and
	/// the tutorial trigger fires at 2.5 s.
	/// </summary>
	private Sequence DoExplosionTween()
	{
		Sequence sequence = DOTween.Sequence();
		// Clamped before the split so that every gem particle carries at least one gem; for
		// example, 2 gems asked over 5 particles become 2 particles of one gem each.
		if (this.gemCount > this.gemAmount)
		{
			this.gemCount = this.gemAmount;
		}
		float waveTime = 0.5f;
		if (this.gemAmount > 0)
		{
			// Gem amount and count are read when this callback runs, not when the sequence is
			// built.
			sequence.InsertCallback(waveTime, delegate
			{
				// The remainder goes to the first particles: 7 gems over 3 particles gives 3, 2,
				// 2.
				int gemsPerParticle = this.gemAmount / this.gemCount;
				int remainder = this.gemAmount % this.gemCount;
				ObjectPool pool = MonoSingleton<ObjectPoolManager>.Instance.GetPool("GemParticle");
				for (int j = 0; j < this.gemCount; j++)
				{
					GameObject particleObject = pool.RequestObject();
					ExplosionParticle particle = particleObject.GetComponent<ExplosionParticle>();
					GemParticle gemParticle = particleObject.GetComponent<GemParticle>();
					gemParticle.amount = gemsPerParticle;
					if (j < remainder)
					{
						gemParticle.amount++;
					}
					// Only gem waves subscribe to arrival here; the other waves register no
					// handler.
					particle.OnTargetReached += this.GemParticleTargetReached;
					particle.transform.position = this.thisTransform.position;
					// A destination takes priority over gravity; with neither set, the particle
					// only gets its explosion.
					if (this.gemDestination != null)
					{
						particle.SetTarget(this.gemDestination);
					}
					else if (this.gravity != 0f)
					{
						particle.SetGravity(this.gravity + UnityEngine.Random.Range(-this.gravityVariance, this.gravityVariance));
						particle.SetPositionLimitY(this.positionLimitY);
					}
					Quaternion rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(this.startAngle, this.endAngle), Vector3.forward);
					Vector3 direction = rotation * Vector3.up;
					particle.SetExplosion(direction, this.explosionForce + UnityEngine.Random.Range(-this.explosionForceVariance, this.explosionForceVariance));
					particleObject.SetActive(true);
				}
			});
			waveTime += 0.5f;
		}
		if (this.crystalDataList != null && this.crystalDataList.Count > 0)
		{
			sequence.InsertCallback(waveTime, delegate
			{
				// Each crystal particle carries one CrystalData entry, so this wave has one
				// particle per list entry.
				ObjectPool pool = MonoSingleton<ObjectPoolManager>.Instance.GetPool("CrystalParticle");
				for (int j = 0; j < this.crystalDataList.Count; j++)
				{
					GameObject particleObject = pool.RequestObject();
					ExplosionParticle particle = particleObject.GetComponent<ExplosionParticle>();
					CrystalParticle crystalParticle = particleObject.GetComponent<CrystalParticle>();
					crystalParticle.SetCrystal(this.crystalDataList[j]);
					particle.transform.position = this.thisTransform.position;
					if (this.crystalDestination != null)
					{
						particle.SetTarget(this.crystalDestination);
					}
					else if (this.gravity != 0f)
					{
						particle.SetGravity(this.gravity + UnityEngine.Random.Range(-this.gravityVariance, this.gravityVariance));
						particle.SetPositionLimitY(this.positionLimitY);
					}
					Quaternion rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(this.startAngle, this.endAngle), Vector3.forward);
					Vector3 direction = rotation * Vector3.up;
					// Crystals use half the force and half the spread: 650 ± 200 with the
					// defaults.
					particle.SetExplosion(direction, this.explosionForce / 2f + UnityEngine.Random.Range(-this.explosionForceVariance / 2f, this.explosionForceVariance / 2f));
					particleObject.SetActive(true);
				}
			});
			waveTime += 0.5f;
		}
		if (this.skillPointAmount > 0)
		{
			sequence.InsertCallback(waveTime, delegate
			{
				ObjectPool pool = MonoSingleton<ObjectPoolManager>.Instance.GetPool("SkillPointParticle");
				// One particle per skill point, with no amount attached.
				for (int j = 0; j < this.skillPointAmount; j++)
				{
					GameObject particleObject = pool.RequestObject();
					ExplosionParticle particle = particleObject.GetComponent<ExplosionParticle>();
					particle.transform.position = this.thisTransform.position;
					if (this.skillPointDestination != null)
					{
						particle.SetTarget(this.skillPointDestination);
					}
					else if (this.gravity != 0f)
					{
						particle.SetGravity(this.gravity + UnityEngine.Random.Range(-this.gravityVariance, this.gravityVariance));
						particle.SetPositionLimitY(this.positionLimitY);
					}
					Quaternion rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(this.startAngle, this.endAngle), Vector3.forward);
					Vector3 direction = rotation * Vector3.up;
					particle.SetExplosion(direction, this.explosionForce + UnityEngine.Random.Range(-this.explosionForceVariance, this.explosionForceVariance));
					particleObject.SetActive(true);
				}
			});
			waveTime += 0.5f;
		}
		if (this.chestAmount > 0)
		{
			sequence.InsertCallback(waveTime, delegate
			{
				ObjectPool pool = MonoSingleton<ObjectPoolManager>.Instance.GetPool("ChestParticle");
				for (int j = 0; j < this.chestAmount; j++)
				{
					GameObject particleObject = pool.RequestObject();
					ExplosionParticle particle = particleObject.GetComponent<ExplosionParticle>();
					particle.transform.position = this.thisTransform.position;
					if (this.chestDestination != null)
					{
						particle.SetTarget(this.chestDestination);
					}
					else if (this.gravity != 0f)
					{
						particle.SetGravity(this.gravity + UnityEngine.Random.Range(-this.gravityVariance, this.gravityVariance));
						particle.SetPositionLimitY(this.positionLimitY);
					}
					Quaternion rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(this.startAngle, this.endAngle), Vector3.forward);
					Vector3 direction = rotation * Vector3.up;
					particle.SetExplosion(direction, this.explosionForce + UnityEngine.Random.Range(-this.explosionForceVariance, this.explosionForceVariance));
					particleObject.SetActive(true);
				}
			});
			waveTime += 0.5f;
		}
		if (this.trophyAmount > 0)
		{
			sequence.InsertCallback(waveTime, delegate
			{
				ObjectPool pool = MonoSingleton<ObjectPoolManager>.Instance.GetPool("TrophyParticle");
				int trophyParticleCount = 0;
				// Trophy particles grow more slowly than the amount: 10 trophies give 5 particles,
				// 100 give 15, 1000 give 50, and an amount of 1 gives none.
				if (this.trophyAmount <= 20)
				{
					trophyParticleCount = this.trophyAmount / 2;
				}
				else if (this.trophyAmount <= 400)
				{
					trophyParticleCount = 10 + this.trophyAmount / 20;
				}
				else
				{
					trophyParticleCount = 30 + this.trophyAmount / 50;
				}
				for (int j = 0; j < trophyParticleCount; j++)
				{
					GameObject particleObject = pool.RequestObject();
					ExplosionParticle particle = particleObject.GetComponent<ExplosionParticle>();
					particle.transform.position = this.thisTransform.position;
					if (this.trophyDestination != null)
					{
						particle.SetTarget(this.trophyDestination);
					}
					else if (this.gravity != 0f)
					{
						particle.SetGravity(this.gravity + UnityEngine.Random.Range(-this.gravityVariance, this.gravityVariance));
						particle.SetPositionLimitY(this.positionLimitY);
					}
					Quaternion rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(this.startAngle, this.endAngle), Vector3.forward);
					Vector3 direction = rotation * Vector3.up;
					particle.SetExplosion(direction, this.explosionForce + UnityEngine.Random.Range(-this.explosionForceVariance, this.explosionForceVariance));
					particleObject.SetActive(true);
				}
			});
			waveTime += 0.5f;
		}
		// Fires one second after the last wave, or at 1.5 s when no reward type is present.
		sequence.InsertCallback(waveTime + 1f, delegate
		{
			MonoSingleton<GameManager>.Instance.TriggerTutorial();
		});
		return sequence;
	}

	private void GemParticleTargetReached(ExplosionParticle particle)
	{
		// Unsubscribes so that the pooled particle, when reused elsewhere, does not report here
		// again.
		particle.OnTargetReached -= this.GemParticleTargetReached;
		PlayerSystem.Instance.AddDisplayedGems(particle.GetComponent<GemParticle>().amount);
		particle.gameObject.SetActive(false);
	}
}
