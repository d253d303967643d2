/*
 * Shows two sprites in turn, each faded in, held and faded out, then loads the MainMenu scene.
 * Start gets the SpriteRenderer and starts the BeginSplash coroutine, which runs alongside Update.
 * Update can jump to MainMenu early: on a click once BeginSplash has set logoskip, or on any frame
 * while debugskip is on.
 */
using UnityEngine;
using System.Collections;

public class splashscreen : MonoBehaviour {

    public Sprite teamlogo;
    SpriteRenderer mysprite;
    bool logoskip;
    public bool debugskip;
	// Use this for initialization
	void Start () 
    {
        mysprite = GetComponent<SpriteRenderer>();
        StartCoroutine(BeginSplash());
	}
	
	// Update is called once per frame
	void Update () 
    {
        // && binds tighter than ||, so a click counts only after logoskip is set, while debugskip
        // alone is enough.
        if (Input.GetMouseButtonDown(0) && logoskip || debugskip)
        {
            Application.LoadLevel("MainMenu");
        }
    }

    IEnumerator BeginSplash()
    {
        Color currcolor = mysprite.color;
        while (mysprite.color.a < 1)
        {
            currcolor = mysprite.color;
            // Alpha rises by deltaTime each frame, so a fade from 0 to 1 takes about one second;
            // the loop ends once alpha reaches 1.
            currcolor.a += Time.deltaTime;
            
            mysprite.color = currcolor;
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(3);


        while (mysprite.color.a > 0)
        {
            currcolor = mysprite.color;
            currcolor.a -= Time.deltaTime;

            mysprite.color = currcolor;
            yield return new WaitForEndOfFrame();
        }
        // The sprite is swapped only after alpha has reached zero, so the change itself is not
        // seen.
        mysprite.sprite = teamlogo;
        logoskip = true;




        while (mysprite.color.a < 1)
        {
            currcolor = mysprite.color;
            currcolor.a += Time.deltaTime;

            mysprite.color = currcolor;
            yield return new WaitForEndOfFrame();
        }

        // The second sprite is held for two seconds instead of three before the final fade.
        yield return new WaitForSeconds(2);


        while (mysprite.color.a > 0)
        {
            currcolor = mysprite.color;
            currcolor.a -= Time.deltaTime;

            mysprite.color = currcolor;
            yield return new WaitForEndOfFrame();
        }
        Application.LoadLevel("MainMenu");

        yield return null;
    }
}
