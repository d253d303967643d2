using UnityEngine;
using UnityEngine.UI;

public class SliderVolumeText : MonoBehaviour {

    private Text VolumeText;
	// Use this for initialization
	void Start () {
        VolumeText = transform.FindChild("VolumeText").GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
        // Shows the slider value with the fraction cut off, e.g. 42.9 shows as 42.
        VolumeText.text = ((int)GetComponent<Slider>().value).ToString();
	}
}
