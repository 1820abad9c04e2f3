/*
 * Holds the references on a pooled crystal particle and sets its sprite to the image that
 * CrystalManager returns for the given crystal's index.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class CrystalParticle : MonoBehaviour
{
	public void SetCrystal(CrystalData crystalData)
	{
		this.crystalSprite.SetSprite(MonoSingleton<CrystalManager>.Instance.GetCrystalSprite(crystalData.crystalIndex));
	}

	public ExplosionParticle explosionParticle;

	public tk2dBaseSprite crystalSprite;

	[FormerlySerializedAs("particleSystem")]
	public ParticleSystem effectsParticleSystem;
}
