using UnityEngine;

public class DisableRenderer : MonoBehaviour {

	/// <summary>
	/// Hides only the mesh. The object stays active, so its other components still run.
	/// </summary>
	void Start () {
        GetComponent<MeshRenderer>().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
