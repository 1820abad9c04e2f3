using DG.Tweening;
using UnityEngine;

/// <summary>
/// The gold coins that monsters and creatures drop: each falls to its spot, and once collected adds its gold to
/// the displayed gold.
/// </summary>
public class CoinManager : MonoSingleton<CoinManager>
{
    private const float dropDuration = 0.5f;
    private const float collectDelay = 1f;

    public BoxArea coinDropArea;
    // The HUD's gold icon, where collected coins fly.
    public Transform goldCoinIcon;

    /// <summary>A coin that reached the gold icon: its gold shows.</summary>
    public void PoolGold(BigNumber amount)
    {
        PlayerSystem.Instance.AddDisplayedGold(amount);
    }

    public void CreateCoinDrop(BigNumber amount, Vector3 fromPosition, Vector3 toPosition)
    {
        GameObject coin = MonoSingleton<ObjectPoolManager>.Instance.GetPool("CoinParticle").RequestObject();
        coin.GetComponent<CoinParticle>().amount = amount;
        coin.transform.position = fromPosition;
        coin.SetActive(true);

        DOTween.Sequence()
            .Append(DOTween.To(() => coin.transform.position, position => coin.transform.position = position, toPosition, dropDuration))
            .AppendInterval(collectDelay)
            .AppendCallback(() =>
            {
                PlayerSystem.Instance.AddDisplayedGold(amount);
                coin.SetActive(false);
            })
            .SetTarget(coin.transform);
    }
}
