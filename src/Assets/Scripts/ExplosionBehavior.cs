/*
 * Plays a sound once on start, then each frame grows the object and fades its material alpha. It
 * destroys itself when fully transparent or at the final scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExplosionBehavior : MonoBehaviour {
	public AudioClip snd;
	private AudioSource audio;
	private float currentScale = 0.2f;
	public float firstScale = 0.2f;
	public float lastScale = 800;
	public float vel = 0.2f;
	public float velMinus = 0.01f;
	private float velMin = 0.05f;
	private float currentAlpha = 1.0f;
	private float velAlpha = 0.02f;

	void Start () {
		audio = gameObject.AddComponent<AudioSource>();
		playSnd();
		currentScale = firstScale;
		gameObject.transform.localScale = new Vector3 (currentScale, currentScale, currentScale);
	}

	private void playSnd() {
		if (audio != null && snd != null) {
			audio.PlayOneShot(snd);
		}
	}

	void Update () {
		currentScale += vel;
		// Growth speed is floored at velMin so growth never stalls; with defaults it falls from
		// 0.2 to 0.05 after 15 frames.
		vel -= velMinus;
		if (vel < velMin) {
			vel = velMin;
		}
		// With defaults alpha reaches zero after 50 frames, long before the scale nears 800.
		currentAlpha -= velAlpha;
		if (currentAlpha <= 0.0f) {
			Destroy (gameObject);
		}
		MeshRenderer rend = gameObject.GetComponent<MeshRenderer> ();
		rend.material.color = new Color (rend.material.color.r, rend.material.color.g, rend.material.color.b, currentAlpha);
		gameObject.transform.localScale = new Vector3 (currentScale,currentScale,currentScale);
		if (currentScale >= lastScale) {
			Destroy (gameObject);
		}
	}
}
