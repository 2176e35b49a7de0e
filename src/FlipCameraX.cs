/*
 * Mirrors this camera's image horizontally when the game manager's hero mirror mode is on at
 * Start, flipping the projection before culling and reversing backface winding while it renders.
 */
using UnityEngine;

public class FlipCameraX : MonoBehaviour
{
				

	public	bool mirrored = false;

				void Start()
				{
								mirrored = Singleton<GameManager>.Instance.heroMirrorMode;
				}

	void OnPreCull()
	{
		
									
		if(mirrored == true)
		{

						GetComponent<Camera>().ResetWorldToCameraMatrix ();
						GetComponent<Camera>().ResetProjectionMatrix ();
						// Resetting first keeps the flip from compounding each frame; scaling x by
						// -1 mirrors the image, which also reverses triangle winding.
						GetComponent<Camera>().projectionMatrix =  GetComponent<Camera>().projectionMatrix * Matrix4x4.Scale (new Vector3 (-1, 1, 1));
		}else{
			GetComponent<Camera>().ResetWorldToCameraMatrix ();
			GetComponent<Camera>().ResetProjectionMatrix ();
			GetComponent<Camera>().projectionMatrix =  GetComponent<Camera>().projectionMatrix * Matrix4x4.Scale (new Vector3 (1, 1, 1));
		}

	}

	void OnPreRender()
	{
		if(mirrored == true)
		{
			GL.SetRevertBackfacing(true);
		}
		else{
			GL.SetRevertBackfacing(false);
		}
	}

	void OnPostRender()
	{
		if(mirrored == true)
		{
			GL.SetRevertBackfacing(false);
		}
	}
}
