/*
 * Builds and drives a sliding grid of rooms. Awake reads the grid size, empty slot and goal slot
 * from globaloptions and calls CreateRooms, which gives each slot an anchor and fills every slot
 * but the empty one with a room prefab, whose doors come from a text resource or are drawn at
 * random. ctnRoom holds rooms by RoomID, and slotRoomIndex maps slots back to rooms. After any
 * change, InitializeNeigbours has each roomdata recompute its neighbours. RotateRoom and MoveRoom
 * start animation coroutines that keep disableinput set until they finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class roomsolver : MonoBehaviour 
{
    public RaycastHit MoveRoomHit;
    public LayerMask roomcollisionlayer;
    public roomdata[] ctnRoom;
    /// <summary>
    /// Indexed by slot; holds the ctnRoom index of the room in that slot, or -1 for the empty slot.
    /// </summary>
    public int[] slotRoomIndex;
	private int[] slotvalue;
	private GameObject player;
	public GameObject anchorobject;
    /// <summary>
    /// CreateRooms overwrites this with numofcolumns * numofrows, so the 9 only holds until Awake.
    /// </summary>
    public int userspecifiedsize = 9; //2x2,3x3,2x3
    public int numofcolumns;
    public int numofrows;
    /// <summary>
    /// Slot number in row-major order (row * numofcolumns + column) that holds no room; a room
    /// slides into it and its old slot becomes the new empty one.
    /// </summary>
    public int currentemptyslot;
	/// <summary>
	/// Spacing between slot anchors in world units: 7 when both rows and columns are below 3,
	/// otherwise 5.
	/// </summary>
	public float ROOMWIDTH;

    //Note: column = translation(x), row = rotation(y)
    //      emptyslot range: 0-8
    private globaloptions globalop;
    private SoundManager sm;
    private PuzzleSolver puzzleSolver;
    public enum MOVEDIRECTION
    {
        MOVERIGHT,
        MOVELEFT,
        MOVEUP,
        MOVEDOWN,
        DEBUG,
        NONE
    };
    public MOVEDIRECTION movedirection;

    /// <summary>
    /// One world position per slot, row-major; x grows with the column and y falls with each row.
    /// </summary>
    public Vector3[] slotanchor;
    /// <summary>
    /// Set for the whole of a rotate or shift animation; RotateRoom and MoveRoom drop calls while
    /// it is true.
    /// </summary>
    public bool disableinput;

    private globaldata Global;
    private NetworkScript net;
    public playerscript HumanAIData;

	/// <summary>
	/// Seconds the forward turn of a rotation takes.
	/// </summary>
	private const float ROTDURATION = 0.55f;
    /// <summary>
    /// World units per second a shifted room moves.
    /// </summary>
    private const float SHIFTROOMSPD = 10.0f;
    public bool rotating;

    private GameObject goalroomwarning;
    // Use this for initialization
    void Awake()
    {
        // globalop, Global and net must be set before CreateRooms, which reads all three.
        // puzzleSolver too, because random levels use it.
        globalop = GameObject.Find("GlobalOptions").GetComponent<globaloptions>();
        Global = Camera.main.GetComponent<globaldata>();
        net = GameObject.Find("NetworkObject").GetComponent<NetworkScript>();
        puzzleSolver = new PuzzleSolver();
        CreateRooms(globalop.levelinfo);
        rotating = false;
        // GameObject.Find only finds active objects, so the warning is located before it is
        // hidden.
        goalroomwarning = GameObject.Find("goalroomwarning");
        goalroomwarning.SetActive(false);
    }
    enum LEVELTYPE
    {
        TWOBYTWO,THREEBYTHREE
    };

    /// <summary>
    /// Matches room size to anchor spacing: 2.2 for grids whose rows and columns are both below 3
    /// (ROOMWIDTH 7), 1.5 otherwise (ROOMWIDTH 5).
    /// </summary>
    void Rescale(ref GameObject room)
    {
        if (numofcolumns < 3 && numofrows < 3)
        {
            room.transform.localScale = new Vector3(2.2f, 2.2f, 2.2f);
        }
        else
        {
            room.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        }
    }

    /// <summary>
    /// Shows the goal room warning for two seconds, then hides it again.
    /// </summary>
    IEnumerator SetGoalroomrotatingwarning()
    {
        goalroomwarning.SetActive(true);
        yield return new WaitForSeconds(2.0f);
        goalroomwarning.SetActive(false);
    }
    /// <summary>
    /// Shows or hides the frame, handle and black backing meshes of each door to match the room's
    /// open flags. The prefab needs updoor, rightdoor, downdoor and leftdoor children, each with
    /// DoorFrame, DoorHandle and blackback children.
    /// </summary>
    void UpdateRoomDoors(ref roomdata room)
    {
        bool isopen = room.upopen ? true : false;
        GameObject updoor = room.transform.FindChild("updoor").gameObject;
        updoor.transform.FindChild("DoorFrame").GetComponent<MeshRenderer>().enabled = isopen;
        updoor.transform.FindChild("DoorHandle").GetComponent<MeshRenderer>().enabled = isopen;
        updoor.transform.FindChild("blackback").GetComponent<MeshRenderer>().enabled = isopen;

        isopen = room.rightopen ? true : false;
        GameObject rightdoor = room.transform.FindChild("rightdoor").gameObject;
        rightdoor.transform.FindChild("DoorFrame").GetComponent<MeshRenderer>().enabled = isopen;
        rightdoor.transform.FindChild("DoorHandle").GetComponent<MeshRenderer>().enabled = isopen;
        rightdoor.transform.FindChild("blackback").GetComponent<MeshRenderer>().enabled = isopen;

        isopen = room.downopen ? true : false;
        GameObject downdoor = room.transform.FindChild("downdoor").gameObject;
        downdoor.transform.FindChild("DoorFrame").GetComponent<MeshRenderer>().enabled = isopen;
        downdoor.transform.FindChild("DoorHandle").GetComponent<MeshRenderer>().enabled = isopen;
        downdoor.transform.FindChild("blackback").GetComponent<MeshRenderer>().enabled = isopen;


        isopen = room.leftopen ? true : false;
        GameObject leftdoor = room.transform.FindChild("leftdoor").gameObject;
        leftdoor.transform.FindChild("DoorFrame").GetComponent<MeshRenderer>().enabled = isopen;
        leftdoor.transform.FindChild("DoorHandle").GetComponent<MeshRenderer>().enabled = isopen;
        leftdoor.transform.FindChild("blackback").GetComponent<MeshRenderer>().enabled = isopen;
    }

    /// <summary>
    /// Picks a prefab by slot number: the goal slot uses furnituredgoalroom, and any other slot
    /// uses furnituredroom plus the slot number, so each non-goal slot needs its own prefab. The
    /// room starts at the solver's position; FillInSlotRoomIndices later moves it to its anchor.
    /// </summary>
    GameObject CreateRoomObject(int index)
    {
        string objectname = "furnituredroom1";//default value
        if (index == globalop.goalslotnumber) //this is now used to cache the goal index
        {
            objectname = "furnituredgoalroom";
        }
        else
        {
            objectname = "furnituredroom" + index;
        }
        GameObject temproom = Instantiate(Resources.Load(objectname), this.transform.position, Quaternion.Euler(0,180,180)) as GameObject;
        temproom.name = "room" + index;
        return temproom;
    }

    void CreateRooms(string filename)
    {
        currentemptyslot = globalop.emptyslotnumber;
        numofcolumns     = globalop.column;
        numofrows        = globalop.row;
        userspecifiedsize = numofcolumns * numofrows;
        // One room per slot except the empty one, e.g. 8 rooms for a 3x3 grid.
        ctnRoom = new roomdata[userspecifiedsize - 1];

        ROOMWIDTH = (numofrows < 3 && numofcolumns < 3) ? 7 : 5;
        string anchornamepos = "3x3anchorpos";
        // Keeps the anchor set for 2 rows by 3 columns or for 2x2 and deactivates the other two;
        // any other shape falls back to the 3x3 anchors.
        if (numofrows == 2 && numofcolumns == 3)
        {
            anchornamepos = "2x3anchorpos";
            GameObject.Find("3x3anchorpos").SetActive(false);
            GameObject.Find("2x2anchorpos").SetActive(false);
        }
        else if(numofrows == numofcolumns && numofrows == 2)
        {
            anchornamepos = "2x2anchorpos";
            GameObject.Find("3x3anchorpos").SetActive(false);
            GameObject.Find("2x3anchorpos").SetActive(false);
        }
        else
        {
            GameObject.Find("2x2anchorpos").SetActive(false);
            GameObject.Find("2x3anchorpos").SetActive(false);
        }
        anchorobject = GameObject.Find(anchornamepos);
        Vector3 orginAnchorPos = anchorobject.transform.position;
        slotanchor = new Vector3[userspecifiedsize];

        // Anchors are laid out row-major. E.g. with a 3x3 grid and ROOMWIDTH 5, slot 5 (row 1,
        // column 2) sits at origin + (10, -5).
        int row = 0;
        int index = 0;
        while(row < numofrows)
        {
            int column = 0;
            while (column < numofcolumns)
            {
                slotanchor[index] = new Vector3(orginAnchorPos.x + (column * ROOMWIDTH), orginAnchorPos.y - (row * ROOMWIDTH), orginAnchorPos.z);
                column++;
                index++;
            }
            row++;
        }

        // Any name other than "random" is loaded as a TextAsset with one line per room. Each line
        // needs at least four characters, for up, right, down and left; '0' closes that door and
        // any other character opens it.
        if (filename != "random")
        {
            TextAsset txtAsset = (TextAsset)Resources.Load(filename);
            string[] txtlines = txtAsset.text.Split('\n');

            for (int i = 0; i < userspecifiedsize - 1; i++)
            {
                string door = txtlines[i].Replace("\r", string.Empty).Replace("\n", string.Empty);
                // Room i skips over the empty slot. E.g. with empty slot 4 in a 3x3 grid, rooms
                // 0-3 take slots 0-3 and rooms 4-7 take slots 5-8. The prefab is chosen by that
                // slot number.
                int roomindex = i >= currentemptyslot ? i + 1 : i;

                GameObject temproom = CreateRoomObject(roomindex);

                roomdata tempdata = temproom.GetComponent<roomdata>();
                tempdata.upopen = door[0] == '0' ? false : true;
                tempdata.rightopen = door[1] == '0' ? false : true;
                tempdata.downopen = door[2] == '0' ? false : true;
                tempdata.leftopen = door[3] == '0' ? false : true;
                UpdateRoomDoors(ref tempdata);
                Rescale(ref temproom);
                tempdata.RoomID = i;
                tempdata.currentslot = i >= currentemptyslot ? i + 1 : i;
                // Only the room placed on the goal slot gets isGoal and an enabled goal collider.
                if (tempdata.currentslot == globalop.goalslotnumber)
                {
                    tempdata.isGoal = true;
                    tempdata.transform.FindChild("goal").GetComponent<BoxCollider>().enabled = true;
                }
                ctnRoom[i] = tempdata;
            }
            // Rooms are placed and slotRoomIndex is built before neighbours are computed, and the
            // player starts only after both.
            FillInSlotRoomIndices();
            InitializeNeigbours(userspecifiedsize - 1);
            GameObject.Find("HumanAI").GetComponent<playerscript>().DelayStart();
        }
        else
        {
            // Only player 0, or a single-player game, draws the random level straight away. Other
            // players wait in Spin for net.isRandSync and then run CreateRandomLevel themselves,
            // so both sides get the same layout when their globalop.RandSeed values match.
            if (net.myPlayerID == 0 || globalop.isSinglePlayer)
            {
                //create a random level ONLY for servergs
                CreateRandomLevel();
            }
            else
            {
                //client slave, wait for the random sync
                Debug.Log("spin");
                Debug.Log(net.myPlayerID);
                StartCoroutine(Spin());
            }
        }
    }


    /// <summary>
    /// Checks isRandSync once per frame and builds the level on the first frame it is set.
    /// </summary>
    IEnumerator Spin()
    {
        while (!net.isRandSync)
        {
            yield return new WaitForEndOfFrame();
        }
        CreateRandomLevel();
        yield return null;
    }

    void CreateRandomLevel()
    {
        // Seeding first makes every Random draw below, including those in CreateRandomRoom, repeat
        // for the same RandSeed.
        Random.seed = globalop.RandSeed;
        // The int overload of Random.Range excludes its maximum, so slots range from 0 to
        // userspecifiedsize - 1.
        int emptyslot = Random.Range(0, userspecifiedsize);
        currentemptyslot = globalop.emptyslotnumber = emptyslot;
        int goalslot = Random.Range(0, userspecifiedsize);
        // The goal slot is drawn again until it differs from the empty slot.
        while(goalslot == emptyslot)
        {
            goalslot = Random.Range(0, userspecifiedsize);
        }
        globalop.goalslotnumber = goalslot;
        bool firsttimerand = true;

        // Keeps drawing a start slot and door layouts until the start room has at least one linked
        // neighbour while IsGoalPathPossible returns false (a start next to only the empty and goal
        // slots never can be, so the start is drawn again too); the room objects are created only
        // on the first pass and reused afterwards.
        while (true)
        {
            // The start slot is drawn again on every pass and may be neither the empty slot nor
            // the goal slot.
            int startposition = Random.Range(0, userspecifiedsize);
            while (startposition == emptyslot || startposition == goalslot)
            {
                startposition = Random.Range(0, userspecifiedsize);
            }
            globalop.playerstartslot = startposition;
            CreateRandomRoom(firsttimerand);
            FillInSlotRoomIndices();
            InitializeNeigbours(userspecifiedsize - 1);
            // slotRoomIndex turns the start slot into the ctnRoom index of the room standing on
            // it.
            int tempindex = slotRoomIndex[globalop.playerstartslot];
            if (!puzzleSolver.IsGoalPathPossible(globalop.playerstartslot, globalop.goalslotnumber) &&
                (ctnRoom[tempindex].rightnext || ctnRoom[tempindex].leftnext || ctnRoom[tempindex].downnext ||
                 ctnRoom[tempindex].upnext))
            {
                break;
            }
            firsttimerand = false;
        }
        // Only once the layout is settled is the player started, the full state sent over the
        // network and Global.Prevent set.
        GameObject.Find("HumanAI").GetComponent<playerscript>().DelayStart();

        net.CallSyncFullState();
        Global.Prevent = true;
    }

    /// <summary>
    /// On the first pass, creates one room object per non-empty slot; on later passes, reuses the
    /// rooms in ctnRoom. Either way, it clears all four doors and draws a new door layout.
    /// </summary>
    void CreateRandomRoom(bool isFirstRandom)
    {
        for (int i = 0; i < userspecifiedsize - 1; i++)
        {
            int roomindex = i >= currentemptyslot ? i + 1 : i;
            GameObject temproom = null;
            roomdata tempdata = null;
            if (isFirstRandom)
            {
                temproom = CreateRoomObject(roomindex);
                temproom.name = "room" + i;
                tempdata = temproom.GetComponent<roomdata>();
                Rescale(ref temproom);
            }
            else
            {
                tempdata = ctnRoom[i];
            }

            // Clearing first keeps doors from an earlier pass from staying open.
            tempdata.upopen = tempdata.downopen = tempdata.leftopen = tempdata.rightopen = false;
            var doorcount = 0;
            var roll = 0;
            // roomindex is a slot number here, so the room on the goal slot always gets exactly
            // one door.
            if (roomindex == globalop.goalslotnumber) //is goal
            {
                doorcount = 1; //one way only
            }
            else
            {
                // roll is 1 to 100: 1-10 (10%) gives three doors, 11-80 (70%) two and 81-100 (20%)
                // one.
                roll = Random.Range(1, 101);
                if (roll <= 10)
                {
                    doorcount = 3;
                }
                else if (roll <= 80)
                {
                    doorcount = 2;
                }
                else
                {
                    doorcount = 1;
                }
            }
            var openedsides = 0;
            for (var j = 0; j < doorcount; ++j)
            {
                int direction = 0;
                // openedsides is a 4-bit mask of sides already opened. Drawing until an unused bit
                // comes up gives doorcount distinct sides, and the loop always ends because
                // doorcount is at most 3.
                int random = Random.Range(0, 4);
                while ((openedsides & (1 << random)) != 0) random = Random.Range(0, 4);
                openedsides |= (1 << random);
                // direction holds a single bit, so one branch sets one door: bit 1 up, 2 right, 4
                // down, 8 left.
                direction = (1 << random);

                /*************** new door: opentype ****************/
                if ((direction & 1) != 0)
                {
                    tempdata.upopen = true;
                }
                else if ((direction & 2) != 0)
                {
                    tempdata.rightopen = true;
                }
                else if ((direction & 4) != 0)
                {
                    tempdata.downopen = true;
                }
                else if ((direction & 8) != 0)
                {
                    tempdata.leftopen = true;
                }
            }
            UpdateRoomDoors(ref tempdata);
            tempdata.RoomID = i;
            tempdata.currentslot = i >= currentemptyslot ? i + 1 : i;
            if (tempdata.currentslot == globalop.goalslotnumber)
            {
                tempdata.isGoal = true;
                tempdata.transform.FindChild("goal").GetComponent<BoxCollider>().enabled = true;
            }
            ctnRoom[i] = tempdata;

        }
    }

    /// <summary>
    /// Moves each room to its anchor and rebuilds slotRoomIndex, both by the skip-the-empty-slot
    /// rule, so the result holds only while rooms are in creation order. E.g. for 3x3 with empty
    /// slot 4, slotRoomIndex becomes 0,1,2,3,-1,4,5,6,7.
    /// </summary>
    void FillInSlotRoomIndices()
    {
        slotRoomIndex = new int[userspecifiedsize];
        for (int i = 0; i < userspecifiedsize - 1; i++)
        {
            if (i < ctnRoom.Length)
            {
                ctnRoom[i].gameObject.transform.position = slotanchor[i >= currentemptyslot ? i + 1 : i];
            }
        }

        for (int i = 0; i < userspecifiedsize; i++)
        {
            slotRoomIndex[i] = i >= currentemptyslot ? i - 1 : i;
        }

        // The loop above sets the empty slot to currentemptyslot - 1, so this line overwrites it
        // with -1.
        slotRoomIndex[currentemptyslot] = -1;
    }
	// Use this for initialization
	void Start () 
    {
        // 256 is 1 << 8, a mask selecting layer 8 only.
        roomcollisionlayer = 256;
        Global = Camera.main.GetComponent<globaldata>();
        // sm is only set here, so RotatingRoom and ShiftingRoom, which play sounds through it,
        // need Start to have run.
        sm = GameObject.Find("GlobalOptions").GetComponent<SoundManager>();
        player = GameObject.Find("HumanAI");
	    HumanAIData = player.GetComponent<playerscript>();
        roomcollisionlayer = 256;
        
	}

    /// <summary>
    /// Asks the first len rooms to recompute their adjacency from the grid size; callers pass the
    /// room count, userspecifiedsize - 1.
    /// </summary>
    void InitializeNeigbours(int len)
    {
        for (int i = 0; i < len; i++)
        {
            ctnRoom[i].InitializeAdjRoom(numofrows, numofcolumns, userspecifiedsize);
        }
    }

    /// <summary>
    /// roomId indexes ctnRoom; direction is the z angle, in degrees, added to the room's rotation,
    /// and its sign decides which way the door flags turn.
    /// </summary>
    public void RotateRoom(int roomId, float direction)
    {
        if (!disableinput)
        {
            StartCoroutine(RotatingRoom(ctnRoom[roomId].gameObject, new Vector3(0, 0, direction)));
        }
    }

    IEnumerator RotatingRoom(GameObject room, Vector3 rotangle)
    {
        //z = -2.92

        Vector3 roompos = room.transform.position;
        sm.soundcontainer[(int)SoundManager.SOUNDLIST.ROTATEROOM].Play();
        float originalz = roompos.z;
        // The room is moved to z -2.92 for the whole animation and gets its original z back at the
        // end.
        roompos.z = -2.92f;
        room.transform.position = roompos;
        rotating = true;

        disableinput = true;
		Quaternion fromangle = room.transform.rotation;
        Quaternion toangle = Quaternion.Euler(room.transform.eulerAngles + rotangle);
		// t counts from 0 to 1 over ROTDURATION seconds; the rotation is then set to toangle.
		for (float t = 0; t < 1; )
		{
			room.transform.rotation = Quaternion.Lerp (fromangle, toangle, t);
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime/ROTDURATION;
		}

        // The goal room is never turned for good. After the forward turn, it plays a random sound
        // from GHOSTDIE1 up to but not including DOOROPEN, shows the warning, and eases back to
        // fromangle over 2.2 seconds, leaving doors and neighbours unchanged.
        if (room.GetComponent<roomdata>().isGoal)
        {
            int randomghostsound = Random.Range((int)SoundManager.SOUNDLIST.GHOSTDIE1, (int)SoundManager.SOUNDLIST.DOOROPEN);
            sm.soundcontainer[randomghostsound].Play();
            StartCoroutine(SetGoalroomrotatingwarning());

            for (float t = 0; t < 1; )
            {
                room.transform.rotation = Quaternion.Lerp(toangle, fromangle, t);
                yield return new WaitForEndOfFrame();
                t += Time.deltaTime / 2.2f;
            }
            room.transform.rotation = fromangle;

        }
        else
        {
            room.transform.rotation = toangle;
            roomdata newroom = room.GetComponent<roomdata>();
            bool tempdoor = newroom.upopen;
            // For positive z, a left door becomes up, down becomes left, right becomes down and up
            // becomes right; negative z turns them the other way. E.g. a room open up and right is
            // open right and down after a positive turn.
            if (rotangle.z > 0.0f)
            {
                newroom.upopen = newroom.leftopen;
                newroom.leftopen = newroom.downopen;
                newroom.downopen = newroom.rightopen;
                newroom.rightopen = tempdoor;
            }
            else
            {
                newroom.upopen = newroom.rightopen;
                newroom.rightopen = newroom.downopen;
                newroom.downopen = newroom.leftopen;
                newroom.leftopen = tempdoor;
            }
            // Neighbours are recomputed because the door flags just changed.
            InitializeNeigbours(ctnRoom.Length);
        }

            roompos.z = originalz;
            room.transform.position = roompos;
            disableinput = false;
        

        rotating = false;
    }

    /// <summary>
    /// swipedirection is not read, and the room always slides into currentemptyslot, so callers
    /// check adjacency first, e.g. with CheckAdjacentSlot.
    /// </summary>
    public void MoveRoom(int roomId,MOVEDIRECTION swipedirection)
    {
        if (!disableinput)
        {
            StartCoroutine(ShiftingRoom(ctnRoom[roomId].gameObject));
        }
    }

    IEnumerator ShiftingRoom(GameObject room)
    {
        disableinput = true;
        int randommovesound = Random.Range((int)SoundManager.SOUNDLIST.MOVEROOM1, (int)SoundManager.SOUNDLIST.ROTATEROOM);
        sm.soundcontainer[randommovesound].Play();
        // Direction and distance are taken once, from the room's start position to the empty
        // slot's anchor.
        Vector3 vec = slotanchor[currentemptyslot] - room.transform.position;
        float mag = vec.magnitude;
        vec.Normalize();
        // The target is copied because currentemptyslot is reassigned below, before the animation
        // runs.
        int targetslot = currentemptyslot;
        int oldslot = room.GetComponent<roomdata>().currentslot;

        // The slot map is updated before the animation: the room moves to the empty slot, its old
        // slot becomes -1 and the new empty slot, and neighbours are recomputed at once.
        int roomindex = slotRoomIndex[oldslot];
        slotRoomIndex[oldslot] = -1;
        slotRoomIndex[currentemptyslot] = roomindex;
        room.GetComponent<roomdata>().currentslot = currentemptyslot;
        currentemptyslot = oldslot;
        InitializeNeigbours(ctnRoom.Length);
        // No step passes the anchor, and within one unit the room snaps onto it, so a long frame
        // cannot overshoot and loop forever.
        while (mag > 1.0f)
        {
            room.transform.position += vec * Mathf.Min(Time.deltaTime * SHIFTROOMSPD, mag);
            mag = (slotanchor[targetslot] - room.transform.position).magnitude;
            yield return new WaitForEndOfFrame();
        }
        // The last step stops within one unit of the anchor, so the room is snapped onto it
        // exactly.
        room.transform.position = slotanchor[targetslot];
        disableinput = false;
        yield return null;
    }

    /// <summary>
    /// Returns the way the room would slide into the empty slot, or NONE if the empty slot is not
    /// beside it. A larger slot number is one row lower on screen, because anchors step down in y,
    /// so an empty slot numofcolumns ahead gives MOVEDOWN.
    /// </summary>
    public MOVEDIRECTION CheckAdjacentSlot(Collider room)
    {
        //check if room position is adjacent to the current empty slot...
        int slotpos = room.gameObject.GetComponent<roomdata>().currentslot;

        // The column guards stop wrap-around between rows. E.g. in 3x3, slot 2 is column 2, so
        // rightindex 3 fails and an empty slot 3 on the next row is not reported as MOVERIGHT.
        int col = slotpos % numofcolumns;
        int row = slotpos / numofrows;

        //for Right
        int rightindex = col + 1;
        int leftindex = col - 1;
        int upindex = row + 1;
        int downindex = row - 1;

        if (rightindex < numofcolumns)
        {
            int index = slotpos + 1;
            if (currentemptyslot == index)//then can be ajacent
            {
                return MOVEDIRECTION.MOVERIGHT;
            }
        }

        if (leftindex >= 0)
        {
            int index = slotpos - 1;
            if (currentemptyslot == index)
            {
                return MOVEDIRECTION.MOVELEFT;
            }
        }

        // upindex >= 0 and downindex < numofrows hold for every row, so vertical adjacency rests
        // only on currentemptyslot equalling slotpos ± numofcolumns, which an off-grid value never
        // does.
        if (upindex >= 0)
        {
            int index = slotpos + numofcolumns;
            if (currentemptyslot == index)
            {
                return MOVEDIRECTION.MOVEDOWN;
            }
        }

        if (downindex < numofrows)
        {
            int index = slotpos - numofcolumns;
            if (currentemptyslot == index)
            {
                return MOVEDIRECTION.MOVEUP;
            }
        }
        return MOVEDIRECTION.NONE;
    }
}
