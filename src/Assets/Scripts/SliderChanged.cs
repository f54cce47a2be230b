/*
 * Shows the slider's current value as text in the assigned label each time onChanged is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderChanged : MonoBehaviour {
	public GameObject text_label;

	void Start () {
	
	}
	

	void Update () {
	
	}

	public void onChanged() {
		Text text_handle = text_label.GetComponent<Text>();
		text_handle.text = ""+gameObject.GetComponent<Slider>().value;
	}
}
