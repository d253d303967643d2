using UnityEngine;

/// <summary>
/// Empty component; the options panel itself is driven by PauseMenu.
/// </summary>
public class OptionMenu : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
