/*
 * Connects the Tenjin SDK with the stored key on start and again each time the app resumes from
 * pause.
 */
using UnityEngine;


public class TenjinManager : MonoBehaviour {
	private string APK_KEY = "YOUR_TENJIN_API_KEY";

	void Start()
	{
		BaseTenjin instance = Tenjin.getInstance(APK_KEY);

		instance.Connect();
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{

		}
		else
		{
			BaseTenjin instance = Tenjin.getInstance(APK_KEY);
			
			instance.Connect();
		}
	}
}
