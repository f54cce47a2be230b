/*
 * Handles collisions by comparing this object's tag with the other object's tag: opposite
 * Plus/Minus charges deactivate the sphere and spawn the explode prefab, while Player and Wall
 * contacts only play sounds. Start creates the AudioSource that every sound branch uses.
 */
using UnityEngine;

public class SphereBehavior : MonoBehaviour {

	public AudioClip snd_bounce;
	public AudioClip snd_hibounce;
	private AudioSource audio;

	public GameObject explode;

	// Use this for initialization
	void Start () {

		// Until Start runs this stays null, which the audio null checks below tolerate.
		audio = gameObject.AddComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnCollisionEnter(Collision collision){

		Debug.Log ("ColEnter!");

		if(collision.gameObject.tag.Equals("Minus")){
			// A Plus touching a Minus hides itself and spawns the explosion at its own position; a
			// Player only gets the high bounce sound.
			if(this.tag.Equals("Plus")){
				gameObject.SetActive(false);
				if(explode != null){
					Instantiate(explode, gameObject.transform.position, Quaternion.identity);
				}
				if(audio != null && snd_hibounce != null){
					audio.PlayOneShot(snd_hibounce);
				}
			}else if(this.tag.Equals("Player")){
				if(audio != null && snd_hibounce != null){
					audio.PlayOneShot(snd_hibounce);
				}
			}
		}else if(collision.gameObject.tag.Equals("Plus")){
			// The Minus side spawns the explosion but plays no sound.
			if(this.tag.Equals("Minus")){
				gameObject.SetActive(false);
				if(explode != null){
					Instantiate(explode, gameObject.transform.position, Quaternion.identity);
				}
			}else if(this.tag.Equals("Player")){
				if(audio != null && snd_hibounce != null){
					audio.PlayOneShot(snd_hibounce);
				}
			}
		}else if(collision.gameObject.tag.Equals("Wall")){			
			// Any object's tag gets the ordinary bounce against a Wall.
			if(audio != null && snd_bounce != null){
				audio.PlayOneShot(snd_bounce);
			}
		}
	}

	void OnTriggerEnter(Collider other){
		Debug.Log ("TrigEnter!");
	}

}
