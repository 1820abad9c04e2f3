/*
 * Runs queued coroutines one at a time, in the order they were added, on the given MonoBehaviour.
 * The constructor starts the single loop, which waits a frame while the queue is empty and
 * otherwise waits for the front coroutine to finish before starting the next one.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class CoroutineQueue
{
	private MonoBehaviour monobehaviour;
	private List<IEnumerator> coroutineList = new List<IEnumerator>();
	private bool isChecking;
	
	public CoroutineQueue(MonoBehaviour monobehaviour)
	{
		this.monobehaviour = monobehaviour;
		
		this.monobehaviour.StartCoroutine(CheckCoroutines());
	}
	
	public void AddCoroutine(IEnumerator coroutine)
	{
		coroutineList.Add(coroutine);
	}
	
	public IEnumerator CheckCoroutines()
	{
		// Stops a second loop from starting, since two loops would run two queued items at once.
		if (isChecking)
		{
			yield break;
		}
		
		isChecking = true;
		
		while (true)
		{
			if (coroutineList.Count > 0)
			{
				IEnumerator coroutine = coroutineList[0];
				coroutineList.Remove(coroutine);
				
				yield return monobehaviour.StartCoroutine(coroutine);
			}
			else
			{
				yield return null;
			}
		}
	}
}
