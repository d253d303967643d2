/*
 * Outside single-player, spawns a Ghost prefab at this object's position every 5 to 9 whole
 * seconds.
 */
using UnityEngine;

public class GhostCreatorScript : MonoBehaviour {

    globaloptions m_globalOption;
    private float m_ghostTimer = 5;
	// Use this for initialization
	void Start () {
        m_globalOption = GameObject.Find("GlobalOptions").GetComponent<globaloptions>();
    }
	
	// Update is called once per frame
	void Update () {
        // Because of short-circuiting, the timer is not drained at all in single-player.
        if(m_globalOption.isSinglePlayer || (m_ghostTimer -= Time.deltaTime) > 0)
        {
            return;
        }
        m_ghostTimer = Random.Range(5, 10);
        Instantiate(Resources.Load("Ghost"), gameObject.transform.position, Quaternion.Euler(0, 0, 0));


    }
}
