using UnityEngine;

/// <summary>
/// Moves this object to local x while the turn timer is under 9.5 and back to its starting x after
/// that.
/// </summary>
public class RepositionScript : MonoBehaviour {

    //the locked position in the local coordinate
    public float x;

    private float OriginalX;

    private PlayerActionsScript playerActionScript;

	// Use this for initialization
	void Start () {
        OriginalX = transform.localPosition.x;


        playerActionScript = GameObject.Find("Player").GetComponent<PlayerActionsScript>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(playerActionScript.currentTimeTaken < 9.5f)
        {
            transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
        }
        else
        {
            transform.localPosition = new Vector3(OriginalX, transform.localPosition.y, transform.localPosition.z);
        }
	}
}
