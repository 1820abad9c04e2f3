/*
 * Bursts conchAmount pooled particles from this object toward particleDestination. PlayEffect
 * activates the object; OnEnable picks the pool from isLegendary, fires the burst and deactivates
 * the object again, leaving the particles to fly on by themselves.
 */
using System;
using UnityEngine;

public class ConchExplosionEffect : VisualEffect
{
	public Transform particleDestination;

	public int conchAmount;

	public bool isLegendary;

	public float explosionForce = 1000f;

	public float explosionForceVariance = 200f;

	public float startAngle;

	public float endAngle = 360f;

	private Transform thisTransform;

	private ObjectPool particlePool;

	private void Awake()
	{
		this.thisTransform = this.transform;
		this.particlePool = MonoSingleton<ObjectPoolManager>.Instance.GetPool("ChestParticle");
	}

	private void OnEnable()
	{
		// Chosen on every enable, replacing the pool picked in Awake, so changing isLegendary
		// between plays switches pools.
		if (!this.isLegendary)
		{
			this.particlePool = MonoSingleton<ObjectPoolManager>.Instance.GetPool("ChestParticle");
		}
		else
		{
			this.particlePool = MonoSingleton<ObjectPoolManager>.Instance.GetPool("EventChestParticle");
		}
		this.DoExplosionEffect();
		base.gameObject.SetActive(false);
	}

	private void DoExplosionEffect()
	{
		// A conchAmount of zero or less spawns nothing.
		for (int i = 0; i < this.conchAmount; i++)
		{
			GameObject particleObject = this.particlePool.RequestObject();
			ExplosionParticle particle = particleObject.GetComponent<ExplosionParticle>();
			particle.transform.position = this.thisTransform.position;
			particle.SetTarget(this.particleDestination);
			Quaternion rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(this.startAngle, this.endAngle), Vector3.forward);
			Vector3 direction = rotation * Vector3.up;
			// Half the configured force and spread: 500 ± 100 with the defaults.
			particle.SetExplosion(direction, this.explosionForce / 2f + UnityEngine.Random.Range(-this.explosionForceVariance / 2f, this.explosionForceVariance / 2f));
			particleObject.SetActive(true);
		}
	}

	public override void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
	{
		base.PlayEffect(onCompleteHandler, onTriggerHandler);
		base.gameObject.SetActive(true);
	}
}
