/*
 * While isEnabled is true, blinks a UI Text on a 3.5-second cycle: gray for the first second, then
 * white until the cycle resets.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlashingText : MonoBehaviour {

	private Text myText;
	private float time;
	public bool isEnabled;
	// Use this for initialization
	void Start () {
		time = 0;
		isEnabled = transform.parent.gameObject.activeSelf;
		myText = GetComponent<Text>();
	
	}
	
	// Update is called once per frame
	void Update () {

		if (isEnabled)
		{
			time += Time.deltaTime;
			if (time < 1)
			{
				myText.color = Color.gray;
			}
			else if (time >= 1 && time <= 3)
			{
				myText.color = Color.white;
			}
			else if (time >= 3.5f)
			{
				time = 0;
			}
		}
	
	}
}
