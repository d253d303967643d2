/*
 * Handles debug keys for game speed. Z switches Unity's time scale between 10 and 1. Tab switches
 * the shared fast-forward flag. Each frame the flag's current value sets the movement speed
 * multiplier, the indicator mesh and the on-screen button color.
 */
using UnityEngine;
using UnityEngine.UI;

public class debugscript : MonoBehaviour {

	MeshRenderer fastforwardobj;
    globaloptions globalOption;
    Image FastForwardButton;
	bool debugtimescale;
	void Start () 
	{
        globalOption = GameObject.Find("GlobalOptions").GetComponent<globaloptions>();
		fastforwardobj = GameObject.Find("fastforwarddebug").GetComponent<MeshRenderer>();
        FastForwardButton = GameObject.Find("Canvas").transform.FindChild("FastForwardButton").GetComponent<Image>();
	}
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Z))
		{
			debugtimescale = (debugtimescale) ? false: true;
		}
		if(debugtimescale)
		{
			Time.timeScale = 10f;
		}
		else if (!debugtimescale)
		{
			Time.timeScale = 1f;
		}
		if (Input.GetKeyDown(KeyCode.Tab))
		{
			globalOption.isfastforward = (globalOption.isfastforward)? false:true;
		}
		// This runs every frame, so the multiplier, indicator and button also follow changes that
		// other code makes to isfastforward. On, the multiplier is 5 and the button turns yellow.
		// Off, the multiplier is 1 and the button is white.
		if(globalOption.isfastforward)
		{
            globalOption.movingSpeedMult = 5;
			fastforwardobj.enabled = globalOption.isfastforward;
            FastForwardButton.color = Color.yellow;
		}
		else
		{
            globalOption.movingSpeedMult = 1;
			fastforwardobj.enabled = globalOption.isfastforward;
            FastForwardButton.color = Color.white;
		}
	}
}
