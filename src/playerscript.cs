/*
 * Drives a character that walks on its own through a grid of rooms, one room per slot, and reacts
 * to doors, portals and the goal. DelayStart must run first: it places the character, picks its
 * speed and fills the footprint pool. Each Update checks the sync, pause and lock flags, then runs
 * AIRun. AIRun switches between walking to a room's anchor and walking to one of its walls,
 * choosing the wall from door flags and a packed memory of sides already tried. Trigger callbacks
 * keep m_currentSlotNum matched to the room underfoot, and touching the goal starts
 * WinningCondition.
 */
using UnityEngine;
using System.Collections;

public class playerscript : MonoBehaviour
{
	private enum e_Dir
	{
		up = 0,
		down,
		left,
		right
	};

	/// <summary>
	/// The values are distinct bits and AIRun tests them with masks, but SetAIState replaces the
	/// whole value rather than OR-ing bits in.
	/// </summary>
	public enum e_AIState
	{
		idling		= 0,
		moving		= 1,
		reached		= 2,
		movingToWall	= 4,
	};

	public int 			m_currentSlotNum;
	public roomdata 	m_currentRoomData;

	public Vector3		m_targetPos;
	public int 			m_aiState;

	/// <summary>
	/// Byte masks for the four 8-bit entries of m_memorySlot; byte 0, the least significant, holds
	/// the newest room.
	/// </summary>
	private uint[]		g_slots = new uint[] {0xFF, 0xFF00, 0xFF0000, 0xFF000000};
	/// <summary>
	/// Mask i keeps everything except the low nibble of byte i, so ANDing with it wipes that
	/// entry's direction bits but keeps its slot number.
	/// </summary>
	private uint[]		g_clearSlotsDir = new uint[] {0xFFFFFFF0, 0xFFFFF0FF, 0xFFF0FFFF, 0xF0FFFFFF};
	/// <summary>
	/// Packed path memory: four byte entries, each with a slot number in the high nibble and
	/// tried-direction bits in the low nibble, laid out as described above AddLastRoomMem.
	/// </summary>
	private uint 		m_memorySlot;

	private roomsolver 	roominfo;

	private float 		m_timer;
	/// <summary>
	/// Slot of the last room trigger entered; OnTriggerExit promotes it to m_currentSlotNum.
	/// </summary>
	private int 			m_nextSlotNum;
	/// <summary>
	/// Direction of travel, recomputed from the target angle on every SetTargetPos call.
	/// </summary>
	private e_Dir			m_dir;
	/// <summary>
	/// Side of the new room the character came in through, the opposite of m_dir at the moment of
	/// exit.
	/// </summary>
	private uint 			m_dirToExit;
	
	// --
	//temp
	private PuzzleSolver	m_solver;
	private roomdata		m_goalRoomData;
	private SoundManager 	sm;
	
	private particlemanager pm;
	
	public bool 	haswon;
	private float 	PLAYERSPEED = 0.8f;
	/// <summary>
	/// Set for one second by delaymoveoff; while it is true, Update skips AI and footprints.
	/// </summary>
	private bool 	eventstopmovement = false;
	
	private GameObject keyparent;
	private GameObject[] footprints;
	private bool isright = false;
	
	private GameObject breakingball;
	private globaloptions globalOption;
	private NetworkScript net;
	/// <summary>
	/// Starts at the base interval, so the first print comes at once, or one frame later at
	/// multiplier 1.
	/// </summary>
	private float footprinttimer = 0.7f;

	// Use this for initialization
	void Start ()
	{
		net = GameObject.Find("NetworkObject").GetComponent<NetworkScript>();
		roominfo = Camera.main.GetComponent<roomsolver>();
		globalOption = GameObject.Find("GlobalOptions").GetComponent<globaloptions>();
		keyparent = GameObject.Find("keyparent");
		keyparent.SetActive(false);
	}

	/// <summary>
	/// Second-stage setup that places the character and starts the AI; it fetches roominfo and
	/// globalOption again itself before using them.
	/// </summary>
	public void DelayStart()
	{
		haswon = false;
		// -- create puzzle solver
		m_solver = new PuzzleSolver();

		roominfo = Camera.main.GetComponent<roomsolver>();

		globalOption = GameObject.Find("GlobalOptions").GetComponent<globaloptions>();
		m_currentSlotNum = globalOption.playerstartslot;

		transform.position = roominfo.slotanchor[m_currentSlotNum];
		// Pulled 0.5 toward negative z from the slot anchor; Move later pins z to a fixed depth.
		transform.position = new Vector3(transform.position.x,transform.position.y,transform.position.z - 0.5f);

		m_currentRoomData = GetRoom(m_currentSlotNum);

		// The first target is the start room's own centre, which IsTargetPosStillAchievable
		// accepts without a door check.
		SetTargetPos (m_currentRoomData.transform.position);
		SetAIState ((int)e_AIState.moving);

		sm = GameObject.Find("GlobalOptions").GetComponent<SoundManager>();
		pm = GameObject.Find("particlemanagement").GetComponent<particlemanager>();
		// Small grids walk faster: 2 rows by 2 columns gives 1.4, while 3 or more rows or columns
		// give 1.
		PLAYERSPEED = (globalOption.row < 3 && globalOption.column < 3) ? 1.4f : 1f;

		m_goalRoomData = GetRoom(globalOption.goalslotnumber);
		
		// Fills a pool of 50 hidden footprints up front, which PlaceFootPrint reuses.
		footprints = new GameObject[50];
		for(int i = 0; i < 50; i++)
		{
			footprints[i] = (GameObject)Instantiate(Resources.Load("footprint"),transform.position , Quaternion.Euler(0,0,0));
			footprints[i].SetActive(false);
		}

		breakingball = GameObject.Find("break");
		breakingball.SetActive(false);

		sm.soundcontainer[(int)SoundManager.SOUNDLIST.CHARACTERWINDSOUND].Play();
	}

	/// <summary>
	/// Activates the first idle pooled footprint at the character's position and swaps feet on each
	/// call; only the first 16 pool entries are searched, so when all are active nothing is placed.
	/// </summary>
	void PlaceFootPrint()
	{
		isright = !isright;
		for(int i = 0;i < 16; i++)
		{
			if(footprints[i].activeSelf)
				continue;

			// Detached so position and rotation are set in world space, then re-parented to the
			// current room so the print moves with it.
			footprints[i].transform.parent = null;

			footprints[i].transform.position = transform.position;
			float dir = GetVectorDirInDeg(transform.forward);
			// Rotation follows the heading of transform.forward in the XY plane, turned by -90
			// degrees.
			footprints[i].transform.rotation = Quaternion.Euler(0,0,dir - 90);

			//swicth between left and right foot
			if(isright)
			{
				// A negative x scale mirrors the same print into the other foot.
				footprints[i].transform.localScale = new Vector3(0.05f,0.05f,0.05f);
			}
			else
			{
				footprints[i].transform.localScale = new Vector3(-0.05f,0.05f,0.05f);
			}

			footprints[i].transform.parent = m_currentRoomData.transform;

			footprints[i].SetActive(true);
			break;
		}
	}

	private void Update()
	{
		// Nothing runs until net.isRandSync is set, and each guard below likewise freezes AI and
		// footprints for the frame.
		if(!net.isRandSync)
			return;

		if(roominfo.rotating) return;
		if(haswon) return;
		if(roominfo.disableinput) return;
		if(globalOption.tutoriallock) return;
		if(eventstopmovement) return;
		if(globalOption.isPaused)
		{
			return;
		}

		// Looked up from the slot each frame instead of cached, so it follows whatever room
		// slotRoomIndex maps to that slot now.
		m_currentRoomData = GetRoom (m_currentSlotNum);
		if (m_currentRoomData == null)
		{
			DebugLog ("Current Room Data is null!");
		}

		AIRun ();

		//foot print
		if(footprinttimer > 0.7f / globalOption.movingSpeedMult)
		{
			// The interval shrinks with the speed multiplier: at movingSpeedMult 2 a print is
			// placed every 0.35 seconds.
			PlaceFootPrint();
			footprinttimer = 0;
		}
		else
		{
			footprinttimer += Time.deltaTime;
		}

		//this is for debug
		if (Input.GetKeyDown (KeyCode.K))
		{
			// -- test code : testing goal is possible
			if(m_solver.IsGoalPathPossible(m_goalRoomData.currentslot,m_currentSlotNum) == true)
			{
				Debug.Log("Goal is possible!");
			}
			else
			{
				Debug.Log("Goal is not possible!!");
			}
		}
	}

	/// <summary>
	/// Plays the win sequence over 6.5 seconds of waits, then grades the run by turns: at or under
	/// comp_goldaward gives three keys and gold, at or under comp_silveraward two keys and silver,
	/// else one key and bronze. A stored award is only raised, never lowered, and awardcontainer is
	/// touched and saved only when tab_level is positive, because tab_level-1 is the index.
	/// </summary>
	IEnumerator WinningCondition()
	{
		//play stunned sound for the ghost
		sm.soundcontainer[(int)SoundManager.SOUNDLIST.CAMERAZOOMSOUND].Play();
		
		sm.fadeoutcommand = true;
		animation.Stop();
		yield return new WaitForSeconds(3.0f);
		GameObject globaloptionsobject = GameObject.Find("GlobalOptions");

		
		GameObject.Find("crystalball").SetActive(false);
		
		breakingball.SetActive(true);
		
		//sound to ball breaking
		sm.soundcontainer[(int)SoundManager.SOUNDLIST.CRACK].Play();

		yield return new WaitForSeconds(1.5f);
		//sound to ball cracking
		sm.soundcontainer[(int)SoundManager.SOUNDLIST.GLASSBREAK].Play();

		breakingball.animation.Play("break");

		yield return new WaitForSeconds(2f);
		
		//ghost sound to being trapped
		sm.soundcontainer[(int)SoundManager.SOUNDLIST.ENDMUSIC].Play();

		globaloptions GO = globaloptionsobject.GetComponent<globaloptions>();
		NetworkScript net = GameObject.Find("NetworkObject").GetComponent<NetworkScript>();
		// Three analytics design events keyed by level: turn count, time since the level loaded
		// and ghost hits.
		GA.API.Design.NewEvent("Level:"+ GO.levelinfo +":NumOfTurns",net.totalTurns);
		GA.API.Design.NewEvent("Level:"+ GO.levelinfo +":TotalTime",Time.timeSinceLevelLoad);
		GA.API.Design.NewEvent("Level:"+ GO.levelinfo +":GhostHit",net.ghostHit);
		keyparent.SetActive(true);
		if(net.totalTurns <= GO.comp_goldaward)
		{
			for(int i = 1; i < 4; i++)
			{
				GameObject FX = GameObject.Find("particle"+i);
				FX.SetActive(true);
				
				// Each key is shown by enabling its UI Image, with a restore particle burst at its
				// position.
				GameObject templkey = keyparent.transform.FindChild("key"+i).gameObject;
				templkey.GetComponent<UnityEngine.UI.Image>().enabled = true;
				pm.RetrieveParticle("DoorRestoreParticle",2f,templkey.transform.position,Quaternion.Euler(90,0,0));
			}
			if(GO.tab_level > 0)
				globaloptionsobject.GetComponent<AwardManager>().awardcontainer[GO.tab_level-1] = "gold";
		}
		else if(net.totalTurns <= GO.comp_silveraward)
		{
			for(int i = 1; i < 3; i++)
			{
				GameObject templkey = keyparent.transform.FindChild("key"+i).gameObject;
				templkey.GetComponent<UnityEngine.UI.Image>().enabled = true;
				pm.RetrieveParticle("DoorRestoreParticle",2f,templkey.transform.position,Quaternion.Euler(90,0,0));
			}
			
			// Unlike gold, silver hides particle2 and particle3.
			GameObject.Find("particle3").SetActive(false);
			GameObject.Find("particle2").SetActive(false);
			
			if(GO.tab_level > 0)
			{
				string awardstr = globaloptionsobject.GetComponent<AwardManager>().awardcontainer[GO.tab_level-1];
				// An existing gold record is left in place.
				if(awardstr != "gold")
					globaloptionsobject.GetComponent<AwardManager>().awardcontainer[GO.tab_level-1] = "silver";
			}
		}
		else
		{
			GameObject templkey = keyparent.transform.FindChild("key1").gameObject;
			templkey.GetComponent<UnityEngine.UI.Image>().enabled = true;
			pm.RetrieveParticle("DoorRestoreParticle",2f,templkey.transform.position,Quaternion.Euler(90,0,0));
			if(GO.tab_level > 0)
			{
				string awardstr = globaloptionsobject.GetComponent<AwardManager>().awardcontainer[GO.tab_level-1];
				if(awardstr != "gold" && awardstr != "silver")
				{
					print("tabdatalevel should be : " + (GO.tab_level-1));
					globaloptionsobject.GetComponent<AwardManager>().awardcontainer[GO.tab_level-1] = "bronze";
				}
			}
		}
		
		if(GO.tab_level > 0)
			globaloptionsobject.GetComponent<AwardManager>().SaveGame();
		
		GameObject.Find("winfont").GetComponent<UnityEngine.UI.Text>().text = "You Win!";
		yield return null;
	}


	void OnCollisionEnter(Collision other)
	{
		DoorAnimationHandler(other.gameObject, true);
	}
	
	/// <summary>
	/// Holds the character still for one second; computeteleportedposition starts it right after
	/// sending a teleport.
	/// </summary>
	public IEnumerator delaymoveoff()
	{
		eventstopmovement = true;
		yield return new WaitForSeconds(1.0f);
		eventstopmovement = false;
	}
	
	/// <summary>
	/// Server only: picks a random destination slot and rejects the current slot, the goal room's
	/// slot, the empty slot and any room with no neighbour links, retrying by calling itself until
	/// a slot passes.
	/// </summary>
	void computeteleportedposition()
	{
		if(!net.isServer) return;
		int maxslot = roominfo.slotRoomIndex.Length;
		// Unity's integer Random.Range excludes the maximum, giving 0 to maxslot-1.
		int randomslot = Random.Range(0,maxslot);
		int goalroomindex = 0;
		// Turns the goal slot number into a ctnRoom index: goal slot 5 with empty slot 2 gives
		// index 4, with empty slot 7 gives index 5.
		if(globalOption.emptyslotnumber < globalOption.goalslotnumber)
			goalroomindex = globalOption.goalslotnumber - 1;
		else
			goalroomindex = globalOption.goalslotnumber;
		
		if(randomslot != m_currentSlotNum 
		   && randomslot != roominfo.ctnRoom[goalroomindex].currentslot
		   && randomslot != roominfo.currentemptyslot)
		{
			roomdata targetroom = roominfo.ctnRoom[roominfo.slotRoomIndex[randomslot]];
			// These links are the ones roomdata.InitializeAdjRoom fills; a room with none is
			// skipped.
			if(targetroom.leftnext != null || targetroom.rightnext != null || targetroom.upnext != null ||targetroom.downnext != null)
			{
				pm.RetrieveParticle("teleporteffect",2.0f,transform.position,this.transform.rotation);
				
				sm.soundcontainer[(int)SoundManager.SOUNDLIST.TELEPORT].Play();
				
				net.SendTeleportRoom(targetroom.RoomID);
				pm.RetrieveParticle("teleporteffect",2.0f,transform.position,this.transform.rotation);
				StartCoroutine(delaymoveoff());
			}
			else
			{
				computeteleportedposition();
			}
		}
		else
		{
			computeteleportedposition();
		}
	}	
	
	void OnTriggerEnter(Collider other)
	{
		DoorAnimationHandler(other.gameObject, true);
		if(other.gameObject.CompareTag("portal"))
		{
			computeteleportedposition();
		}
		if(other.gameObject.CompareTag("roomtype"))
		{
			// Only remembered here; it becomes current in OnTriggerExit when the character leaves
			// the old room's trigger.
			m_nextSlotNum = other.gameObject.GetComponent<roomdata>().currentslot;
		}



		// haswon keeps the coroutine from starting twice if the goal trigger fires again.
		if(haswon == false)
		{
			if(other.gameObject.CompareTag("goalobj"))
			{

				StartCoroutine(WinningCondition());
				haswon = true;
			}
		}

	}

	void OnTriggerExit (Collider other)
	{
		DoorAnimationHandler(other.gameObject, false);
		// Only leaving the current room's trigger counts; exits from other room triggers are
		// ignored.
		if (other.gameObject.CompareTag ("roomtype") && other.gameObject.GetComponent<roomdata>().currentslot == m_currentSlotNum) 
		{
			m_currentSlotNum = m_nextSlotNum;
			// Marks the entry side as taken in the new room, e.g. walking right into a room
			// records its left side, so IsPathTaken steers away from going straight back.
			m_dirToExit = (uint)GetOppDir(m_dir);

			AddLastRoomMem(m_currentSlotNum, (int)m_dirToExit);
		}
	}
	
	/// <summary>
	/// Opens a door by playing DOORACTION forward on enter, and closes it on exit by playing the
	/// same clip backwards; objects not tagged Door are ignored.
	/// </summary>
	void DoorAnimationHandler(GameObject other, bool isEnter)
	{
		if (other.gameObject.CompareTag ("Door")) 
		{
			//animation
			if(isEnter == true)
			{
				//sound
				sm.soundcontainer[(int)SoundManager.SOUNDLIST.DOOROPEN].Play();

				other.animation["DOORACTION"].speed = 1;
				other.animation.Play("DOORACTION");
			}
			else
			{
				other.animation["DOORACTION"].speed = -1;
				// The clip runs backwards at speed -1, so it must start from its length to play in
				// full.
				other.animation["DOORACTION"].time = other.gameObject.animation["DOORACTION"].length;
				other.animation.Play("DOORACTION");
			}
		}
	}

	void OnCollisionExit(Collision other)
	{
		DoorAnimationHandler(other.gameObject, false);
	}

	/// <summary>
	/// One step of the walker. moving heads for a room anchor, turning to reached on arrival, or to
	/// movingToWall when the door toward it shuts. reached picks a wall: straight on if that door
	/// exists and is untried, else another untried open side, else it clears this room's memory and
	/// retries avoiding the way back. The last branch walks to the wall, turning toward the
	/// neighbour's anchor once both facing doors are open, or back to its own anchor on reaching
	/// the wall.
	/// </summary>
	void AIRun()
	{
		if ((m_aiState & (int)e_AIState.moving) == (int)e_AIState.moving) 
		{
			// moving code
			if (IsReachedTargetPos (m_targetPos, transform.position)) {
				SetAIState ((int)e_AIState.reached);
			} else {
				// -- check target achievability (check is door open)

				if (!IsTargetPosStillAchievable ()) {
					// The door toward the target is closed, so head for the wall on that side,
					// where the last branch re-checks the door each frame.
					SetTargetPos (GetWallPosition (m_currentRoomData.transform.position, (int)m_dir));
					SetAIState ((int)e_AIState.movingToWall);
				} else {
					Move (m_targetPos - transform.position);
				}
			}
			// --
		} 
		else if ((m_aiState & (int)e_AIState.reached) == (int)e_AIState.reached) 
		{
			// -- reach code
			GetNextRoomViaDir ((int)m_dir);

			//if target room is not existed or already visited
			if(
				IsDoorExisted(ref m_currentRoomData, (int)m_dir)
				&& !IsPathTaken(m_currentSlotNum, (int)m_dir)
			) 
			{
				SetTargetPos (GetWallPosition (m_currentRoomData.transform.position, (int)m_dir));
			} 
			else 
			{	
				bool hasSetTargetPos = false;
				// -- advanced path finding algorithm
				for (int i = 0; i < 4; ++i) 
				{
					if(i == (int)m_dir)
					{// -- if going forward is wall, then check other path
						continue;
					}
					
					if(IsPathTaken(m_currentSlotNum, i))
					{// -- if going to i is already visited, then check other path
						continue;
					}
					
					if(IsDoorExisted(ref m_currentRoomData, i))
					{// -- going to i is possible
						SetTargetPos (GetWallPosition (m_currentRoomData.transform.position, i));
						hasSetTargetPos = true;
						break;
					}
				}

				if(!hasSetTargetPos)
				{// -- stuck, need to extend path towards related door opposite direction
					// -- clear current room position memory
					ClearCurrentRoomData(m_currentSlotNum);
					// -- then...
					for (int i = 0; i < 4; ++i) 
					{
						if(i == (int)GetOppDir(m_dir))
						{// -- if going back the way it came, then check other path
							continue;
						}

						if(IsPathTaken(m_currentSlotNum, i))
						{// -- if going to i is already visited, then check other path
							continue;
						}
						
						if(IsDoorExisted(ref m_currentRoomData, i))
						{// -- going to i is possible
							SetTargetPos (GetWallPosition (m_currentRoomData.transform.position, i));
							hasSetTargetPos = true;
							break;
						}
					}
				}
				// --
			}
			
			// Set even when neither loop found a side; the old target and m_dir are then kept.
			SetAIState ((int)e_AIState.movingToWall);
			// --
			// -- path memory marking
			AddLastRoomMem(m_currentSlotNum, (int)m_dir);
			// --
		}
		else
		{
			// -- moving to wall code
			roomdata newRoom = GetNextRoomViaDir ((int)m_dir);
			// Checked every frame on the way to the wall, so a door opening mid-walk redirects the
			// character at once.
			if (newRoom != null && IsPathPossible (ref newRoom, (int)m_dir)) {
				SetTargetPos (GetRoomAnchorPos (newRoom.currentslot));
				SetAIState ((int)e_AIState.moving);
			} else {
				if (IsReachedTargetPos (m_targetPos, transform.position)) {
					// Dead end: walk back to this room's anchor, which leads to the reached branch
					// again.
					SetTargetPos (GetRoomAnchorPos (m_currentSlotNum));
					SetAIState ((int)e_AIState.moving);
				} else {
					Move (m_targetPos - transform.position);
				}
			}
			// --
		}
	}

	bool IsReachedTargetPos(Vector3 target, Vector3 currPos)
	{
		// z is ignored because Move pins the character to a fixed depth that targets need not
		// share; the tolerance is 0.01 units in the XY plane.
		target.z = currPos.z = 0;
		float len = (currPos - target).magnitude;

		if(len <= 0.01)
		{
			return true;
		}

		return false;
	}

	bool IsTargetPosStillAchievable()
	{
		// The room's own centre needs no door.
		if (m_targetPos == m_currentRoomData.transform.position) {
			return true;
		}

		int dir = 0;
		// Otherwise the target lies toward a neighbour; no neighbour in that direction counts as
		// unreachable.
		roomdata adjRoomData = GetAdjacentRoomViaPos (m_targetPos, out dir);

		if (adjRoomData == null) {
			return false;
		}

		return IsPathPossible (ref adjRoomData, dir);
	}

	bool IsPathPossible(ref roomdata newRoom, int dir)
	{
		// A selected room always blocks entry; otherwise both facing doors must be open, e.g.
		// going down needs this room's downopen and the neighbour's upopen.
		if(newRoom.isSelected) return false;
		if (dir == (int)e_Dir.down) {
			return m_currentRoomData.downopen && newRoom.upopen;
		} else if (dir == (int)e_Dir.up) {
			return m_currentRoomData.upopen && newRoom.downopen;
		} else if (dir == (int)e_Dir.right) {
			return m_currentRoomData.rightopen && newRoom.leftopen;
		} else if (dir == (int)e_Dir.left) {
			return m_currentRoomData.leftopen && newRoom.rightopen;
		}

		return false;
	}

	roomdata GetAdjacentRoomViaPos(Vector3 pos, out int retDir)
	{
		// The direction is quantised from the angle of pos as seen from the current room's centre.
		Vector3 dirVec = pos - m_currentRoomData.transform.position;
		float dirDeg = GetVectorDirInDeg (dirVec);
		int dir;

		retDir = dir = GetOrientation(dirDeg);
		return GetNextRoomViaDir(dir);
	}

	roomdata GetNextRoomViaDir(int dir)
	{
		int numOfColumns = roominfo.numofcolumns;
		// Slot offsets for up, down, left and right, where 0 marks a move off the row's edge. With
		// 3 columns and slot 5: up 2, down 8, left 4, and no right because 5 is in the last
		// column.
		int[] dirVal = {-numOfColumns, numOfColumns, (m_currentSlotNum % numOfColumns == 0 ? 0 : -1), ((m_currentSlotNum - numOfColumns + 1) % numOfColumns == 0 ? 0 : 1)};

		// Moves above or below the grid are caught by GetRoom's bounds check, which returns null.
		int slot = (dirVal[dir] == 0 ? -1 : (m_currentSlotNum + dirVal[dir]));
		return GetRoom(slot);
	}

	float GetVectorDirInRad(Vector3 dir)
	{
		return Mathf.Atan2(dir.y, dir.x);
	}

	float GetVectorDirInDeg(Vector3 dir)
	{
		return Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
	}

	int GetOrientation(float degree)
	{
		// Maps atan2 degrees (-180 to 180) to a side: -45 to 45 is right, up to 135 up, from -135
		// to -45 down, beyond that left; both 45 and -45 count as right.
		int dir = (int)e_Dir.left;

		if (degree >= -45 && degree <= 45) {
			dir = (int)e_Dir.right;
		} else if(degree >= 45 && degree <= 135) {
			dir = (int)e_Dir.up;
		} else if(degree >= -135 && degree <= -45) {
			dir = (int)e_Dir.down;
		}

		return dir;
	}

	void SetAIState (int state)
	{
		m_aiState = state;
	}

	void Move (Vector3 dirVec)
	{
		float distance = dirVec.magnitude;
		dirVec.Normalize ();
		// A step never passes the target, so a long frame cannot carry it past the arrival
		// tolerance.
		dirVec *= Mathf.Min(Time.deltaTime * PLAYERSPEED * globalOption.movingSpeedMult, distance);


		transform.position += dirVec;
		transform.position = new Vector3(transform.position.x,transform.position.y,1.151f);

	}

	void SetTargetPos (Vector3 target)
	{
		m_targetPos = target;
		
		// Faces the character toward the target and derives m_dir from the same angle; a target at
		// the current position gives atan2(0,0) = 0, which is right.
		float orientDegree = GetVectorDirInDeg (m_targetPos - transform.position);
		transform.localRotation = Quaternion.Euler (orientDegree + 180, -90, 90);

		int dir = GetOrientation (orientDegree);
		m_dir = (e_Dir)dir;
	}

	void DebugLog(object msg)
	{
	}

	Vector3 GetWallPosition(Vector3 pos, int dir)
	{
		Vector3 retPos = pos;
		// Stops one unit short of the room edge: with ROOMWIDTH 10 the point is 4 units from the
		// centre. Any dir other than up, down or left is treated as right.
		float offset = (roominfo.ROOMWIDTH * 0.5f) - 1f;
		if (dir == (int)e_Dir.up) {
			retPos.y += offset;
		} else if (dir == (int)e_Dir.down) {
			retPos.y -= offset;
		} else if (dir == (int)e_Dir.left) {
			retPos.x -= offset;
		} else {
			retPos.x += offset;
		}
		return retPos;
	}

	Vector3 GetRoomAnchorPos(int slot)
	{
		return roominfo.slotanchor [slot];
	}

	roomdata GetRoom(int slotNumber)
	{
		// Returns null for slots outside slotRoomIndex and for slots whose index there is
		// negative.
		if (slotNumber >= roominfo.slotRoomIndex.Length
			|| slotNumber < 0
			|| roominfo.slotRoomIndex [slotNumber] < 0) {
			return null;
		}
		return roominfo.ctnRoom [roominfo.slotRoomIndex [slotNumber]];
	}

	/// <summary>
	/// Reads only this room's own door flag; the neighbour's matching door is checked in
	/// IsPathPossible.
	/// </summary>
	bool IsDoorExisted(ref roomdata room, int dir)
	{
		if (dir == (int)e_Dir.up) {
			return room.upopen;
		} else if (dir == (int)e_Dir.down) {
			return room.downopen;
		} else if (dir == (int)e_Dir.left) {
			return room.leftopen;
		}

		return room.rightopen;
	}


	// -- Please note that, the stack is for storing three old data.
	// -- bit -------------------------------------- bit
	// -- [7..4] : Slot Number
	// -- [3] : Right
	// -- [2] : Left
	// -- [1] : Down
	// -- [0] : Up
	void AddLastRoomMem(int currentSlotNum, int dir)
	{
		// If the slot already has an entry, the direction bit is OR-ed into it; otherwise all
		// entries move up a byte, the oldest drops off, and a new one goes into byte 0. Example:
		// 0x31 (slot 3, up) plus (3, left) gives 0x35, then (5, down) gives 0x3552. An unused zero
		// byte reads as slot 0 with no sides tried.
		for (int i = 0; i < 4; ++i) {
			uint temp = (m_memorySlot & g_slots [i]) >> (8 * i);
			if ((temp >> 4) == currentSlotNum) {
				m_memorySlot |= ((temp | ((uint)1 << dir)) << (8 * i));
				return;
			}
		}
		m_memorySlot <<= 8;
		m_memorySlot |= (uint)((currentSlotNum << 4) | ((uint)1 << dir));
	}

	bool IsPathTaken(int currentSlotNum, int dir)
	{
		// Answers from the first matching entry, searching from byte 0; a slot with no entry
		// counts as untried.
		for (int i = 0; i < 4; ++i) {
			uint temp = (m_memorySlot & g_slots [i]) >> (8 * i);
			if ((temp >> 4) == currentSlotNum) {
				if ((temp & (1 << dir)) > 0) {
					return true;
				} else {
					return false;
				}
			}
		}

		return false;
	}

	void ShiftLastMemToFirst()
	{
		// Takes the oldest entry (byte 3), drops its direction bits, and reinserts it as byte 0
		// after moving the other entries up one byte.
		uint t = m_memorySlot >> 24;
		t >>= 4;
		t <<= 4;
		m_memorySlot <<= 8;
		m_memorySlot |= t;
	}

	void ClearCurrentRoomData(int current)
	{
		// Clears only the direction bits of the first matching entry and keeps its slot; nothing
		// changes if the slot has no entry.
		for (int i = 0; i < 4; ++i) {
			uint temp = (m_memorySlot & g_slots[i]) >> (8 * i);
			if ((temp >> 4) == current) {
				m_memorySlot &= g_clearSlotsDir[i];
				return;
			}
		}
	}

	e_Dir GetOppDir(e_Dir dir)
	{
		if (dir == e_Dir.up) {
			return e_Dir.down;
		}
		else if (dir == e_Dir.down) {
			return e_Dir.up;
		}
		else if (dir == e_Dir.right) {
			return e_Dir.left;
		}

		return e_Dir.right;
	}

	void CreateRoomGraphNodes()
	{
	}
}
