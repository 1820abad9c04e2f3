/*
 * Carries the BigNumber coin amount held by one coin particle.
 */
using UnityEngine;

public class CoinParticle : MonoBehaviour {
	public BigNumber amount = default(BigNumber);
}
