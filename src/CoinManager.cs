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

    /// <summary>Gold already given, shown as coinCount coins that burst from the position, each with its share, to be
    /// collected as dropped coins are.</summary>
    public void CreateCoinExplosion(BigNumber amount, int coinCount, Vector3 fromPosition)
    {
        BigNumber share = amount / coinCount;
        for (int i = 0; i < coinCount; i++)
        {
            CreateCoinDrop(share, fromPosition, coinDropArea.GetRandomPosition());
        }
    }

    /// <summary>Gems already given, shown as a burst from the position that flies to the gem counter.</summary>
    public void CreateGemExplosion(int amount, Vector3 fromPosition)
    {
        MonoSingleton<UIManager>.Instance.ShowGemExplosionEffect(amount, Mathf.Min(amount, 10), fromPosition, null);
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
