/*
 * Runs a paged tutorial panel while currentLevel is 2 or below and hides it on later levels. Start
 * labels the tutorialcfm button "Next", sets the shared tutoriallock flag and finds the child
 * Image; tutoriallock stays set until the last page is confirmed. Each disabletutorial call turns
 * a page with a page-flip sound at a random pitch and relabels the button "Confirm" on the last
 * page; the next call plays the accept sound, clears tutoriallock and hides the panel. Update
 * shows the sprite for the current page and animates some pages through seven frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class tutorialscript : MonoBehaviour
{
    public Sprite objectivesprite;
    public Sprite[] translationsprite;
    public Sprite[] rotationsprite;
    public Sprite translationruleset;
    public Sprite rotationruleset;

    private globaloptions globalOption;
    private globaloptions go;
    private SoundManager so;

    Image tutorialimage;

    float timer;
    int index;
    int tutorialcount;
	// Use this for initialization
	void Start () 
    {
        // globalOption and go are read from the same GlobalOptions object, so both refer to one
        // globaloptions component.
        globalOption = GameObject.Find("GlobalOptions").GetComponent<globaloptions>();
        go = GameObject.Find("GlobalOptions").GetComponent<globaloptions>();
        so = GameObject.Find("GlobalOptions").GetComponent<SoundManager>();
        if (go.currentLevel > 2)
        {
            gameObject.SetActive(false);
        }
        else
        {
            GameObject.Find("tutorialcfm").GetComponent<UnityEngine.UI.Text>().text = "Next";
            go.tutoriallock = true;
            // tutorialimage is only set here, so on hidden levels Update's tutorialimage check
            // stays false.
            tutorialimage = transform.FindChild("tutorialimage").GetComponent<Image>();
        }
	}

    public void disabletutorial()
    {
        // Level 1 has three pages: tutorialcount 0 and 1 are flipped with page sounds, and the
        // press at count 2 closes the panel. E.g. the second press raises the count to 2 and the
        // label becomes "Confirm".
        if (go.currentLevel == 1)
        {
            if (tutorialcount < 2)
            {
                //for movetutorial
                so.soundcontainer[(int)SoundManager.SOUNDLIST.PAGEFLIP].pitch = Random.Range(0.6f, 1.0f);
                so.soundcontainer[(int)SoundManager.SOUNDLIST.PAGEFLIP].Play();
                tutorialcount++;
                if(tutorialcount == 2)
                {
                    GameObject.Find("tutorialcfm").GetComponent<UnityEngine.UI.Text>().text = "Confirm";
                }
            }
            else
            {
                so.soundcontainer[(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play();
                go.tutoriallock = false;
                this.gameObject.SetActive(false);
            }
        }
        else if (go.currentLevel == 2)
        {
            // Level 2 has two pages: one flip from count 0 to 1, then the next press closes the
            // panel.
            if (tutorialcount < 1)
            {
                //for movetutorial
                so.soundcontainer[(int)SoundManager.SOUNDLIST.PAGEFLIP].pitch = Random.Range(0.6f, 1.0f);
                so.soundcontainer[(int)SoundManager.SOUNDLIST.PAGEFLIP].Play();
                tutorialcount++;
                if (tutorialcount == 1)
                {
                    GameObject.Find("tutorialcfm").GetComponent<UnityEngine.UI.Text>().text = "Confirm";
                }
            }
            else
            {
                so.soundcontainer[(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play();
                go.tutoriallock = false;
                this.gameObject.SetActive(false);
            }
        }
    }

	// Update is called once per frame
	void Update () 
    {
        // While paused, nothing below runs, so the animation timer and frame hold still.
        if (globalOption.isPaused)
        {
            return;
        }

        if (tutorialimage)
        {
            // The timer only advances where an animation may show: always on level 2, and on level
            // 1 from the second page onward, so the objective page leaves the frame at 0.
            if (go.currentLevel == 2 || (go.currentLevel == 1 && tutorialcount > 0))
            {
                timer += Time.deltaTime;
            }
            // index runs from 0 to 6, so translationsprite and rotationsprite need at least seven
            // entries. Each frame holds for 0.2 seconds, and frame 6 holds for 2 seconds before
            // wrapping back to 0.
            if (timer > 0.2f && index < 6)
            {
                timer = 0;
                index++;
            }
            else if (timer > 2f && index == 6)
            {
                index = 0;
                timer = 0;
            }

            // Level 1 shows the objective, then the translation animation, then the translation
            // rules; level 2 shows the rotation animation, then the rotation rules.
            if (go.currentLevel == 1)
            {
                if (tutorialcount == 0)
                {
                    tutorialimage.sprite = objectivesprite;
                }
                else if (tutorialcount == 1)
                {
                    tutorialimage.sprite = translationsprite[index];
                }
                else
                {
                    tutorialimage.sprite = translationruleset;
                }

            }
            else if (go.currentLevel == 2)
            {
                if (tutorialcount == 0)
                {
                    tutorialimage.sprite = rotationsprite[index];
                }
                else
                {
                    tutorialimage.sprite = rotationruleset;
                }
            }
        }
	}
}
