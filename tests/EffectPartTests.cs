/*
 * Checks two timing helpers on the simulated engine clock. A particle object must outlive 0.6
 * seconds but be gone by 1.6 seconds. A coroutine queue must finish each coroutine before starting
 * the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EffectPartTests
{
    [Fact]
    public void ParticleObjectIsDestroyedOnceItsParticlesDie()
    {
        GameSession.Start();
        GameObject effect = new GameObject("Effect");
        effect.AddComponent<AutoDestructParticleSystem>();

        GameSession.Wait(0.6f);
        // Unity's bool conversion of an object turns false once the object is destroyed.
        Assert.True(effect);
        GameSession.Wait(1f);
        Assert.False(effect);
    }

    private static IEnumerator Record(List<string> log, string name, float seconds)
    {
        log.Add(name + " start");
        yield return new WaitForSeconds(seconds);
        log.Add(name + " end");
    }

    [Fact]
    public void CoroutineQueueRunsEachToTheEndBeforeTheNext()
    {
        GameSession.Start();
        List<string> log = new List<string>();
        // The queue is built around a PopUp component on a new object, which it takes as its
        // owner.
        CoroutineQueue queue = new CoroutineQueue(new GameObject("Owner").AddComponent<PopUp>());

        queue.AddCoroutine(Record(log, "a", 1f));
        queue.AddCoroutine(Record(log, "b", 0.5f));
        // Two seconds covers both waits run one after the other, 1 + 0.5.
        GameSession.Wait(2f);

        // b is shorter, yet it starts only after a ends, so the queue does not run them side by
        // side.
        Assert.Equal(new[] { "a start", "a end", "b start", "b end" }, log);
    }
}
