/*
 * Plays a one-shot dragon sequence in which the dragon climbs from below and drops a reward burst
 * at each of five stops: gems, crystals, skill points, then two conch bursts. Each burst comes
 * with a pearl particle at a point offset below the dragon. Meanwhile the hands sway and three
 * firework systems fire on a fixed schedule. DragonMove builds the climb, and PlayEffect layers
 * the fireworks, hand tweens and completion on top of it, firing the trigger event before anything
 * moves.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class DragonEffect : VisualEffect
{
	private void Awake()
	{
		this.sequence = DOTween.Sequence();
	}

	public override void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
	{
		base.PlayEffect(onCompleteHandler, onTriggerHandler);
		base.InvokeTriggerEvent();
		base.gameObject.SetActive(true);
		this.sequence = this.DragonMove();
		// Six 1 s yoyo loops make three out-and-back sways, lasting 6 s in all.
		this.leftHandTransform.DOLocalRotate(new Vector3(0f, 0f, 15f), 1f, RotateMode.Fast).SetLoops(6, LoopType.Yoyo);
		this.rightHandTransform.DOLocalRotate(new Vector3(0f, 180f, -15f), 1f, RotateMode.Fast).SetLoops(6, LoopType.Yoyo);
		// Firework times count from the start of the sequence. Index 0 also plays the firework
		// sound at 0 s and 2 s, and fireworkParticleSystems needs at least three entries.
		this.sequence.InsertCallback(0f, delegate()
		{
			this.fireworkParticleSystems[0].Play();
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.CNY_SPECIAL_FIREWORK, false, 1f);
		}).InsertCallback(0.4f, delegate()
		{
			this.fireworkParticleSystems[1].Play();
		}).InsertCallback(0.7f, delegate()
		{
			this.fireworkParticleSystems[2].Play();
		}).InsertCallback(2f, delegate()
		{
			this.fireworkParticleSystems[1].Play();
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.CNY_SPECIAL_FIREWORK, false, 1f);
		}).InsertCallback(2.2f, delegate()
		{
			this.fireworkParticleSystems[2].Play();
		}).InsertCallback(2.4f, delegate()
		{
			this.fireworkParticleSystems[0].Play();
		});
		// The climb lasts 3 s (1 + 0.3 + 0.3 + 0.2 + 0.2 + 1). With this 2 s pause, the object
		// hides and the complete event fires 5 s after play starts.
		this.sequence.AppendInterval(2f);
		this.sequence.OnComplete(delegate()
		{
			base.gameObject.SetActive(false);
			base.InvokeCompleteEvent();
		});
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.CNY_SPECIAL_FLY, false, 1f);
	}

	private Sequence DragonMove()
	{
		Sequence sequence = DOTween.Sequence();
		// The dragon starts 1500 units below its local origin. The relative moves then take it
		// through -700, -400, -100, 200 and 500, with one reward burst at each, and finally to
		// 2000.
		this.dragonTransform.localPosition = new Vector3(0f, -1500f, 0f);
		// The x and z of this start position are kept; each burst rewrites only y before
		// converting the point to UI space.
		Vector3 hairPosition = this.dragonTransform.localPosition;
		for (int i = 0; i < this.sparkParticleSystems.Length; i++)
		{
			this.sparkParticleSystems[i].gameObject.SetActive(true);
		}
		Sequence moveSequence = DOTween.Sequence();
		moveSequence.Insert(0f, this.dragonTransform.DOLocalMoveY(800f, 1f, false).SetRelative().OnComplete(delegate()
		{
			// Each burst point sits hairOffsetY (670) below the dragon's current world y; for
			// example, a world y of 100 puts the burst at -570.
			hairPosition.y = this.dragonTransform.position.y - hairOffsetY;
			MonoSingleton<UIManager>.Instance.ShowGemExplosionEffect(this.gemAmount, 20, new Vector3?(MonoSingleton<UIManager>.Instance.GameWorldToUiPosition(hairPosition)), new float?(-40f));
			this.pearlExplodeParticleSystem.transform.position = MonoSingleton<UIManager>.Instance.GameWorldToUiPosition(hairPosition);
			this.pearlExplodeParticleSystem.Play();
		})).Append(this.dragonTransform.DOLocalMoveY(300f, 0.3f, false).SetRelative().OnComplete(delegate()
		{
			List<CrystalData> crystals = new List<CrystalData>();
			// Fifteen crystals are drawn from CrystalManager when the second stop is reached, not
			// when the effect starts.
			for (int j = 0; j < 15; j++)
			{
				crystals.Add(MonoSingleton<CrystalManager>.Instance.GetRandomNewCrystal());
			}
			hairPosition.y = this.dragonTransform.position.y - hairOffsetY;
			MonoSingleton<UIManager>.Instance.ShowCrystalExplosionEffect(crystals, new Vector3?(MonoSingleton<UIManager>.Instance.GameWorldToUiPosition(hairPosition)), new float?(-40f));
			this.pearlExplodeParticleSystem.transform.position = MonoSingleton<UIManager>.Instance.GameWorldToUiPosition(hairPosition);
			this.pearlExplodeParticleSystem.Play();
		})).Append(this.dragonTransform.DOLocalMoveY(300f, 0.3f, false).SetRelative().OnComplete(delegate()
		{
			hairPosition.y = this.dragonTransform.position.y - hairOffsetY;
			MonoSingleton<UIManager>.Instance.ShowSkillPointExplosionEffect(20, new Vector3?(MonoSingleton<UIManager>.Instance.GameWorldToUiPosition(hairPosition)), new float?(-40f));
			this.pearlExplodeParticleSystem.transform.position = MonoSingleton<UIManager>.Instance.GameWorldToUiPosition(hairPosition);
			this.pearlExplodeParticleSystem.Play();
		})).Append(this.dragonTransform.DOLocalMoveY(300f, 0.2f, false).SetRelative().OnComplete(delegate()
		{
			hairPosition.y = this.dragonTransform.position.y - hairOffsetY;
			MonoSingleton<UIManager>.Instance.ShowConchExplosionEffect(6, false, new Vector3?(MonoSingleton<UIManager>.Instance.GameWorldToUiPosition(hairPosition)), new float?(-40f));
			this.pearlExplodeParticleSystem.transform.position = MonoSingleton<UIManager>.Instance.GameWorldToUiPosition(hairPosition);
			this.pearlExplodeParticleSystem.Play();
		})).Append(this.dragonTransform.DOLocalMoveY(300f, 0.2f, false).SetRelative().OnComplete(delegate()
		{
			hairPosition.y = this.dragonTransform.position.y - hairOffsetY;
			MonoSingleton<UIManager>.Instance.ShowConchExplosionEffect(2, true, new Vector3?(MonoSingleton<UIManager>.Instance.GameWorldToUiPosition(hairPosition)), new float?(-40f));
			this.pearlExplodeParticleSystem.transform.position = MonoSingleton<UIManager>.Instance.GameWorldToUiPosition(hairPosition);
			this.pearlExplodeParticleSystem.Play();
		})).Append(this.dragonTransform.DOLocalMoveY(1500f, 1f, false).SetRelative());
		// Wrapping the climb in an outer sequence lets PlayEffect insert timed callbacks and
		// append the final pause around it.
		sequence.Join(moveSequence);
		return sequence;
	}

	public int gemAmount;

	public Transform dragonTransform;

	public Transform leftHandTransform;

	public Transform rightHandTransform;

	public ParticleSystem pearlExplodeParticleSystem;

	public ParticleSystem[] sparkParticleSystems;

	public ParticleSystem[] fireworkParticleSystems;

	/// <summary>
	/// This world-space distance is subtracted from the dragon's y to place each reward burst.
	/// </summary>
	private const int hairOffsetY = 670;

	private Sequence sequence;
}
