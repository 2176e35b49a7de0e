/*
 * Scrolls this renderer's main texture after a random delay, offsetting it by total game time
 * times each axis speed.
 */
using UnityEngine;

public class TextureOffset : MonoBehaviour {

			public float scrollSpeedX;
			public float scrollSpeedY;
			public Renderer rend;
			Material mat;
			bool startUpdating;

			// Use this for initialization
			void Start () {
				rend = GetComponent<Renderer>();
				mat = rend.material;
				// Int Random.Range excludes 2, so the delay is 0 or 1 second; scrolling then
				// starts at Time.time's offset, not zero.
				Invoke ("StartUpdate", Random.Range(0,2));
			}

			void StartUpdate(){
				startUpdating=true;
			}
	
			// Update is called once per frame
			void Update () {
				if (startUpdating) {
					float offsetX = Time.time * scrollSpeedX;
					float offsetY = Time.time * scrollSpeedY;
					mat.SetTextureOffset ("_MainTex", new Vector2 (offsetX, offsetY));
				

				}
			}
}
