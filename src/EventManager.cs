/*
 * On the server, randomly timed room events are started and announced through NetworkScript.
 * Update adds frame time while the game is not paused. EventStarter fires after a random delay of
 * 10–20 s for the first event and 6–15 s after that. Each time, it picks one event from the list
 * built out of the global option flags. StartEvent chooses a room and a free event bar, and a door
 * too for the disappearing-door event, then sends the activation. Start has to run first, because
 * it looks up the bars, the room solver, the network object and the roaming enemy.
 */
using UnityEngine;
using System.Collections.Generic;
public class EventManager : MonoBehaviour
{
	/// <summary>
	/// The values are sent over the network as ints. TOTALROOMS is never added to eventlist.
	/// </summary>
	public enum ROOMEVENTSLIST
	{
		FOGROOM,
		PORTAL,
		DISAPPEARDOOR,
		EVILONE,
		TOTALROOMS
	}
	
	public List<GameObject> eventcontainer;
	private const int NUM_OF_BARS = 3;
	public GameObject[] eventbars;
	float timertostart;
	roomsolver room;
	private float specifiedtimer;
	
	public int noofactive_events;
	private globaloptions globalOption;
	private bool eventavail;
	public List<ROOMEVENTSLIST> eventlist;
	private NetworkScript net;
	
	public evilonescript evilone;
	public Sprite fogsprite;
	public Sprite missingdoorsprite;
	public Sprite evilonesprite;
	public Sprite portalsprite;
	void Start()
	{
		globalOption = GameObject.Find("GlobalOptions").GetComponent<globaloptions>();
		eventcontainer = new List<GameObject>();
		eventbars = new GameObject[NUM_OF_BARS];
		// The bars are found by the names "eventbar1" to "eventbar3", stored at indexes 0–2 and
		// hidden at the start.
		for (int i = 1; i < NUM_OF_BARS+1; i++)
		{
			eventbars[i - 1] = GameObject.Find("eventbar" + i);
			eventbars[i - 1].SetActive(false);
		}
		timertostart = 0.0f;
		noofactive_events = 0;
		specifiedtimer = Random.Range(10.0f, 20.0f);
		room = Camera.main.GetComponent<roomsolver>();
        net = GameObject.Find("NetworkObject").GetComponent<NetworkScript>();
		CreateEventList();
		// This is worked out once. When every event option is off, EventStarter never runs, so no
		// draw is made from the empty list.
		eventavail = eventlist.Count > 0 ? true : false;
	    evilone = GameObject.Find("evilone").GetComponent<evilonescript>();
        evilone.gameObject.SetActive(false);
	}
	
	void CreateEventList()
	{
		eventlist = new List<ROOMEVENTSLIST>();
		if (globalOption.event_fog)
		{
			eventlist.Add(ROOMEVENTSLIST.FOGROOM);
		}
		 if( globalOption.event_missingdoor)
		{
			eventlist.Add(ROOMEVENTSLIST.DISAPPEARDOOR);
		}
		 if (globalOption.event_portal)
		{
			eventlist.Add(ROOMEVENTSLIST.PORTAL);
		}
		if( globalOption.event_evilone)
		{
			eventlist.Add(ROOMEVENTSLIST.EVILONE);
		}
	}
	/// <summary>
	/// Returns the index of the first hidden bar, or -1 when all three are showing. That value is
	/// sent as it is.
	/// </summary>
	int GetInactiveBar()
	{
		for (int i = 0; i < NUM_OF_BARS; i++)
		{
			if (!eventbars[i].activeSelf)
				return i;
		}
		return -1;
	}
	
	public void StartEvent(ROOMEVENTSLIST eventtype)
	{
		int chosenroom = SelectRandomRoom();
        // Only one roaming enemy can be out at a time. If it is already active, another random
        // event is rolled instead, or none when it is the only event enabled.
        if (eventtype == ROOMEVENTSLIST.EVILONE && evilone.gameObject.activeSelf)
        {
            // The new draw may be EVILONE again. In that case the recursion keeps redrawing until
            // another event comes up.
            int eventchoice = Random.Range(0, eventlist.Count);
            if (eventlist.Count > 1)
                StartEvent(eventlist[eventchoice]);
            return;
        }
        // Only this event needs a door. Every other event sends -1 in that slot.
        if (eventtype == ROOMEVENTSLIST.DISAPPEARDOOR)
        {
            int doorChoice = SelectRandomDoor(chosenroom);
            net.SendEventActivate(chosenroom, (int)eventtype, GetInactiveBar(),doorChoice);
            return;
        }
        net.SendEventActivate(chosenroom, (int)eventtype, GetInactiveBar(),-1);
	}
	
	void Update()
	{
		if (globalOption.isPaused)
			return;
		if (net.isServer && eventavail)
		{
			EventStarter();
		}
	}
	
	void EventStarter()
	{
		// Example: with specifiedtimer at 12, the frame that pushes the total past 12 s starts an
		// event and resets the timer to 0.
		timertostart += Time.deltaTime;

		if (timertostart > specifiedtimer)
		{
			timertostart = 0.0f;
			specifiedtimer = Random.Range(6.0f, 15.0f);
			int eventchoice = Random.Range(0, eventlist.Count);
			StartEvent(eventlist[eventchoice]);
		}
	}
	
	public void DecreaseEventTimer(float constant)
	{
		// Only the first event in the container is shortened. An empty container is ignored.
		if (eventcontainer.Count > 0)
		{
			EventScript eve = eventcontainer[0].GetComponent<EventScript>();
			eve.timer -= constant;
		}
	}
	
	/// <summary>
	/// The draw is repeated until the room is not the goal, is not the room HumanAI is in (compared
	/// by name) and has no active event.
	/// </summary>
	int SelectRandomRoom()
	{
		int roomid = Random.Range(0, room.ctnRoom.Length);
		GameObject selectedroom = room.ctnRoom[roomid].gameObject;
		roomdata data = selectedroom.GetComponent<roomdata>();
		var human = GameObject.Find("HumanAI").GetComponent<playerscript>();
		if (data.isGoal || human.m_currentRoomData.name==data.name || data.gameObject.GetComponent<EventScript>().activeEvent)
			return SelectRandomRoom();
		return roomid;
	}

    /// <summary>
    /// One of four sides is drawn and compared with SIDE_TYPE. An open side is marked closed on the
    /// room data before it is returned, and a closed side causes another draw.
    /// </summary>
    int SelectRandomDoor(int roomID)
    {
        GameObject gameroom = room.ctnRoom[roomID].gameObject;
        int side = Random.Range(0, 4);
        roomdata data = gameroom.GetComponent<roomdata>();
        if (side == (int)roomdata.SIDE_TYPE.right && data.rightopen)
        {
            data.rightopen = false;
            return (int)roomdata.SIDE_TYPE.right;
        }
        else if (side == (int)roomdata.SIDE_TYPE.left && data.leftopen)
        {
            data.leftopen = false;
            return (int)roomdata.SIDE_TYPE.left;
        }
        else if (side == (int)roomdata.SIDE_TYPE.up && data.upopen)
        {
            data.upopen = false;
            return (int) roomdata.SIDE_TYPE.up;
        }
        else if (side == (int)roomdata.SIDE_TYPE.down && data.downopen)
        {
            data.downopen = false;
            return (int)roomdata.SIDE_TYPE.down;
        }
        return SelectRandomDoor(roomID);
    }
	
}
