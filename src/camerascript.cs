/*
 * Places the main camera for the level's grid and pans it toward the player's slot after a win.
 * Start sets the camera depth from a fixed anchor depth and the grid shape. Update skips paused
 * frames, advances the win pan, and picks a landscape or portrait depth value from the screen
 * shape.
 */
using UnityEngine;
using System.Collections;

public class camerascript : MonoBehaviour 
{
	Vector3 oldpos;
    globaloptions globalOption;
	float gameanchorptz;
	float initialposz;
	float finalmagz;
	float horizontalmag;
	playerscript player;
    roomsolver roominfo;
	const float DEFAULTANCHOR = 1.4f;
    float lerptime;
	void Start()
	{
        globalOption = GameObject.Find("GlobalOptions").GetComponent<globaloptions>();
		oldpos = transform.position;
		gameanchorptz = DEFAULTANCHOR;
        initialposz = transform.position.z;
        // Distance from the starting camera depth to the anchor depth, which sets how far back the
        // camera sits.
        finalmagz = gameanchorptz - initialposz;
		horizontalmag = finalmagz;
		player = GameObject.Find("HumanAI").GetComponent<playerscript>();
        roominfo = GetComponent<roomsolver>();
        if (globalOption.row != globalOption.column)
        {
            finalmagz = 13f;
        }
         // For a square grid this gives back the starting depth. With a start z of -10, finalmagz
         // is 11.4 and z = 1.4 - 11.4 = -10. A non-square grid is pulled back to 13 units behind
         // the anchor.
         transform.position = new Vector3(transform.position.x, transform.position.y, gameanchorptz - finalmagz);
	}
    /// <summary>
    /// Moves the camera from where it is now toward a point 6 units in front of the player's slot
    /// anchor. The fraction grows by 0.02 per second, so the pan starts slowly, speeds up, and
    /// stops changing once lerptime reaches 1.
    /// </summary>
    void WinningPanCamera()
    {
        if (player.haswon == true && lerptime < 1)
        {
            Vector3 v3 = roominfo.slotanchor[player.m_currentSlotNum];
            v3.z -= 6;
            lerptime += Time.deltaTime * 0.02f;
            transform.position = Vector3.Lerp(transform.position, v3, lerptime);
        }
    }
	// Update is called once per frame
	void Update () 
	{	
        if (globalOption.isPaused == true)
            return;
        WinningPanCamera();
		if(Screen.height<Screen.width) // landscape mode
		{
			finalmagz = horizontalmag ;
		}
		else
		{
			finalmagz = horizontalmag *1.5f; // portrait mode
		}
	}
	public void CameraShake(float duration)
	{
	}
	/// <summary>
	/// Jitters the camera up to 0.05 units on x and y around the position saved in Start, once per
	/// frame for the given duration, and then puts it back at that saved position.
	/// </summary>
	IEnumerator InitiateCamShake(float duration)
	{
		float t = 0;
		while(t < duration)
		{
			t += Time.deltaTime;
			transform.position = new Vector3(oldpos.x  + Random.Range(-0.05f,0.05f), oldpos.y  +Random.Range(-0.05f,0.05f), oldpos.z);
			yield return new WaitForEndOfFrame();
		}
		transform.position = oldpos;
		yield break;
	}

}
