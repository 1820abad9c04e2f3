/*
 * Spawns one pooled crystal particle for each entry in crystalDataList. Each particle starts at
 * this object's position, is launched in a random direction, and is then aimed at
 * particleDestination. PlayEffect only activates the object; the burst itself runs in OnEnable,
 * which deactivates the object again so that every later activation fires a fresh burst.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CrystalExplosionEffect : VisualEffect
{
	private void Awake()
	{
		this.thisTransform = base.transform;
		this.particlePool = MonoSingleton<ObjectPoolManager>.Instance.GetPool("CrystalParticle");
	}

	private void OnEnable()
	{
		this.DoExplosionEffect();
		base.gameObject.SetActive(false);
	}

	private void DoExplosionEffect()
	{
		for (int i = 0; i < this.crystalDataList.Count; i++)
		{
			GameObject particleObject = this.particlePool.RequestObject();
			ExplosionParticle explosionParticle = particleObject.GetComponent<ExplosionParticle>();
			CrystalParticle crystalParticle = particleObject.GetComponent<CrystalParticle>();
			crystalParticle.SetCrystal(this.crystalDataList[i]);
			explosionParticle.transform.position = this.thisTransform.position;
			explosionParticle.SetTarget(this.particleDestination);
			// This is a random angle in degrees about Z, between startAngle and endAngle (0 to 360
			// by default); it rotates the up vector to give the launch direction.
			Quaternion rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(this.startAngle, this.endAngle), Vector3.forward);
			Vector3 explosionVec = rotation * Vector3.up;
			// With the default values, 1000 / 2 + Random(-100, 100) gives a launch force between
			// 400 and 600.
			explosionParticle.SetExplosion(explosionVec, this.explosionForce / 2f + UnityEngine.Random.Range(-this.explosionForceVariance / 2f, this.explosionForceVariance / 2f));
			particleObject.SetActive(true);
		}
	}

	public override void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
	{
		base.PlayEffect(onCompleteHandler, onTriggerHandler);
		base.gameObject.SetActive(true);
	}

	public Transform particleDestination;

	public List<CrystalData> crystalDataList;

	public float startAngle;

	public float explosionForce = 1000f;

	public float explosionForceVariance = 200f;

	public float endAngle = 360f;

	private Transform thisTransform;

	private ObjectPool particlePool;
}
