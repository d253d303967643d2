/*
 * Drives a ghost enemy that wanders room by room through a grid of rotatable rooms. It moves from
 * a room's center to the wall on its chosen side, crosses into the neighbor when both facing doors
 * are open, and otherwise turns back to the center to pick another exit. A packed 32-bit memory
 * records which exits it has used in recent rooms. Trigger callbacks update the current slot and
 * handle touching the player. While rooms shift, it stays parented to its room and holds its
 * offset to the target so it moves with the room.
 */
using UnityEngine;

public class evilonescript : MonoBehaviour
{
    [SerializeField]
    float PLAYERSPEED = 0.8f;
    /// <summary>
    /// State values are bit flags checked with &amp; in AIRun, but SetAIState always stores exactly
    /// one of them.
    /// </summary>
    enum e_AIState
    {
        idling = 0,
        moving = (1 << 0),
        reached = (1 << 1),
        movingToWall = (1 << 2),
    }

    /// <summary>
    /// The numeric values index the neighbor offsets in GetNextRoomViaDir and the direction bits in
    /// the room memory.
    /// </summary>
    enum e_Dir
    {
        up = 0,
        down,
        left,
        right
    }
    /// <summary>
    /// Byte masks for the four entries of m_memorySlot. Each byte holds a slot number in its high
    /// nibble and one bit per direction (1 &lt;&lt; dir) in its low nibble.
    /// </summary>
    uint[] g_slots = new uint[] { 0x000000FF, 0x0000FF00, 0x00FF0000, 0xFF000000 };
    /// <summary>
    /// Each mask clears only the low nibble of one byte. This wipes that room's used-exit bits and
    /// keeps its slot number.
    /// </summary>
    uint[] g_clearSlotsDir = new uint[]{  0xFFFFFFF0, 0xFFFFF0FF, 0xFFF0FFFF, 0xF0FFFFFF  };

    float lifetime;

    public int m_currentSlotNum;
    public roomdata m_currentRoomData;
    roomsolver roominfo;
    roomdata room;
    float m_timer = 0;
    Vector3 m_targetPos;
    /// <summary>
    /// Offset from the current position to the target. While rooms move, Update rebuilds the target
    /// from this offset.
    /// </summary>
    Vector3 m_offSetVec;
    int m_nextSlotNum;
    int m_aiState;
    e_Dir m_dir;
    uint m_memorySlot;
    uint m_dirToExit;

    EventScript evilevent;
    NetworkScript net;
    globaloptions globalOption;
    SoundManager sm;
    particlemanager pm;
    void Awake()
    {
        globalOption = GameObject.Find("GlobalOptions").GetComponent<globaloptions>();
        roominfo = Camera.main.GetComponent<roomsolver>();
        sm = GameObject.Find("GlobalOptions").GetComponent<SoundManager>();
        pm = GameObject.Find("particlemanagement").GetComponent<particlemanager>();
        net = GameObject.Find("NetworkObject").GetComponent<NetworkScript>();
        evilevent = GetComponent<EventScript>();
    }
    // Use this for initialization
    void Start()
    {
    }
    /// <summary>
    /// Puts the ghost at the anchor of the given room's slot, 0.5 units nearer on z, and aims it at
    /// that room's center. It then parents the ghost to the room and starts in the moving state.
    /// </summary>
    public void InitEvilPosition(int roomID)
    {
        m_currentSlotNum = roominfo.ctnRoom[roomID].currentslot;
        transform.position = roominfo.slotanchor[m_currentSlotNum];
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.5f);
        m_currentRoomData = GetRoom(m_currentSlotNum);
        SetTargetPos(m_currentRoomData.transform.position);
        oldslotnum = m_currentSlotNum;
        transform.parent = m_currentRoomData.transform;
        SetAIState((int)e_AIState.moving);
    }
    // Update is called once per frame
    int oldslotnum;
    void Update()
    {
        if (roominfo.rotating == true || globalOption.isPaused == true)
            return;
        if (oldslotnum != m_currentSlotNum)
        {
            oldslotnum = m_currentSlotNum;
        }
        // While input is disabled, the ghost is parented to its room so it rides along with it.
        // The slot is reread from the room, and the target is moved with the ghost so the pending
        // path stays the same relative to it.
        if (roominfo.disableinput)
        {
            transform.parent = m_currentRoomData.transform;
            m_currentSlotNum = m_currentRoomData.currentslot;
            m_targetPos = transform.position + m_offSetVec;
        }
        else
        {
            m_currentRoomData = GetRoom(m_currentSlotNum);
            AIRun();
        }
    }
    void OnCollisionEnter(Collision other)
    {
        DoorAnimationHandler(other.gameObject, true);
    }
    void OnTriggerEnter(Collider other)
    {
        DoorAnimationHandler(other.gameObject, true);
        // A room trigger is entered before the old room's trigger is left, so the new slot is held
        // here until OnTriggerExit commits it.
        if (other.gameObject.CompareTag("roomtype"))
        {
            m_nextSlotNum = other.gameObject.GetComponent<roomdata>().currentslot;
        }
        if (other.CompareTag("Player"))
        {
            if (other.GetComponent<playerscript>().haswon == false)
            {
                // Touching a player who has not won adds three turns to the shared turn count.
                net.totalTurns += 3;
            }
            other.GetComponent<playerscript>().StartCoroutine("delaymoveoff");
            pm.RetrieveParticle("EnemyDeathParticles",2,transform.position, Quaternion.Euler(90,0,0));
            // Random.Range with int bounds excludes the upper bound, so this picks a sound from
            // GHOSTDIE1 up to the entry just before DOOROPEN.
            sm.soundcontainer[Random.Range((int)SoundManager.SOUNDLIST.GHOSTDIE1, (int)SoundManager.SOUNDLIST.DOOROPEN)].Play();
            evilevent.timer = 0;
        }
    }
    void OnTriggerExit(Collider other)
    {
        DoorAnimationHandler(other.gameObject, false);

        // Only leaving the room the ghost counts as current moves it on. It then records the side
        // it came in through as used, so the ghost does not walk straight back out of that door.
        if (other.gameObject.CompareTag("roomtype") && other.gameObject.GetComponent<roomdata>().currentslot == m_currentSlotNum)
        {
            m_currentSlotNum = m_nextSlotNum;
            m_dirToExit = (uint)GetOppDir(m_dir);
            AddLastRoomMem(m_currentSlotNum, (int)m_dirToExit);
        }
    }
    /// <summary>
    /// On entry the door animation plays forward with a sound. On exit the same clip plays backward
    /// from its end, closing the door.
    /// </summary>
    void DoorAnimationHandler(GameObject other, bool isEnter)
    {
        if (other.gameObject.CompareTag("Door"))
        {
            if (isEnter)
            {
                sm.soundcontainer[(int)SoundManager.SOUNDLIST.DOOROPEN].Play();
                other.animation["DOORACTION"].speed = 1;
                other.animation.Play("DOORACTION");
            }
            else
            {
                other.animation["DOORACTION"].speed = -1;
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
    /// Runs one step of the state machine. In moving, it heads to the target and retargets the wall
    /// ahead if that target's room can no longer be reached. In reached, it is at a room center and
    /// picks an exit wall. In the remaining wall state, it either enters the neighbor or returns to
    /// the center.
    /// </summary>
    void AIRun()
    {
        if ((m_aiState & (int)e_AIState.moving) != 0)
        {
            if (IsReachedTargetPos(m_targetPos, transform.position) == true)
            {
                SetAIState((int)e_AIState.reached);
            }
            else
            {
                if (IsTargetPosStillAchievable() == false)
                {
                    SetTargetPos(GetWallPosition(m_currentRoomData.transform.position, (int)m_dir));
                    SetAIState((int)e_AIState.movingToWall);
                }
                else
                {
                    Move(m_targetPos - transform.position);
                }
            }
        }
        else if ((m_aiState & (int)e_AIState.reached) != 0)
        {
            GetNextRoomViaDir((int)m_dir);
            // First choice is to keep going the same way, if this room has a door on that side and
            // that exit is not yet in memory.
            if (IsDoorExisted(ref m_currentRoomData, (int)m_dir) == true && IsPathTaken(m_currentSlotNum, (int)m_dir) == false)
            {
                SetTargetPos(GetWallPosition(m_currentRoomData.transform.position, (int)m_dir));
            }
            else
            {
                // Next it tries the other untried doors in up, down, left, right order.
                bool isSet = false;
                for (int i = 0; i < 4; ++i)
                {
                    if (i == (int)m_dir)
                        continue;
                    if (IsPathTaken(m_currentSlotNum, i) == true)
                        continue;
                    if (IsDoorExisted(ref m_currentRoomData, i) == true)
                    {
                        SetTargetPos(GetWallPosition(m_currentRoomData.transform.position, i));
                        isSet = true;
                        break;
                    }
                }
                // If every door is used, this room's memory is wiped and the search runs again,
                // skipping only the side opposite the current heading. That side is where the
                // ghost came in.
                if (isSet == false)
                {
                    ClearCurrentRoomData(m_currentSlotNum);
                    for (int i = 0; i < 4; ++i)
                    {
                        if (i == (int)GetOppDir(m_dir))
                            continue;
                        if (IsPathTaken(m_currentSlotNum, i) == true)
                            continue;
                        if (IsDoorExisted(ref m_currentRoomData, i) == true)
                        {
                            SetTargetPos(GetWallPosition(m_currentRoomData.transform.position, i));
                            isSet = true;
                            break;
                        }
                    }
                }
            }
            SetAIState((int)e_AIState.movingToWall);
            // SetTargetPos has already set m_dir to the chosen exit, so this marks that exit as
            // used for this room.
            AddLastRoomMem(m_currentSlotNum, (int)m_dir);
        }
        else
        {
            roomdata target;

            // Entering the neighbor needs both facing doors open. If the way is shut, the ghost
            // walks to the wall and then back to its own room's center to choose again.
            if ((target = GetNextRoomViaDir((int)m_dir)) && IsPathPossible(ref target, (int)m_dir))
            {
                SetTargetPos(GetRoomAnchorPos(target.currentslot));
                SetAIState((int)e_AIState.moving);
            }
            else if (IsReachedTargetPos(m_targetPos, transform.position) == true)
            {
                SetTargetPos(GetRoomAnchorPos(m_currentSlotNum));
                SetAIState((int)e_AIState.moving);
            }
            else
            {
                Move(m_targetPos - transform.position);
            }
        }
    }

    /// <summary>
    /// Compares only x and y, because Move pins z to a fixed depth. Arrival means within 0.01
    /// units.
    /// </summary>
    bool IsReachedTargetPos(Vector3 target, Vector3 currPos)
    {
        target.z = currPos.z = 0;
        float dist = (currPos - target).magnitude;
        if (dist <= 0.01)
            return true;
        return false;
    }

    /// <summary>
    /// Aiming at this room's own center can always be reached. Any other target is checked by
    /// working out which side of the room it lies on. The result is false when no neighbor exists
    /// there or the doors between do not line up.
    /// </summary>
    bool IsTargetPosStillAchievable()
    {
        if (m_targetPos == m_currentRoomData.transform.position)
            return true;
        int dirRetVal = 0;
        //Check the adjacent room and it has open door
        roomdata target = GetAdjacentRoomViaPos(m_targetPos, ref dirRetVal);
        if (target == false)
            return false;
        return IsPathPossible(ref target, dirRetVal);

    }

    /// <summary>
    /// True only when the current room's door on side dir and the new room's door on the facing
    /// side are both open.
    /// </summary>
    bool IsPathPossible(ref roomdata newRoom, int dir)
    {
        if (dir == (int)e_Dir.down)
            return m_currentRoomData.downopen && newRoom.upopen;

        if (dir == (int)e_Dir.up)
            return m_currentRoomData.upopen && newRoom.downopen;

        if (dir == (int)e_Dir.right)
            return m_currentRoomData.rightopen && newRoom.leftopen;

        if (dir == (int)e_Dir.left)
            return m_currentRoomData.leftopen && newRoom.rightopen;

        return false;
    }

    roomdata GetAdjacentRoomViaPos(Vector3 pos, ref int retDir)
    {
        Vector3 vecDir = pos - m_currentRoomData.transform.position;
        float degree = GetVectorDirInDeg(vecDir);
        int offsetIndex = retDir = GetOrientation(degree);
        return GetNextRoomViaDir(offsetIndex);
    }

    /// <summary>
    /// Finds the neighbor slot in a row-major grid numbered by column. Up is -columns, down is
    /// +columns. Left and right are ±1 unless the slot is on the first or last column; there the
    /// offset is 0, which turns into index -1. With 3 columns, slot 3 cannot go left (3 % 3 = 0)
    /// and slot 5 cannot go right ((5 - 3 + 1) % 3 = 0). Out-of-range indices make GetRoom return
    /// null.
    /// </summary>
    roomdata GetNextRoomViaDir(int dir)
    {
        int rowsize = roominfo.numofcolumns;
        int[] offsetdir =
        {
            -rowsize,rowsize,
            ((( m_currentSlotNum % rowsize) == 0) ? 0: -1),
            ((((m_currentSlotNum-(rowsize)+1) % rowsize) == 0) ? 0: 1),
        };
        int index = ((offsetdir[dir] == 0) ? -1 : (m_currentSlotNum + offsetdir[dir]));
        return GetRoom(index);
    }

    float GetVectorDirInRad(Vector3 dir)
    {
        return Mathf.Atan2(dir.y, dir.x);
    }

    float GetVectorDirInDeg(Vector3 dir)
    {
        return Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Sorts an angle into four 90-degree sectors. Boundary angles go to the first sector that
    /// matches: 45 and -45 are right, 135 is up, -135 is down. Anything beyond ±135, such as 180,
    /// is left.
    /// </summary>
    int GetOrientation(float degree)
    {
        int retVal = (int)e_Dir.left;
        if (degree >= -45 && degree <= 45)
            retVal = (int)e_Dir.right;
        else if (degree >= 45 && degree <= 135)
            retVal = (int)e_Dir.up;
        else if (degree >= -135 && degree <= -45)
            retVal = (int)e_Dir.down;
        return retVal;
    }

    void SetAIState(int state)
    {
        m_aiState = state;
    }

    void Move(Vector3 dirVec)
    {
        float distance = dirVec.magnitude;
        dirVec.Normalize();
        // A step never passes the target, so a long frame cannot carry it past the arrival
        // tolerance.
        dirVec *= Mathf.Min(Time.deltaTime * PLAYERSPEED * globalOption.movingSpeedMult, distance);
        transform.position += dirVec;
        // Depth is always forced to 1.151.
        transform.position = new Vector3(transform.position.x, transform.position.y, 1.151f);
        m_offSetVec = m_targetPos - transform.position;
    }

    /// <summary>
    /// Also turns the model to face the target and sets the heading from the target's angle, so
    /// m_dir always follows the latest target.
    /// </summary>
    void SetTargetPos(Vector3 target)
    {
        m_targetPos = target;
        float angle = GetVectorDirInDeg(m_targetPos - transform.position);
        transform.localRotation = Quaternion.Euler(angle, 90, 90);
        m_dir = (e_Dir)GetOrientation(angle);
        m_offSetVec = m_targetPos - transform.position;
    }

    Vector3 GetWallPosition(Vector3 pos, int dir)
    {
        Vector3 retVal = pos;
        // Wall targets sit 1 unit inside the room's half width from the center.
        float wallDist = roominfo.ROOMWIDTH * 0.5f - 1;
        if (dir == (int)e_Dir.up)
            retVal.y += wallDist;
        else if (dir == (int)e_Dir.down)
            retVal.y -= wallDist;
        else if (dir == (int)e_Dir.left)
            retVal.x -= wallDist;
        else
            retVal.x += wallDist;
        return retVal;
    }

    Vector3 GetRoomAnchorPos(int slot)
    {
        return roominfo.slotanchor[slot];
    }

    /// <summary>
    /// Returns null for slots outside the grid and for slots whose room index is negative.
    /// </summary>
    roomdata GetRoom(int slotNumber)
    {
        if (slotNumber >= roominfo.slotRoomIndex.Length || slotNumber < 0 || roominfo.slotRoomIndex[slotNumber] < 0)
            return null;
        return roominfo.ctnRoom[roominfo.slotRoomIndex[slotNumber]];
    }

    bool IsDoorExisted(ref roomdata room, int dir)
    {
        if (dir == (int)e_Dir.up)
            return room.upopen;
        else if (dir == (int)e_Dir.down)
            return room.downopen;
        else if (dir == (int)e_Dir.left)
            return room.leftopen;
        else
            return room.rightopen;
    }

    /// <summary>
    /// If a memory byte already holds this slot, the direction bit is ORed into it. Otherwise all
    /// entries move up one byte, which drops the oldest one in the top byte. The new slot then goes
    /// into byte 0 with only this direction set. Memory therefore covers at most four rooms.
    /// </summary>
    void AddLastRoomMem(int currentSlotNum, int dir)
    {
        for (int i = 0; i < 4; ++i)
        {
            uint slot = (m_memorySlot & g_slots[i]) >> (8 * i);
            if ((slot >> 4) == currentSlotNum)
            {
                m_memorySlot |= (slot | (uint)1 << dir) << ((8 * i));
                return;
            }
        }
        m_memorySlot <<= 8;
        m_memorySlot |=(uint)((currentSlotNum << 4)) | ((uint)1 << dir);
    }

    /// <summary>
    /// Checks only the first byte, from byte 0 up, that holds this slot. A slot with no entry
    /// counts as untried in every direction.
    /// </summary>
    bool IsPathTaken(int currentSlotNum, int dir)
    {
        for (int i = 0; i < 4; ++i)
        {
            uint slot = (m_memorySlot & g_slots[i]) >> (8 * i);
            if ((slot >> 4) == currentSlotNum)
            {
                if ((slot & (1 << dir)) > 0)
                    return true;
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Moves the top entry's slot number to byte 0 and drops its direction bits. The other entries
    /// move up one byte.
    /// </summary>
    void ShiftLastMemToFirst()
    {
        uint mem = m_memorySlot >> 24;
        mem >>= 4;     //Exclude the last 4 bit;
        mem <<= 4;
        m_memorySlot <<= 8;
        m_memorySlot |= mem;
    }

    void ClearCurrentRoomData(int current)
    {
        for (int i = 0; i < 4; ++i)
        {
            uint slot = (m_memorySlot & g_slots[i]) >> (8 * i);
            if ((slot >> 4) == current)
            {
                m_memorySlot &= g_clearSlotsDir[i];
                return;
            }
        }
    }

    e_Dir GetOppDir(e_Dir dir)
    {
        if (dir == e_Dir.up)
            return e_Dir.down;
        else if (dir == e_Dir.down)
            return e_Dir.up;
        else if (dir == e_Dir.right)
            return e_Dir.left;
        return e_Dir.right;     //If left
    }
}
