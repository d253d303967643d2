/*
 * Holds the shared state of a four-seat, turn-based session and routes each state change through
 * RPC. In single player, RPC calls the matching handler locally by name; otherwise it sends a
 * Unity network RPC. Awake wires up scene objects and either seats the local player as host or
 * starts ClientScript's host search, which may call StartServer. The Send methods and NextTurn are
 * the outgoing side, and the [RPC] methods apply received changes, most behind index checks.
 * PlayersIDs is the seat table shared with ServerScript, and FixedUpdate drives the turn lighting,
 * the turn banner fade and the delayed bot move.
 */
using UnityEngine;
using System.Linq;

public class NetworkScript : MonoBehaviour {
	
	private const string NAME = "DEBUG_Player";
	private const string GAME = "DOLL HOUSE X";
	public  const string SINGLE_GAME = "Single DOLL HOUSE";
	public  const string DEFAULT_ROOM_NAME = "Public Game Room";
	public const string GAME_NAME = "DOLL HOUSE X";
	public const int MAX_PLAYER = 4;


	//player management
	public int myPlayerID = -1;
	private ServerScript serverScript;
	private ClientScript clientScript;
	private HostData[] hostList;
	
	//trun management
	private PlayerActionsScript playerActionScript;
	/// <summary>
	/// Seat index 0–3 whose turn it is; NextTurn advances it and BroadcastCurrentPlayerTurn sets it
	/// on every peer.
	/// </summary>
	public int currentPlayerTurn = 0;
	public int totalTurns = 0;
	public int ghostHit = 0;
	
	//room management
	private roomsolver Room;
	
	public bool isSinglePlayer;
	//if single player => isScreenSaver = false
	//else => true for until it's my turn
	//if timeout => back to true
	public bool isScreenSaver = false;
	
	private globaloptions globalOptions;
	private EventManager eventMgr;
	private Light dynamicLight;
	
	
	//for single player AI to play
	private bool BotFlag = false;
	private float BotThinkTimer;//wait for a while before making a move automatically
	public bool isServer = false;
	private PuzzleBot m_bot; 
	
	private PlayersTurnScript turnScript;
	
	private GameObject PendingTurn;
	//sync seed for random events
	public bool isRandSync = false; // prevent server from random seed more than once
	
	private globaldata globalData;
	
	private GameObject PlayerTurnText;
	private UnityEngine.UI.Image PlayerTurnImage;
	/// <summary>
	/// Alpha of the your-turn banner; FixedUpdate raises it to 1, then FadeOut lowers it back to 0
	/// and hides the banner.
	/// </summary>
	private float TurnTextAlpha = 0f;
	private bool FadeOut = false;
	
	public string roomName;
	
	/// <summary>
	/// Seat value marking a seat held by the bot; it lies outside 0–3, so it is never a human's
	/// seat index.
	/// </summary>
	public static int AI_ID = 5;
	
	//0~n:human players
	//5:AI 
	public int[] PlayersIDs= new int[4];
	/*int n: n taken
	 *-1: not taken
	 * why not add bool to ID?!
	 */
	void Awake ()
	{
		isRandSync = false;
		m_bot = new PuzzleBot ();
		// Every seat starts free (-1); a taken seat holds its own index, or AI_ID for the bot.
		for(int i=0;i<4;i++)
			PlayersIDs[i]=-1;
		
		// The banner, the Turn object and the pending-turn panel are looked up while still active
		// and hidden afterwards, since GameObject.Find does not return inactive objects.
		PlayerTurnText = GameObject.Find ("Canvas").transform.FindChild ("playerturnimage").gameObject;
		PlayerTurnImage = PlayerTurnText.GetComponent<UnityEngine.UI.Image> ();
		PlayerTurnText.SetActive (false);
		
		turnScript = GameObject.Find ("Turn").GetComponent<PlayersTurnScript> ();
		GameObject.Find ("Turn").SetActive (false);
		
		PendingTurn = GameObject.Find ("PendingTurn");
		PendingTurn.SetActive (false);
		
		globalData = Camera.main.GetComponent<globaldata> ();
		
		dynamicLight = GameObject.Find ("Dynamic Light").GetComponent<Light> ();
		eventMgr = Camera.main.GetComponent<EventManager> ();
		playerActionScript = GameObject.Find ("Player").GetComponent<PlayerActionsScript>();
		Room = Camera.main.GetComponent<roomsolver> ();
		globalOptions = GameObject.Find ("GlobalOptions").GetComponent<globaloptions>();
		
		// An empty RoomName falls back to DEFAULT_ROOM_NAME, so players who typed no name meet in
		// the same room.
		roomName = globalOptions.RoomName.Length != 0 ? globalOptions.RoomName : DEFAULT_ROOM_NAME;
		
		
		isSinglePlayer = globalOptions.isSinglePlayer;
		
		clientScript = GameObject.Find ("NetworkObject").GetComponent<ClientScript> ();
		
		// Single player seats the local player at 0 as host and creates the seed at once.
		// Multiplayer leaves this to the host search, which either joins a host (the seat arrives
		// through SetPlayerID) or calls StartServer.
		if (isSinglePlayer) { //single player mode
			isServer = true;
			myPlayerID = 0;
			PlayersIDs [0] = myPlayerID;
			globalData.Prevent = true;
			CreateRandSeed ();
		} else { //multiple player mode
			clientScript.RefreshHostList (roomName);
		}
	}
	
	void FixedUpdate () 
	{
		//light around the player change when it's AI turn
		if (currentPlayerTurn == myPlayerID) {
			// On my turn the light rises by 0.04 per fixed step until it reaches at least 0.4,
			// which takes ten steps from 0; on other turns it falls by the same step toward 0.
			if(dynamicLight.intensity<0.4f)dynamicLight.intensity+=0.04f;
			// The banner fades in by fixedDeltaTime per step, about one second to full alpha, then
			// switches to fading out.
			if (PlayerTurnText.activeSelf && !FadeOut && TurnTextAlpha < 1f) {
				TurnTextAlpha += Time.fixedDeltaTime;
				PlayerTurnImage.color = new Color (PlayerTurnImage.color.r,
				                                  PlayerTurnImage.color.g, 
				                                  PlayerTurnImage.color.b, TurnTextAlpha);
				if (TurnTextAlpha >= 1f)
					FadeOut = true;
			}
		} else if (currentPlayerTurn != myPlayerID) {
			// Leaving my turn forces the fade-out, so a banner still showing from my turn
			// disappears.
			FadeOut = true;
			if(dynamicLight.intensity>0f)dynamicLight.intensity-=0.04f;
		}
		
		if (FadeOut && TurnTextAlpha > 0f) {
			TurnTextAlpha -= Time.fixedDeltaTime;
			PlayerTurnImage.color = new Color (PlayerTurnImage.color.r,
			                                  PlayerTurnImage.color.g, 
			                                  PlayerTurnImage.color.b, TurnTextAlpha);
			if (TurnTextAlpha <= 0f) {
				PlayerTurnText.SetActive (false);
				FadeOut = false;
			}
		}
		
		// BotActivate sets BotFlag and a 4–6 second timer; once the timer drops below zero,
		// BotMove clears the flag, so the bot moves once per activation.
		if (BotFlag) {
			BotThinkTimer-=Time.fixedDeltaTime;
			if(BotThinkTimer<0f){
				BotMove();
			}
		}
	}
	
	public void SpawnGhost(int roomID)
	{
		
		// Single player spawns no ghosts; otherwise Random.Range(0,4) gives 0 to 3 ghosts, each at
		// a random point within 2 units of the room centre with z fixed at 1.
		for (int i=isSinglePlayer?0:Random.Range(0,4); i>0; i--)
		{
			GameObject room = Room.ctnRoom [roomID].gameObject;
			Vector3 pos = room.transform.position + Random.insideUnitSphere * 2;//Every room has radius of 2
			pos.z = 1;
			Instantiate (Resources.Load ("Ghost"), pos, Quaternion.Euler (0, 0, 0));
		}
	}
	
	public void StartServer ()
	{
		// The host always takes seat 0 and puts the bot in seat 1. MAX_PLAYER - 1 allows 3
		// incoming connections, and ServerScript adds 0–49 to the base port 20000.
		serverScript = GameObject.Find ("NetworkObject").GetComponent<ServerScript> ();
		serverScript.StartServer (isSinglePlayer ? SINGLE_GAME : GAME_NAME, roomName, MAX_PLAYER - 1, 20000);
		myPlayerID = 0;
		PlayersIDs [0] = myPlayerID;
		isServer = true;
		PlayersIDs[1] = AI_ID;
		CreateRandSeed ();
	}
	
	void CallFunction(string name, params object[] args) {
		// Delivers an RPC by name on this instance, unboxing arguments in the order the senders
		// pass them, so a type that does not match a cast throws; unknown names are ignored.
		switch (name) {
		case "SetPlayerPosition":
			SetPlayerPosition((Vector3)args[0]);
			break;
		case "SetRoom":
			SetRoom((int)args[0],(Vector3)args[1],(Quaternion)args[2]);
			break;
		case "SetEmptySlot":
			SetEmptySlot((int)args[0]);
			break;
		case "SetRoomSlot":
			SetRoomSlot((int)args[0],(int)args[1],(int)args[2]);
			break;
		case "SetPlayerID":
			SetPlayerID ((int)args[0]);
			break;
		case "SetCurrentTime":
			SetCurrentTime ((float)args[0]);
			break;
		case "SetTotalTurns":
			SetTotalTurns((int)args[0]);
			break;
		case "BroadcastIDTaken":
			BroadcastIDTaken((int)args[0],(int)args[1]);
			break;
		case "BroadcastCurrentPlayerTurn":
			BroadcastCurrentPlayerTurn ((int)args[0], (bool)args[1]);
			break;
		case "MoveRoom":
			MoveRoom((int)args[0], (int)args[1]);
			break;
		case "RotateRoom":
			RotateRoom((int)args[0], (float)args[1]);
			break;			 
		case "IncrementGhostHit":
			IncrementGhostHit((int)args[0]);
			break;			 
		case "BotActivate":
			BotActivate((int)args[0]);
			break;						 
		case "ActivateEvent":
			ActivateEvent((int)args[0], (int)args[1], (int)args[2], (int)args[3]);
			break;						 
		case "SetTeleportRoom":
			SetTeleportRoom((int)args[0]);
			break;						 
		case "SetFastForward":
			SetFastForward((bool)args[0]);
			break;						 
		case "SetRandSeed":
			SetRandSeed((int)args[0]);
			break;
		case "SyncFullState":
			SyncFullState();
			break;
		case "SetDollState":
			SetDollState((int)args[0],(int)args[1],(Vector3)args[2],(Vector3)args[3],(Quaternion)args[4]);
			break;
		default : 
			break;
		}   
	}
	

	
	/*
	 * Network function Calls
	 */
	public void RPC(string name, RPCMode mode, params object[] args) {
		// In single player the mode is ignored, so calls aimed at Others or Server also run here.
		if (isSinglePlayer) {
			this.CallFunction (name, args);
			return;
		}
		
		networkView.RPC (name, mode, args);
	}

	/*
	 * SYNC
	 */
	public void CallSyncFullState() {
		// Asks the server to push its whole state; SyncFullState reads no arguments, so the null
		// list is never indexed.
		this.RPC ("SyncFullState", RPCMode.Server,null);
	}
	
	[RPC]
	public void SyncFullState() {
		
		// Rebroadcasts every seat, then the current turn with isNextTurn false, so peers neither
		// reset the turn timer nor count a new turn.
		for(int i = 0; i < 4; ++i) {
			RPC("BroadcastIDTaken",RPCMode.All, i, PlayersIDs[i]);
		}
		RPC("BroadcastCurrentPlayerTurn",RPCMode.All, currentPlayerTurn,false);
		RPC("SetTotalTurns",RPCMode.All, totalTurns);
		// Sent to Others only, so the server's own timer is left alone.
		RPC ("SetCurrentTime", RPCMode.Others, playerActionScript.currentTimeTaken);
		BroadcastRandSeed ();
		
		// Each room's transform and slot data go out by index, followed by the empty slot and the
		// doll's position.
		for(int i = 0; i < Room.ctnRoom.Length; ++i) {
			GameObject room = Room.ctnRoom [i].gameObject;
			
			RPC("SetRoom",RPCMode.All, i, room.transform.position, room.transform.rotation);
			RPC ("SetRoomSlot",RPCMode.All, i,Room.slotRoomIndex [i],room.GetComponent<roomdata> (). currentslot);
		}	
		RPC ("SetEmptySlot", RPCMode.All, Room.currentemptyslot);
		
		GameObject ai = GameObject.Find ("HumanAI");
		RPC ("SetPlayerPosition",RPCMode.All, ai.transform.position);
	}
	
	/*
	 * RandSeed
	 */
	//create randonSeed - on server side
	public void CreateRandSeed() {
		// Seeds are integers 0–999; isRandSync marks that this instance already holds a seed.
		isRandSync = true;
		globalOptions.RandSeed = Random.Range (0,1000);//global seed
	}
	//boardcast server's randSeed - on server side
	public void BroadcastRandSeed() {
		RPC ("SetRandSeed", RPCMode.All, globalOptions.RandSeed);
	}
	
	/*
	 * AI
	 */
	public void SendPlayerPosition(Vector3 position)
	{
		
		RPC ("SetPlayerPosition",RPCMode.Others, position);
	}
	public void SendDollState(int ai_state, int currentSlotNum, Vector3 targetPos, Vector3 position, Quaternion rotation)
	{
		RPC ("SetDollState", RPCMode.Others, ai_state,currentSlotNum, targetPos, position, rotation);
	}
	
	
	
	/*
	 * Turn
	 */
	//call nextTurn if it was currentPlayer last turn
	public void NextTurn ()
	{
		// Moves to the next taken seat, wrapping mod 4. With seats [0, 5, -1, -1] and turn 1, the
		// value becomes 2; seats 2 and 3 are free, so the scan lands on (2+2)%4 = 0.
		currentPlayerTurn++;
		for(int i = 0; i < 4; ++i) {
			if(PlayersIDs[(currentPlayerTurn + i)%4]!=-1) {
				currentPlayerTurn=(currentPlayerTurn + i)%4;
				break;
			}
				
		}
		
		RPC ("BroadcastCurrentPlayerTurn", RPCMode.All, currentPlayerTurn, true);
		
		// Only the host (seat 0) starts the bot, and only when the new seat holds AI_ID; each
		// receiver of BotActivate checks for seat 0 again.
		if(myPlayerID==0 && PlayersIDs[currentPlayerTurn] == AI_ID)
		{
			RPC ("BotActivate", RPCMode.All,0);
		}
	}
	/*
	 * Bot
	 */
	//make a move if didn't move within X second.
	// AI move
	public void BotMove()//should bot have SorPtr to roomManager?!
	{
		// Cleared first so FixedUpdate stops calling BotMove while the timer stays negative.
		BotFlag = false;
		int room = -1; 
		int direction = -1;
		m_bot.MakeAMove (ref room, ref direction);
		// MakeAMove leaves room at -1 when it has no move. A direction of ±90 is a rotation angle,
		// and any other value is a MoveRoom code. The turn passes whether or not a move was made.
		if (room != -1) {
			if (Mathf.Abs (direction) == 90) {
				this.SendRotateRoom (room, direction); //direction == angle here.
			} else {
				this.SendMoveRoom (room, direction);
			}
		}
		
		this.NextTurn ();
	}
	
	/*
	 * Room
	 */
	public void SendMoveRoom(int roomID, int direction)
	{
		RPC("MoveRoom", RPCMode.All, roomID, direction);
	}
	
	public void SendRotateRoom(int roomID, float degree)
	{
		RPC ("RotateRoom", RPCMode.All, roomID, degree);
	}
	
	//ghhost hit and move a slot
	public void SendIncrementGhostHit(int count)
	{
		RPC ("IncrementGhostHit", RPCMode.All, count);
	}

	/*
	 * Event Management 
	 */
	public void SendEventActivate(int roomID, int eventType, int validbarID, int doorID)
	{
		RPC ("ActivateEvent", RPCMode.All, roomID, eventType, validbarID, doorID);
	}

	public void SendTeleportRoom(int roomID)
	{
		RPC ("SetTeleportRoom", RPCMode.All, roomID);
	}

	//FF
	public void SendFastForwardState(bool isFF)
	{
		RPC ("SetFastForward", RPCMode.All, isFF);
	}
	//new seed
	public void NewSeed() {
		// Only the host generates seeds, and nothing is broadcast here: peers receive it through
		// BroadcastRandSeed in SyncFullState, or from ServerScript when they connect.
		if (myPlayerID == 0) {
			CreateRandSeed();
		}
	}



	/// <summary>
	/// Range checks used by the RPC handlers, so out-of-range indices arriving from the network are
	/// dropped rather than used to index arrays.
	/// </summary>
	private bool IsRoomIndex(int index)
	{
		return index >= 0 && index < Room.ctnRoom.Length;
	}

	private bool IsPlayerIndex(int index)
	{
		return index >= 0 && index < PlayersIDs.Length;
	}

	/*
	 * RPC Calls / Called when received a RPC
	 */
	[RPC]
	void SetPlayerPosition(Vector3 position)
	{
		// Moves the doll, sets its target to the same point and marks it reached, so its target
		// and position agree.
		playerscript HumanAI=GameObject.Find ("HumanAI").GetComponent<playerscript> ();
		HumanAI.transform.position = position;		
		HumanAI.m_targetPos = position;
		HumanAI.m_aiState = (int)playerscript.e_AIState.reached;
	}
	
	//set room when move / Automatically called
	[RPC]
	void SetRoom(int ID, Vector3 position, Quaternion orientation)
	{
		if (!IsRoomIndex (ID))
			return;
		GameObject room = Room.ctnRoom [ID].gameObject;
		room.transform.position = position;
		room.transform.rotation = orientation;
	}

	[RPC]
	void SetEmptySlot(int slot)
	{
		Room.currentemptyslot = slot;
	}
	
	[RPC]
	void SetRoomSlot(int slotId,int slotValue,int currentSlot)
	{
		if (!IsRoomIndex (slotId))
			return;
		Room.slotRoomIndex [slotId] = slotValue;
		Room.ctnRoom [slotId].gameObject.GetComponent<roomdata> ().currentslot = currentSlot;
	}
	[RPC]
	void SetPlayerID(int ID)
	{
		// Called by the server with the seat it assigned; -1 (no free seat) fails the check and
		// leaves myPlayerID at -1. Seat 0 is marked for the host, and the new seat is announced to
		// all peers.
		if (!IsPlayerIndex (ID))
			return;
		myPlayerID = ID;
		PlayersIDs [myPlayerID] = myPlayerID;
		PlayersIDs [0] = 0;
		RPC ("BroadcastIDTaken", RPCMode.All, ID,ID);
	}
	
	[RPC]
	void SetCurrentTime(float time)
	{
		playerActionScript.currentTimeTaken = time;
	}
	
	[RPC]
	void SetTotalTurns(int turns)
	{
		totalTurns = turns;
	}
	[RPC]
	void BroadcastIDTaken(int ID,int state)
	{
		if (!IsPlayerIndex (ID))
			return;
		PlayersIDs[ID] = state;
	}

	[RPC]
	void BroadcastCurrentPlayerTurn(int currentPlayer, bool isNextTurn)
	{
		if (!IsPlayerIndex (currentPlayer))
			return;
		//set the player time
		if (isNextTurn)
			playerActionScript.currentTimeTaken = playerActionScript.timePerTurn;
		
		//set the current player
		currentPlayerTurn = currentPlayer;
		
		//set the screen saver 
		if (currentPlayerTurn == myPlayerID) {
			// On my turn the pending panel hides and, unless paused, a new turn is counted and
			// play is enabled. On another seat's turn, the count advances on every isNextTurn.
			PendingTurn.SetActive(false);
			isScreenSaver = false;
			if (!globalOptions.isPaused) {
				if (isNextTurn)
					totalTurns++; //update turns
				playerActionScript.IsPlayerTurn = true;//start playing.
			}
		} else {
			isScreenSaver = true;
			if (isNextTurn)
				totalTurns++; //update turns
			playerActionScript.IsPlayerTurn = false;
			PendingTurn.SetActive(true);
		}
		turnScript.PlayerTurn = currentPlayerTurn;
		
		//setup for my turn notification
		if (currentPlayerTurn == myPlayerID && !isSinglePlayer) {
			// The banner appears only in multiplayer; resetting alpha and FadeOut restarts
			// FixedUpdate's fade-in.
			PlayerTurnText.SetActive (true);
			TurnTextAlpha = 0f;
			FadeOut = false;
		}
	}
	//called to update/sync the corridor
	[RPC]
	void MoveRoom(int roomID, int direction)
	{
		roomsolver.MOVEDIRECTION roomMove;
		// Maps the wire code to a direction: 0 right, 1 left, 2 up, 3 down, 4 DEBUG, 5 NONE, and
		// any other value DEBUG.
		switch(direction){
		case 0:
			roomMove = roomsolver.MOVEDIRECTION.MOVERIGHT;
			break;
		case 1:
			roomMove = roomsolver.MOVEDIRECTION.MOVELEFT;
			break;
		case 2:
			roomMove = roomsolver.MOVEDIRECTION.MOVEUP;
			break;
		case 3:
			roomMove = roomsolver.MOVEDIRECTION.MOVEDOWN;
			break;
		case 4:
			roomMove = roomsolver.MOVEDIRECTION.DEBUG;
			break;
		case 5:
			roomMove=roomsolver.MOVEDIRECTION.NONE;
			break;
		default:
			roomMove=roomsolver.MOVEDIRECTION.DEBUG;
			break;
		}
		Room.MoveRoom (roomID, roomMove);
	}

	//called to update/sync direction
	[RPC]
	void RotateRoom(int roomID, float degree)
	{
		Room.RotateRoom (roomID, degree);
	}
	[RPC]
	void IncrementGhostHit(int count) // called when ghost hits a room
	{	
		// Each hit adds count to the tally but shortens the event timer by a fixed 1, whatever the
		// count.
		ghostHit += count;
		eventMgr.DecreaseEventTimer (1);	//GHOST EVENT TIMER
	}
	[RPC]
	/*
	 * only called by the server
	 */
	void BotActivate(int dummyVar)
	{
		// Broadcast to every peer but acted on only by seat 0, so a single bot timer runs; the 4–6
		// second delay is drawn fresh for each activation.
		if (myPlayerID == 0) {
			BotFlag = true;
			BotThinkTimer = Random.Range(4.0f, 6.0f);
			//make random time for more noise, so human wouldn't know when bot is going to make a move
		}
	}
	[RPC]
	void SetTeleportRoom(int roomID)
	{
		if (!IsRoomIndex (roomID))
			return;
		// Places the doll on the room's centre and records that room's slot and data as the doll's
		// current ones, with its state set to reached.
		roomdata room = Room.ctnRoom[roomID];
		
		playerscript HumanAI = GameObject.Find ("HumanAI").GetComponent<playerscript>();
		HumanAI.transform.position = room.transform.position;
		HumanAI.m_targetPos = room.transform.position;
		HumanAI.m_currentSlotNum = room.currentslot;
		HumanAI.m_currentRoomData = room;
		HumanAI.m_aiState = (int)playerscript.e_AIState.reached;
	}

	[RPC]
	void ActivateEvent(int roomID, int eventType_, int validbarID, int doorID)
	{
		// An out-of-range room index or bar index returns before anything changes;
		// ElementAtOrDefault yields null for a bar index past the end of the list.
		EventManager.ROOMEVENTSLIST eventType = (EventManager.ROOMEVENTSLIST)eventType_;
		if (!IsRoomIndex (roomID))
			return;
		GameObject room = Room.ctnRoom [roomID].gameObject;
		GameObject ValidBar = eventMgr.eventbars.ElementAtOrDefault (validbarID);
		
		if (ValidBar == null) {
			return;
		}
		
		// Fog, portal and disappearing-door events each call InitializeEvent on the room with 10
		// and register the room's root object. The evil-one event instead activates the shared
		// evilone object at this room and registers it. Each of these four branches adds one to
		// noofactive_events; any other type changes nothing.
		if (eventType == EventManager.ROOMEVENTSLIST.FOGROOM) {
			GameObject fog = room.transform.FindChild ("Fogcover").gameObject;
			room.GetComponent<EventScript>().InitializeEvent (10, ValidBar, EventManager.ROOMEVENTSLIST.FOGROOM);
			fog.SetActive (true);
			//update system
			eventMgr.eventcontainer.Add (room.transform.root.gameObject);
			eventMgr.noofactive_events += 1;
		} else if (eventType == EventManager.ROOMEVENTSLIST.PORTAL) {
			GameObject TeleporterObj = room.transform.FindChild ("portal").gameObject;
			//set up the eventScript
			room.GetComponent<EventScript>().InitializeEvent (10, ValidBar, EventManager.ROOMEVENTSLIST.PORTAL);
			TeleporterObj.SetActive (true);
			//update system
			eventMgr.eventcontainer.Add (room.transform.root.gameObject);
			eventMgr.noofactive_events += 1;
		} else if (eventType == EventManager.ROOMEVENTSLIST.DISAPPEARDOOR) {
			//set parameter(placeholder)
			room.GetComponent<EventScript>().selectedDoorID = doorID;
			
			// The chosen door id is stored on the EventScript before InitializeEvent runs for this
			// event.
			room.GetComponent<EventScript>().InitializeEvent (10, ValidBar, EventManager.ROOMEVENTSLIST.DISAPPEARDOOR);
			//update system
			eventMgr.eventcontainer.Add (room.transform.root.gameObject);
			eventMgr.noofactive_events += 1;
		} else if (eventType == EventManager.ROOMEVENTSLIST.EVILONE) {
			//spawn evil one at this room
			eventMgr.evilone.gameObject.SetActive (true);
			eventMgr.evilone.InitEvilPosition (roomID);
			
			//set up eventScript
			eventMgr.evilone.GetComponent<EventScript>().InitializeEvent (10, ValidBar, EventManager.ROOMEVENTSLIST.EVILONE);
			
			//update eventManager system
			eventMgr.noofactive_events ++;
			eventMgr.eventcontainer.Add (eventMgr.evilone.gameObject);
		}
	}

	[RPC]
	void SetFastForward(bool isFF)
	{
		globalOptions.isfastforward = isFF;
	}

	[RPC]
	void SetRandSeed(int seed)
	{
		// Any received seed overwrites the local one and marks it as synced.
		isRandSync = true;
		globalOptions.RandSeed = seed;
	}

	[RPC]
	void SetDollState(int ai_state, int currentSlotNum, Vector3 targetPos, Vector3 position, Quaternion rotation)
	{
		// Overwrites the doll's full state with the server's snapshot, which ServerScript sends to
		// Others about 20 times a second.
		GameObject ai = GameObject.Find ("HumanAI");
		playerscript aiscript = ai.GetComponent<playerscript> ();
		aiscript.m_aiState = ai_state;
		aiscript.m_currentSlotNum = currentSlotNum;
		aiscript.m_targetPos = targetPos;
		aiscript.transform.position = position;
		aiscript.transform.rotation = rotation;
	}

}
