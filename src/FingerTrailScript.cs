/*
 * Moves this object, and the trail renderer on it, to the pointer position every frame, so the
 * trail follows the mouse or finger.
 */
using UnityEngine;
using System.Collections;

public class FingerTrailScript : MonoBehaviour {


    private Vector3 currentframepos;
	private TrailRenderer mytrail;
	// Use this for initialization
	void Start () {
		mytrail = GetComponent<TrailRenderer>();		
	}
	// Update is called once per frame
	void Update () {
        Camera c = Camera.main;
        // Input.mousePosition has z 0, so the point is taken at the camera's depth before the 0.5
        // z shift.
        currentframepos = c.ScreenToWorldPoint(Input.mousePosition);

        transform.position = new Vector3(currentframepos.x,currentframepos.y,currentframepos.z+0.5f);
	}
	IEnumerator Disabletrail(float disableduration){
		mytrail.enabled= false;
		yield return new WaitForSeconds(disableduration);
		mytrail.enabled = true;
	}
}
