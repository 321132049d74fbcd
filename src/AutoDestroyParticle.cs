/*
 * Destroys its game object once the particle system, children included, stops being alive.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class AutoDestroyParticle : MonoBehaviour {
	void Update()
	{
		if(!particleSystem.IsAlive(true)){
			Destroy(gameObject);
		}
	}
}
