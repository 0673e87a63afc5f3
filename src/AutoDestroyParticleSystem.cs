/*
 * Destroys the particle system's object once the system's duration has passed after start.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class AutoDestroyParticleSystem : MonoBehaviour {

	void Start () {

		var self = this.GetComponent<ParticleSystem>();

		Destroy( gameObject, self.duration );
	}	
}
