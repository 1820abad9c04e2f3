/*
 * Bursts a gem reward into pooled gem particles that fly from this object to gemIcon, each adding
 * its share to the displayed gem total on arrival. PlayEffect activates the object; OnEnable then
 * fires the burst and deactivates the object at once, while the pooled particles fly on by
 * themselves.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class ClaimAchievementGemEffect : VisualEffect
{
	public Transform gemIcon;

	public int gemAmount;

	public int gemCount;

	public float explosionForce = 1000f;

	public float explosionForceVariance = 200f;

	public float startAngle;

	public float endAngle = 360f;

	private Transform thisTransform;

	private ObjectPool particlePool;

	private void Awake()
	{
		this.thisTransform = this.transform;
		this.particlePool = MonoSingleton<ObjectPoolManager>.Instance.GetPool("GemParticle");
	}

	private void OnEnable()
	{
		this.DoExplosionEffect();
		// Turning off straight away means the next PlayEffect enables the object again and so
		// fires a new burst.
		base.gameObject.SetActive(false);
	}

	protected virtual void DoExplosionEffect()
	{
		if (this.gemAmount <= 0)
		{
			return;
		}
		// With gems to give, gemCount must be above zero. The clamp keeps every particle at one gem
		// or more: 10 gems over 3 particles gives 4, 3, 3.
		if (this.gemCount > this.gemAmount)
		{
			this.gemCount = this.gemAmount;
		}
		int gemsPerParticle = this.gemAmount / this.gemCount;
		int remainder = this.gemAmount % this.gemCount;
		for (int i = 0; i < this.gemCount; i++)
		{
			GameObject particleObject = this.particlePool.RequestObject();
			ExplosionParticle particle = particleObject.GetComponent<ExplosionParticle>();
			GemParticle gemParticle = particleObject.GetComponent<GemParticle>();
			gemParticle.amount = gemsPerParticle;
			if (i < remainder)
			{
				gemParticle.amount++;
			}
			particle.OnTargetReached += this.ParticleTargetReached;
			particle.transform.position = this.thisTransform.position;
			particle.SetTarget(this.gemIcon);
			// Each particle leaves in a random direction between startAngle and endAngle, with
			// force 1000 ± 200 by default.
			Quaternion rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(this.startAngle, this.endAngle), Vector3.forward);
			Vector3 direction = rotation * Vector3.up;
			particle.SetExplosion(direction, this.explosionForce + UnityEngine.Random.Range(-this.explosionForceVariance, this.explosionForceVariance));
			particleObject.SetActive(true);
		}
	}

	private void ParticleTargetReached(ExplosionParticle particle)
	{
		// Unsubscribed because the pooled object is reused and would otherwise call this handler
		// again on a later burst.
		particle.OnTargetReached -= this.ParticleTargetReached;
		PlayerSystem.Instance.AddDisplayedGems(particle.GetComponent<GemParticle>().amount);
		particle.gameObject.SetActive(false);
	}

	public override void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
	{
		base.PlayEffect(onCompleteHandler, onTriggerHandler);

        base.gameObject.SetActive(true);
	}
}
