/*
 * When the root object starts, it adds a non-root copy to every renderer and particle system under
 * it, and each copy destroys its renderer's materials when destroyed.
 */
using System;
using UnityEngine;

public class AutoDestroyMaterials : MonoBehaviour {

	[NonSerialized]
	public bool IsRoot = true;

	void Start () {

		if( IsRoot ) {

			var list = this.GetComponentsInChildren<Renderer>();
			for( int i = 0; i < list.Length; i++ ) {
				// GetComponentsInChildren includes this object, so the root's own renderer also
				// gets a non-root copy.
				list[i].gameObject.AddComponent<AutoDestroyMaterials>().IsRoot = false;
			}

			var list2 = this.GetComponentsInChildren<ParticleSystem>();
			for( int i = 0; i < list2.Length; i++ ) {
				if( list2[i].GetComponent<Renderer>() == null ) {
					list2[i].gameObject.AddComponent<AutoDestroyMaterials>().IsRoot = false;
				}
			}
		}
	}

	private void OnDestroy() {
		
		if( IsRoot ) {
			return;
		}

		var rd = this.GetComponent<Renderer>();

		if( rd != null && rd.materials != null ) {

			foreach( var m in rd.materials ) {
				DestroyImmediate( m );
			}
		}
	}
}
