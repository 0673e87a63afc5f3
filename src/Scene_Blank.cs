/*
 * Plays a splash transition. The fade sprite starts opaque, and after one frame its alpha drops by
 * 0.025 each frame. Once the audio manager reports its resources loaded, the main scene is loaded
 * by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class Scene_Blank : MonoBehaviour
{
    [SerializeField][Header("フェード画像")]
    tk2dSprite spFade = null;
    public void Start()
    {
        Color c = spFade.color;
        c.a = 1;
        spFade.color = c;

        StartCoroutine(_Splash());
	}

	private IEnumerator _Splash()
	{
		// 1フレーム待機する.
		yield return new WaitForEndOfFrame();

		{
            float frame = 1f;
			while (frame > 0)
			{

				{
					Color c = spFade.color;
					// Starting at 1 and stepping down by 0.025, the fade lasts about 40 frames
					// before the loop ends.
					float alpha = frame;
					c.a = alpha;
					spFade.color = c;
				}

				yield return new WaitForEndOfFrame();

				frame -= 0.025f;

			}
		}

		// Loading can take longer than the fade, so the scene waits frame by frame until the audio
		// resources are ready.
		while(!SingletonCustom<AudioManager>.Instance.IsLoadResource)
		{
			yield return new WaitForEndOfFrame();
		}

		UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_Main");
	}
}
