/*
 * Each frame, mirrors a mute toggle and two volume sliders into the shared globaloptions object,
 * which also seeds the slider values at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class MuteButtonScript : MonoBehaviour {

	private globaloptions globalOption;
	private Slider BGMSlider;
	private Slider SGXSlider;


	// Use this for initialization
	void Start () 
	{
		globalOption = GameObject.Find ("GlobalOptions").GetComponent<globaloptions>();
		BGMSlider = transform.parent.FindChild ("BGM").GetComponent<Slider>();
		SGXSlider = transform.parent.FindChild ("SGX").GetComponent<Slider>();
		BGMSlider.value = globalOption.BGMVolume;
		SGXSlider.value = globalOption.SFXVolume;
	}
	
	// Update is called once per frame
	void Update () 
	{

		// checkbox check / uncheck
		if(!GetComponent<Toggle>().isOn)
		{
			// Unticked means sound on: a slider left at 0 by muting is refilled from the stored
			// volume, then the slider values become the stored volumes.
			globalOption.isMusicOn = true;
			globalOption.isFXOn = true;
			
			if (BGMSlider.value <= 0) {
				BGMSlider.value = globalOption.BGMVolume;
			}

			if (SGXSlider.value <= 0) {
				SGXSlider.value = globalOption.SFXVolume;
			}

			globalOption.BGMVolume = BGMSlider.value;
			globalOption.SFXVolume = SGXSlider.value;
		} else {
			// Muting zeroes only the sliders and leaves the stored volumes untouched, which is
			// what lets unmuting restore them.
			globalOption.isMusicOn = false;
			globalOption.isFXOn = false;
			BGMSlider.value = 0;
			SGXSlider.value = 0;
		}			
	}
}
