/*
 * Polls the particle system every half second once the object is enabled. When the system and its
 * children have finished, it deactivates or destroys the object depending on OnlyDeactivate.
 */
using UnityEngine;
using System.Collections;

public class AutoDestructParticleSystem : MonoBehaviour {

    protected virtual ParticleSystem TargetParticleSystem {
        get {
            // Falls back to the ParticleSystem on this object when none is assigned, and caches
            // it.
            if (targetParticleSystem == null)
            {
                targetParticleSystem = GetComponent<ParticleSystem>();
            }
            
            return targetParticleSystem;
        }
    }

	public bool OnlyDeactivate = false;
    public ParticleSystem targetParticleSystem;

	void OnEnable () {
		StartCoroutine("CheckIfAlive");
	}
	
	IEnumerator CheckIfAlive () {
		while(true) {
            yield return new WaitForSeconds(0.5f);
            if(!TargetParticleSystem.IsAlive(true)) {
                if (OnlyDeactivate)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    Destroy(gameObject);
                }
				break;
			}    
		}
	}
}
