/*
 * Runs one timed room event (fog, portal, disappearing door or evil one) on the object it sits on.
 * EventManager starts it through InitializeEvent, which stores the duration and countdown bar,
 * applies the event's effect and plays its sound. Update then drains the timer while the game is
 * not paused. When the timer runs out, Update hides the bar, unregisters the event from
 * EventManager and undoes the effect. FindDoor and RestoreDoor pick a door by its position
 * relative to the room, not by its child name.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventScript : MonoBehaviour {
    public float timer;
    public EventManager.ROOMEVENTSLIST eventtype;
    public bool activeEvent;
    public GameObject selectedDoor;
    public int selectedDoorID;

    private float eventduration;
    private Image eventbar;
    /// <summary>
    /// Start fills this in the order right, left, up, down, and FindDoor indexes it in the order of
    /// its own displacement array. The two orders must stay matched.
    /// </summary>
    private GameObject[] Doors = new GameObject[4];
    private EventManager eventmanager;
    private globaloptions globalOption;
    private particlemanager pm;
    private SoundManager sm;


    // Use this for initialization
    void Awake () {
        globalOption = GameObject.Find("GlobalOptions").GetComponent<globaloptions>();
        timer = 10;
        activeEvent = false;
        eventmanager = Camera.main.GetComponent<EventManager>();
        pm = GameObject.Find("particlemanagement").GetComponent<particlemanager>();

        sm = globalOption.GetComponent<SoundManager>();

    }
	void Start(){
		// Objects tagged evilone skip this lookup, so their Doors entries stay null.
		if(this.CompareTag("evilone") == false)
		{
			Doors[0] = this.transform.FindChild("rightdoor").gameObject;
			Doors[1] = this.transform.FindChild("leftdoor").gameObject;
			Doors[2] = this.transform.FindChild("updoor").gameObject;
			Doors[3] = this.transform.FindChild("downdoor").gameObject;

		}
	
	}
	// Update is called once per frame
	void Update () {
        if (globalOption.isPaused)
        {
            return;
        }
        if (activeEvent) {
            timer -= Time.deltaTime;
            // Fraction of time left: a duration of 8 with a timer of 2 fills the bar to 0.25.
            eventbar.fillAmount = timer/eventduration;
			if(timer < 0)
			{
				eventmanager.noofactive_events--;
				// eventbar is the depletebar child of the scrollbar passed to InitializeEvent, so
				// its parent is that scrollbar, which is hidden here.
				this.eventbar.gameObject.transform.parent.gameObject.SetActive(false);
				activeEvent = false;
				eventmanager.eventcontainer.Remove(this.gameObject);
				// Each case reverses the effect its type applied; an expired evil one deactivates
				// its own object.
				switch(eventtype)
				{
				case EventManager.ROOMEVENTSLIST.FOGROOM:
					this.transform.FindChild("Fogcover").gameObject.SetActive(false);
					break;				
				case EventManager.ROOMEVENTSLIST.PORTAL:
					this.transform.FindChild("portal").gameObject.SetActive(false);
					break;				
				case EventManager.ROOMEVENTSLIST.DISAPPEARDOOR:
					// Shows the door hidden in InitializeEvent again, then marks its side open.
					selectedDoor.SetActive(true);
                    RestoreDoor();
					break;
				case EventManager.ROOMEVENTSLIST.EVILONE:
					this.gameObject.SetActive(false);
					break;
				}
			}

        }
	}
	/// <summary>
	/// Starts the event. The duration seeds both the timer and the bar's divisor, and scrollbar
	/// must have depletebar, Text and eventtypedisplay children. For DISAPPEARDOOR, selectedDoorID
	/// must be set before this call, because FindDoor reads it here.
	/// </summary>
	public void InitializeEvent(float duration, GameObject scrollbar, EventManager.ROOMEVENTSLIST eventregister){
		eventduration = duration;
		timer=duration;
		activeEvent = true;
		scrollbar.SetActive(true);
		eventbar = scrollbar.transform.FindChild("depletebar").GetComponent<Image>();
		eventtype=eventregister;
		Text datext = scrollbar.transform.FindChild("Text").GetComponent<Text>();
		
		if(eventtype == EventManager.ROOMEVENTSLIST.FOGROOM){
			scrollbar.transform.FindChild("eventtypedisplay").GetComponent<Image>().sprite = eventmanager.fogsprite;
            sm.soundcontainer[(int)SoundManager.SOUNDLIST.SPAWNFOG].Play();
             
			datext.text = "FOG";
		}
		else if(eventtype == EventManager.ROOMEVENTSLIST.DISAPPEARDOOR){
			scrollbar.transform.FindChild("eventtypedisplay").GetComponent<Image>().sprite = eventmanager.missingdoorsprite;
			datext.text = "Disappearing Door";
			selectedDoor = FindDoor(selectedDoorID);
            sm.soundcontainer[(int)SoundManager.SOUNDLIST.DOORDISAPPEAR].Play();
            // The particle spawns at the door's position before the door is deactivated.
            pm.RetrieveParticle("DoorDisappearParticle", 2, selectedDoor.transform.position, Quaternion.Euler(90, 0, 0));
            selectedDoor.SetActive(false);
        }
		else if(eventtype == EventManager.ROOMEVENTSLIST.PORTAL){
			scrollbar.transform.FindChild("eventtypedisplay").GetComponent<Image>().sprite = eventmanager.portalsprite;
			datext.text = "PORTAL";
            sm.soundcontainer[(int)SoundManager.SOUNDLIST.PORTAL].Play();

        }
        else if (eventtype == EventManager.ROOMEVENTSLIST.EVILONE) {
            scrollbar.transform.FindChild("eventtypedisplay").GetComponent<Image>().sprite = eventmanager.evilonesprite;
            datext.text = "EVIL ONE";
            pm.RetrieveParticle("DoorDisappearParticle", 2, transform.position, Quaternion.Euler(90, 0, 0));
            sm.soundcontainer[(int)SoundManager.SOUNDLIST.DOORDISAPPEAR].Play();
        }
    }
    /// <summary>
    /// Sets the roomdata open flag for the side the restored door sits on, judged by its offset
    /// from the room with a 1-unit threshold. An offset of (2, 0) sets rightopen and (0, -2) sets
    /// downopen. X is tested before y, and an offset within 1 unit on both axes only logs.
    /// </summary>
    private void RestoreDoor()
    {
        roomdata rd = GetComponent<roomdata>();
        Vector3 displacement = (selectedDoor.transform.position - transform.position);

        sm.soundcontainer[(int)SoundManager.SOUNDLIST.RESTOREDOOR].Play();
        pm.RetrieveParticle("DoorRestoreParticle", 2, selectedDoor.transform.position, Quaternion.Euler(90, 0, 0));

        if (displacement.x > 1)
        {
            rd.rightopen = true;
        }
        else if (displacement.x < -1)
        {
            rd.leftopen = true;
        }
        else if (displacement.y > 1)
        {
            rd.upopen = true;
        }
        else if (displacement.y < -1)
        {
            rd.downopen = true;
        }
        else
        {
            Debug.Log("Unhandled Case?");
        }
    }
    /// <summary>
    /// Maps a roomdata.SIDE_TYPE value to the door that lies on that side in world space, so a
    /// rotated room still yields the door on that side. The first door past the 1-unit threshold
    /// wins. An unknown ID or no match logs and returns Doors[0].
    /// </summary>
    private GameObject FindDoor(int doorID)
    {
        Vector3[] displacements = new Vector3[4];
        displacements[0] = transform.FindChild("rightdoor").position - transform.position;
        displacements[1] = transform.FindChild("leftdoor").position - transform.position;
        displacements[2] = transform.FindChild("updoor").position - transform.position;
        displacements[3] = transform.FindChild("downdoor").position - transform.position;

        switch (doorID)
        {
            case (int)roomdata.SIDE_TYPE.right:
                for (int i = 0; i < 4; ++i)
                {
                    if (displacements[i].x > 1) { return Doors[i]; }
                } break;
            case (int)roomdata.SIDE_TYPE.left:
                for (int i = 0; i < 4; ++i)
                {
                    if (displacements[i].x < -1) { return Doors[i]; }
                } break;
            case (int)roomdata.SIDE_TYPE.up:
                for (int i = 0; i < 4; ++i)
                {
                    if (displacements[i].y > 1) { return Doors[i]; }
                } break;
            case (int)roomdata.SIDE_TYPE.down:
                for (int i = 0; i < 4; ++i)
                {
                    if (displacements[i].y < -1) { return Doors[i]; }
                } break;
            default:break;
        }
        Debug.Log("Something gone wrong with the FindDoor function.");
        return Doors[0];
    }
}
