/*
 * When disabled, this object deactivates itself and, if stopEffect is set, stops the linked
 * effect.
 */
using UnityEngine;

public class DisableEffectWhenParentDisabled : MonoBehaviour
{
	private void OnDisable()
	{
		base.gameObject.SetActive(false);
		if (this.visualEffect != null && this.stopEffect)
		{
			this.visualEffect.StopEffect();
		}
	}

	public VisualEffect visualEffect;

	public bool stopEffect = true;
}
