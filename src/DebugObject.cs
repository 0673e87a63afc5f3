/*
 * Activates only in debug mode; inactive ones move to local Y 2000.
 */
using UnityEngine;

public class DebugObject : MonoBehaviour
{
	void Awake()
	{
		gameObject.SetActive( DebugManager.Instance.IsDebug() );
		if( gameObject.activeSelf == false )
		{
			transform.SetLocalPositionY( 2000f );
		}
	}
}
