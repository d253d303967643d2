/*
 * Picks random moves for a computer opponent on a grid of room slots. GetAMove first asks
 * PuzzleSolver whether the goal room's slot already links to the player's slot, and returns null
 * if so. Otherwise it chooses at random between shifting a room next to the empty slot and
 * rotating an eligible room. It rejects any candidate that matches the move history, which holds
 * the last two moves plus the inverse of the latest one. MakeAMove turns the chosen move into a
 * room index and a direction, both returned through ref parameters.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleBot  {
    /// <summary>
    /// Bits 0 and 1 give the move kind and bits 2 to 5 the direction; a move is one kind ORed with
    /// one direction, e.g. Shift|Up = 1|16 = 17.
    /// </summary>
    public enum e_BotMoveType
    {
        Nothing = 0,
        Shift = 1,
        Rotate = 2,
        Right = (1 << 2),
        Left = (1 << 3),
        Up = (1 << 4),
        Down = (1 << 5)
    };

    public class c_BotMove
    {
        public int m_moveTaken;
        public int m_slotInvolved;

        public c_BotMove()
        {
            m_moveTaken = 0;
            m_slotInvolved = -1;
        }

        /// <summary>
        /// Random.Range with ints excludes the upper bound, so a shift gets one of bits 2 to 5 (any
        /// direction) and any other kind gets bit 2 or 3 (Right or Left).
        /// </summary>
        public c_BotMove(int slot, int type)
        {
            m_slotInvolved = slot;
            m_moveTaken = type;
            if(type == (int)e_BotMoveType.Shift)
                m_moveTaken |= (1 << Random.Range(2, 6));
            else
                m_moveTaken |= (1 << Random.Range(2, 4));
        }
    }

    PuzzleSolver m_puzzleSolver;
    bool m_isRunning;
    roomsolver m_roominfo;
    globaloptions m_globalOpt;

    /// <summary>
    /// Rejection list for GetAMove; see the steps at the end of that method for how it keeps its
    /// shape.
    /// </summary>
    LinkedList<c_BotMove> m_moveHistory;

    public PuzzleBot()
    {
        m_roominfo = Camera.main.GetComponent<roomsolver>();
        m_moveHistory = new LinkedList<c_BotMove>();
        m_puzzleSolver = new PuzzleSolver();
        m_globalOpt = GameObject.Find("GlobalOptions").GetComponent<globaloptions>();        
    }

	/// <summary>
	/// roomID is set to -1 when no move is needed, and dir is then left untouched. For shifts, dir
	/// is the position of the first direction bit: Right 0, Left 1, Up 2, Down 3. For rotations,
	/// dir is 90 for Right and -90 otherwise.
	/// </summary>
	public void MakeAMove(ref int roomID, ref int dir)
    {
        c_BotMove botMove = GetAMove() ;

        if (botMove == null)
        {
            roomID = -1;
            return;
        }
        // slotRoomIndex maps a slot number to the room index stored there.
        roomID = m_roominfo.slotRoomIndex[botMove.m_slotInvolved];

        if ((botMove.m_moveTaken & (int)e_BotMoveType.Shift) != 0)
        {
            for (int i = 0; i < 4; i++)
            {
                if((botMove.m_moveTaken & (1 << (i + 2))) != 0)
                {
                    dir = i;
                    break;
                }
            }
        }
        else
        {
            if ((botMove.m_moveTaken & (int)e_BotMoveType.Right) != 0)
                dir = 90;
            else
                dir = -90;
        }
        return;
    }

    private c_BotMove GetAMove()
    {
        // Works out the goal room's index from the goal and empty slot numbers; e.g. empty 2 and
        // goal 5 give room 4, while empty 7 and goal 5 give room 5.
        int roomNum = m_globalOpt.emptyslotnumber < m_globalOpt.goalslotnumber ? m_globalOpt.goalslotnumber - 1 : m_globalOpt.goalslotnumber;
        if (m_puzzleSolver.IsGoalPathPossible(m_roominfo.ctnRoom[roomNum].currentslot, m_roominfo.HumanAIData.m_currentSlotNum) == true)
            return null;
        
        List<int> spinRooms = null;
        List<c_BotMove> shiftRooms = null;
        c_BotMove move = null;

        bool isvalidMove = true;
        // Repeats until the candidate matches nothing in the history. The random kind, random list
        // index and random rotation direction all change from one retry to the next.
        while(isvalidMove)
        {
            isvalidMove = false;

            // Random.Range(1, 3) returns 1 or 2, so Shift and Rotate are equally likely.
            int moveType = Random.Range((int)e_BotMoveType.Shift, (int)e_BotMoveType.Rotate + 1);
            if((moveType & (int)e_BotMoveType.Shift) != 0)
            {
                // Both candidate lists are built on first use and reused by later retries within
                // this call.
                if(shiftRooms == null)
                    shiftRooms = GetPossibleShiftMoves();
                int i = Random.Range(0, shiftRooms.Count);
                move = shiftRooms[i];
            }
            else
            {
                if(spinRooms == null)
                    spinRooms = FilterRoomsForRotate();
                int i = Random.Range(0, spinRooms.Count);
                move = new c_BotMove(spinRooms[i], (int)e_BotMoveType.Rotate);
            }

            if(m_moveHistory.Count > 0)
            {
                // Last.Next is null, so the loop visits every history entry.
                for (LinkedListNode<c_BotMove> iter = m_moveHistory.First; iter != m_moveHistory.Last.Next; iter = iter.Next)
                {
                    if (iter.Value.m_moveTaken == move.m_moveTaken && iter.Value.m_slotInvolved == move.m_slotInvolved)
                    {
                        isvalidMove = true;
                        break;
                    }
                }
            }           
        }
        // History trace: the first call leaves [m1, r1]. The second drops r1 and leaves [m2, m1,
        // r2]. From the third call on, [m3, m2, m1] is trimmed to [m3, m2] before r3 is appended.
        // So the bot never repeats one of its last two moves or undoes the latest one.
        if(m_moveHistory.Count > 0)
            m_moveHistory.RemoveLast();
        m_moveHistory.AddFirst(move);

        if (m_moveHistory.Count > 2)
            m_moveHistory.RemoveLast();

        c_BotMove reverseMove = Reverse(move);
        m_moveHistory.AddLast(reverseMove);
        return move;
    }

    /// <summary>
    /// Finds the empty slot (the last slot holding -1, or 0 if none) and lists a shift toward it
    /// for each in-grid neighbour except the player's slot.
    /// </summary>
    private List<c_BotMove> GetPossibleShiftMoves()
    {
        List<c_BotMove> legalShifts = new List<c_BotMove>();
        int emptyslot = 0;
        for (int i = 0; i < m_roominfo.slotRoomIndex.Length; i++)
        {
            if (m_roominfo.slotRoomIndex[i] == -1)
                emptyslot = i;
        }

        int totalCols = m_roominfo.numofcolumns;
        // Offsets for the right, left, upper and lower neighbours, with 0 where that side leaves
        // the grid. With 3 columns and 9 slots, empty slot 5 gives [0, -1, -3, +3], so the
        // candidates are slots 4, 2 and 8.
        int[] checkLoc = new int[] {   (emptyslot - totalCols + 1) % totalCols == 0 ?   0 : +1,
                                        emptyslot % totalCols == 0 ? 0 : -1 ,
                                       (emptyslot - totalCols < 0) ? 0 : -totalCols,
                                        emptyslot + totalCols >= m_roominfo.slotRoomIndex.Length ? 0 : totalCols };

        for (int i = 0; i < 4; i++)
        {
            if(checkLoc[i] != 0)
            {
                int roomslotnum = checkLoc[i] + emptyslot;
                //skip the player's slot
                if (roomslotnum != m_roominfo.HumanAIData.m_currentSlotNum)
                {
                    c_BotMove possibleMove = new c_BotMove();
                    possibleMove.m_slotInvolved = roomslotnum;
                    // Each neighbour moves toward the empty slot: the right neighbour (bit Right)
                    // shifts Left, the left one shifts Right, the one above (bit Up) shifts Down
                    // and the one below shifts Up.
                    int start = 1 << (i + 2);
                    if ((start & (int)e_BotMoveType.Left) != 0)
                        start = (int)e_BotMoveType.Right;
                    else if((start & (int)e_BotMoveType.Right) != 0)
                        start = (int)e_BotMoveType.Left;
                    else if((start & (int)e_BotMoveType.Up) != 0)
                        start = (int)e_BotMoveType.Down;
                    else
                        start = (int)e_BotMoveType.Up;


                    possibleMove.m_moveTaken = (int)e_BotMoveType.Shift | start;
                    legalShifts.Add(possibleMove);
                }
            }
        }

        return legalShifts;
    }

    /// <summary>
    /// Rotation candidates are the occupied slots except the goal room's slot, the player's slot
    /// and the rooms the player's room connects to. Empty slots already hold -1 in the copy and are
    /// dropped by the final filter.
    /// </summary>
    private List<int> FilterRoomsForRotate()
    {
        //create the list of slots which can be spinned
        List<int> randSpinSlots = new List<int>();

        //copy data to a temp list
        int[] tempSlotRoom = new int[m_roominfo.slotRoomIndex.Length];
        for (int i = 0; i < m_roominfo.slotRoomIndex.Length; i++)
            tempSlotRoom[i] = m_roominfo.slotRoomIndex[i];

        int roomNum = m_globalOpt.emptyslotnumber < m_globalOpt.goalslotnumber ? m_globalOpt.goalslotnumber - 1 : m_globalOpt.goalslotnumber;
        tempSlotRoom[m_roominfo.ctnRoom[roomNum].currentslot] = -1;
        tempSlotRoom[m_roominfo.HumanAIData.m_currentSlotNum] = -1;
        FilterPossibleAdjacentRoom(ref tempSlotRoom);

        for (int i = 0; i < tempSlotRoom.Length; i++)
        {
            if (tempSlotRoom[i] >= 0)
                randSpinSlots.Add(i);
        }


        return randSpinSlots;
    }

    /// <summary>
    /// Marks with -1 the neighbours of the player's slot flagged by upnext, downnext, leftnext and
    /// rightnext. At a left or right edge the offset is 0, so the player's own slot, which is
    /// already -1, is marked again.
    /// </summary>
    private void FilterPossibleAdjacentRoom(ref int[] rooms)
    {
        //current player position data
        int playerRoomSlot = m_roominfo.HumanAIData.m_currentSlotNum;
        int totalCol = m_roominfo.numofcolumns;
        int[] checkLoc = new int[] {   -totalCol,
                                       totalCol,
                                       playerRoomSlot % totalCol == 0 ? 0 : -1,
                                       (playerRoomSlot - totalCol + 1) % totalCol == 0 ?   0 : +1,
                                    };

        roomdata playerRoomData = m_roominfo.HumanAIData.m_currentRoomData;
        if (playerRoomData.upnext)
            rooms[playerRoomSlot + checkLoc[0]] = -1;
        if (playerRoomData.downnext)
            rooms[playerRoomSlot + checkLoc[1]] = -1;
        if (playerRoomData.leftnext)
            rooms[playerRoomSlot + checkLoc[2]] = -1;
        if (playerRoomData.rightnext)
            rooms[playerRoomSlot + checkLoc[3]] = -1;
    }

    /// <summary>
    /// Returns null for a slot outside the array or one holding no room, and otherwise the room
    /// stored there.
    /// </summary>
    private roomdata GetRoom(int slotNumber)
    {
        if (slotNumber >= m_roominfo.slotRoomIndex.Length || slotNumber < 0 || m_roominfo.slotRoomIndex[slotNumber] < 0)
            return null;
        return m_roominfo.ctnRoom[m_roominfo.slotRoomIndex[slotNumber]];
    }

    /// <summary>
    /// Builds the move that undoes the given one. A room shifted Left from slot s sits at s-1 and
    /// must go Right; Right means s+1 and Left; Up means s minus the column count and Down; Down
    /// means s plus the column count and Up. For example, with 3 columns, slot 5 shifted Up
    /// reverses to slot 2 shifted Down. A rotation reverses in the same slot with the opposite
    /// direction.
    /// </summary>
    private c_BotMove Reverse(c_BotMove move)
    {
        c_BotMove rev = new c_BotMove();

        if ((move.m_moveTaken & (int)e_BotMoveType.Shift) != 0)
        {
            rev.m_moveTaken = (int)e_BotMoveType.Shift;
            if ((move.m_moveTaken & (int)e_BotMoveType.Left) != 0)
            {
                rev.m_slotInvolved = move.m_slotInvolved - 1;
                rev.m_moveTaken |= (int)e_BotMoveType.Right;
            }
            else if((move.m_moveTaken & (int)e_BotMoveType.Right) != 0)
            {
                rev.m_slotInvolved = move.m_slotInvolved + 1;
                rev.m_moveTaken |= (int)e_BotMoveType.Left;
            }
            else if ((move.m_moveTaken & (int)e_BotMoveType.Up) != 0)
            {
                rev.m_slotInvolved = move.m_slotInvolved - m_roominfo.numofcolumns;
                rev.m_moveTaken |= (int)e_BotMoveType.Down;
            }
            else
            {
                rev.m_slotInvolved = move.m_slotInvolved + m_roominfo.numofcolumns;
                rev.m_moveTaken |= (int)e_BotMoveType.Up;
            }
        }
        else
        {
            rev.m_moveTaken = (int)e_BotMoveType.Rotate;
            rev.m_slotInvolved = move.m_slotInvolved;
            if ((move.m_moveTaken & (int)e_BotMoveType.Left) != 0)
            {
                rev.m_moveTaken |= (int)e_BotMoveType.Right;
            }
            else
            {
                rev.m_moveTaken |= (int)e_BotMoveType.Left;
            }
        }
        return rev;
    }
}
