/*
 * Drives one options toggle. On desktop it is labelled FullScreen and copies its state into
 * Screen.fullScreen every frame. On a handphone it is only relabelled Vibrate.
 */
using UnityEngine;
using UnityEngine.UI;

public class FullScreenOrVibrate : MonoBehaviour {


    globaloptions globalOption;
    Text Label;
    // Use this for initialization
    void Start () {
        globalOption = GameObject.Find("GlobalOptions").GetComponent<globaloptions>();
        Label = transform.FindChild("Label").GetComponent<Text>();
        // Matches the toggle to the current screen mode, so the first Update does not flip it.
        GetComponent<Toggle>().isOn = Screen.fullScreen;
	
	}
	
	// Update is called once per frame
	void Update () {

        if (!globalOption.UsingHandphone)
        {
            Label.text = "FullScreen";
            Screen.fullScreen = GetComponent<Toggle>().isOn;
        }else
        {
            Label.text = "Vibrate";
        }
    }
}
