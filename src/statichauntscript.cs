/*
 * Makes a piece of furniture rise, wobble and settle at random intervals. Update counts haunttimer
 * up to timetohaunt, 5 to 30 seconds the first time, and then starts HauntFurniture. It raises the
 * object 0.8 units in local z at one unit per second, then spins it about the world back axis at
 * 15 degrees per second for three seconds in a random direction. Finally it lowers the object,
 * snaps it to its starting position, resets the timer and picks a new 15 to 30 second wait.
 */
using UnityEngine;
using System.Collections;

public class statichauntscript : MonoBehaviour 
{
    Vector3 originalpos;
    public bool ishaunting;
    float haunttimer;
    float timetohaunt;
	// Use this for initialization
	void Start () 
    {
        originalpos = transform.localPosition;
        timetohaunt = Random.Range(5f, 30f);
	}
	
	// Update is called once per frame
	void Update () 
    {
        // HauntFurniture sets ishaunting before its first yield, so Update never starts a second
        // coroutine while one runs.
        if (!ishaunting)
        {
            if (haunttimer > timetohaunt)
            {
                StartCoroutine(HauntFurniture());
            }
            else
            {
                haunttimer += Time.deltaTime;
            }
        }
	}
    IEnumerator HauntFurniture()
    {
        ishaunting = true;
        float designatedheight = originalpos.z + 0.8f;
        while(transform.localPosition.z < designatedheight)
        {
            Vector3 tempvec = transform.localPosition;
            tempvec.z += Time.deltaTime;
            transform.localPosition = tempvec;
            yield return new WaitForEndOfFrame();
        }

        float rotduration = 0.0f;
        // Random.Range(0, 2) returns 0 or 1, giving an even chance of either spin direction.
        int randval = Random.Range(0, 2) == 1 ? -1 : 1;
        while(rotduration < 3.0f)
        {
            rotduration += Time.deltaTime;
            transform.Rotate(Vector3.back * randval * Time.deltaTime * 15.0f, Space.World);
            yield return new WaitForEndOfFrame();
        }

        while(transform.localPosition.z > originalpos.z)
        {
            Vector3 tempvec = transform.localPosition;
            tempvec.z -= Time.deltaTime;
            transform.localPosition = tempvec;
            yield return new WaitForEndOfFrame();
        }

        transform.localPosition = originalpos;
        haunttimer = 0.0f;
        ishaunting = false;
        timetohaunt = Random.Range(15f, 30f);
        yield return null;
    }

}
