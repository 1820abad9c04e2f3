/*
 * Bursts offline gold into pooled coins that fly to the gold icon and bank their share when they
 * arrive. PlayEffect splits totalAmount evenly across coinCount coins and schedules their spawns
 * over spawnDuration. Each coin is launched as an explosion particle aimed at the CoinManager gold
 * icon. On arrival, ParticleTargetReached pools that coin's gold and deactivates it.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class OfflineGoldEffect : VisualEffect
{
    public BigNumber totalAmount = new BigNumber();

    public int coinCount;
    public float spawnDuration;
    public float tweenDuration;
    public float explosionForce = 1500f;
    public float explosionForceVariance = 500f;

    public tk2dSpriteData[] randomCoinSprite;

    private ObjectPool coinEffectPool;
    private Transform thisTransform;

    public override void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
    {
        base.PlayEffect(onCompleteHandler, onTriggerHandler);
        StartEffect();
    }

    private void StartEffect()
    {
        // Each coin carries an equal share; 1000 gold over 20 coins gives 50 per coin.
        BigNumber coinAmount = this.totalAmount / (BigNumber)this.coinCount;


        Sequence spawnTween = DOTween.Sequence();
        for (int i = 0; i < this.coinCount; i++)
        {
            // Spawns are spread evenly from 0 up to just under spawnDuration: 4 coins over 1 s
            // fire at 0, 0.25, 0.5 and 0.75 s.
            spawnTween.InsertCallback((this.spawnDuration * i) / this.coinCount, () => SpawnCoinParticle(coinAmount));
        }
    }


    /// <summary>
    /// Moves a coin on a Catmull-Rom path from the effect, through a point 300 units away in a
    /// random direction, to the gold icon, then pools its amount and deactivates it. Both
    /// Random.Range bounds equal tweenDuration, so the time is exactly tweenDuration.
    /// </summary>
    private Tween SpawnCoinEffect(double coinAmount, float tweenDuration)
    {
        GameObject coinEffectObject = MonoSingleton<ObjectPoolManager>.Instance.GetPool("CoinEffect").RequestObject();
        coinEffectObject.GetComponent<tk2dBaseSprite>().SetSprite(this.randomCoinSprite.Choice());
        coinEffectObject.SetActive(true);
        Transform coinEffectTransform = coinEffectObject.transform;
        coinEffectTransform.localEulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0f, 360f));

        Quaternion rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), Vector3.forward);

        Vector3[] path = new Vector3[3];
        path[0] = base.transform.position;
        path[1] = path[0] + rotation * new Vector3(0f, 300f, 0f);

        path[2] = MonoSingleton<CoinManager>.Instance.goldCoinIcon.position;
        coinEffectTransform.position = path[0];

        return coinEffectTransform.DOPath(path, UnityEngine.Random.Range(tweenDuration * 1f, tweenDuration * 1f), PathType.CatmullRom, PathMode.Full3D, 10, null).SetEase(Ease.InOutSine).OnComplete(delegate
        {
            MonoSingleton<CoinManager>.Instance.PoolGold((BigNumber)coinAmount);
            coinEffectObject.SetActive(false);
        });
    }

    private void SpawnCoinParticle(BigNumber coinAmount)
    {
        GameObject coinEffectObject = MonoSingleton<ObjectPoolManager>.Instance.GetPool("CoinEffect").RequestObject();
        coinEffectObject.GetComponent<tk2dBaseSprite>().SetSprite(this.randomCoinSprite.Choice());
        Transform coinEffectTransform = coinEffectObject.transform;
        coinEffectTransform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0f, 360f));
        coinEffectTransform.position = base.transform.position;
        CoinParticle coinParticle = coinEffectObject.GetComponent<CoinParticle>();
        coinParticle.amount = coinAmount;
        ExplosionParticle explosionParticle = coinEffectObject.GetComponent<ExplosionParticle>();
        // Subscribed per spawn and removed on arrival; the pooled object can be requested again,
        // and without the removal one arrival would call the handler more than once.
        explosionParticle.OnTargetReached += this.ParticleTargetReached;
        explosionParticle.SetTarget(MonoSingleton<CoinManager>.Instance.goldCoinIcon);
        Quaternion rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), Vector3.forward);
        Vector3 direction = rotation * Vector3.up;
        // Force is explosionForce plus a random offset within explosionForceVariance either way;
        // with the defaults 1500 and 500 it lies between 1000 and 2000.
        explosionParticle.SetExplosion(direction, this.explosionForce + UnityEngine.Random.Range(-this.explosionForceVariance, this.explosionForceVariance));
        coinEffectObject.SetActive(true);
    }

    private void ParticleTargetReached(ExplosionParticle explosionParticle)
    {
        explosionParticle.OnTargetReached -= this.ParticleTargetReached;
        MonoSingleton<CoinManager>.Instance.PoolGold(explosionParticle.GetComponent<CoinParticle>().amount);
        explosionParticle.gameObject.SetActive(false);
    }
}
