/*
 * Listens for the global KeyEngineCollider event. When it fires, this turns off the engine
 * particles, plays the explosion particles and asks the nearest FloorBreakDown on this object or
 * its parents to start breaking the floor.
 */
using UnityEngine;
using Quest1.Level;

public class LevelEngine : MonoBehaviour {
	
	public GameObject ParticleSystem1;
	public GameObject ParticleSystem2;

	public GameObject ParticleSystemExplode;

	
	void Start () {
		// The handler is removed again in OnDestroy, so the static event keeps no reference to a
		// destroyed object.
		CommonEvents.KeyEngineCollider += KeyEngineColliderHandler;
	}
	
	void OnDestroy () {
		CommonEvents.KeyEngineCollider -= KeyEngineColliderHandler;
	}

	void KeyEngineColliderHandler () {
		ParticleSystem1.SetActive(false);

		// ParticleSystem2 is optional. ParticleSystem1 and ParticleSystemExplode must be assigned.
		if (ParticleSystem2 != null) {
			ParticleSystem2.SetActive(false);
		}

		ParticleSystemExplode.GetComponent<ParticleSystem>().Play();

		StartFloorBreak();
	}

	private void StartFloorBreak () {
		FloorBreakDown floorBreak = gameObject.GetComponentInParent<FloorBreakDown>();

		if (floorBreak != null) {
			floorBreak.StartFloorBreak(2.0f);
		}
	}
}
