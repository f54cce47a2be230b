using UnityEngine;
using UnityEngine.UI;

public class PanelBehavior : MonoBehaviour {

	private float velZ = 1.0f;
	private float currentZ = 500;
	private float targetZ = 500;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
			
	}

	public void SlideIn(){
		gameObject.SetActive (true);
	}

	public void SlideOut(){
		gameObject.SetActive (false);
	}
}
