/*
 * Records suspected cheating as cause codes on PlayerSystem and uploads them in batches. Load
 * schedules CheckCheatAttempts every 60 seconds and runs the key-hash and gem-range checks once,
 * while init subscribes to ObscuredPrefs tampering. The upload callback removes exactly the codes
 * that were sent and then saves, so codes added while an upload is in progress stay queued for the
 * next run.
 */
using System.Collections.Generic;

using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class AntiCheatHelper : MonoSingleton<AntiCheatHelper>
{
	private const string KEY_HASH_DIFF = "KeyHashDiff";
	private const string PEARLS_LIMIT = "PearlsLimit";
	private const string PLUGIN_DETECTION = "PluginDetection";
	private const string SAVE_FILE_EDIT = "SaveFileEdit";

	protected override void init()
	{
		base.init();
		
		ObscuredPrefs.onAlterationDetected += OnSaveFileEditDetected;
	}
	
	public void Load()
	{
		// Check for cheat attempts every min
		InvokeRepeating("CheckCheatAttempts", 0.01f, 60f);
		
		CheckAll();
	}

	private void OnSaveFileEditDetected()
	{
		PlayerSystem.Instance.AddCheatAttempt(SAVE_FILE_EDIT);
	}

	public void OnCheatDetected(string cause)
	{
		// The cause argument is ignored, and AddCheatAttempt is always called with the
		// plugin-detection code.
		PlayerSystem.Instance.AddCheatAttempt(PLUGIN_DETECTION);
	}

	public void CheckAll()
	{
		CheckKeyHash();
		CheckResources();
	}

	public void CheckKeyHash()
	{
		if(PluginAgent.Instance.getAPKKeyHash().Trim() != "w4SJ48nIkPT0AnmwyCFYE43cAcI=")
		{
			PlayerSystem.Instance.AddCheatAttempt(KEY_HASH_DIFF);
		}
	}
	
	public void CheckResources()
	{
		if ((int)PlayerSystem.Instance.Gems >= 880000 || (int)PlayerSystem.Instance.Gems < -10)
		{
			PlayerSystem.Instance.AddCheatAttempt(PEARLS_LIMIT);
		}
	}
	
	private void CheckCheatAttempts()
	{
		List<string> cheatAttempts = PlayerSystem.Instance.GetCheatAttempts();
		// Nothing is uploaded when no attempts are queued.
		if (cheatAttempts.Count > 0)
		{
			CloudSaveManager.Instance.UploadCheatAttempts(cheatAttempts, CheckCheatAttemptsCallback);
		}
	}
	
	private void CheckCheatAttemptsCallback(List<string> cheatAttempts)
	{
		PlayerSystem.Instance.RemoveCheatAttempts(cheatAttempts);
		
		GameManager.Instance.SaveGame(true);
	}
}
