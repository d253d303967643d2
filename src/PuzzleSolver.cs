/*
 * A* search over grid slots, where two orthogonal neighbours are linked only when both rooms are
 * open toward each other. The open list is a linked list kept sorted by ascending f-cost.
 * m_indices maps a slot number to its node record, and m_visited holds the records.
 * IsGoalPathPossible forces a fresh Initialize and a full run. Run can also resume an earlier
 * search when m_recompute is false, and with m_isSingleStep set it expands one node per call. The
 * search answers true once the goal slot is popped.
 */
using System.Collections.Generic;
using UnityEngine;

public class PuzzleSolver {
    /// <summary>
    /// New entries go before the first entry whose cost is equal or higher, so among equal costs
    /// the newest is popped first.
    /// </summary>
    LinkedList<c_slotNumCostPair> m_openList = new LinkedList<c_slotNumCostPair>();
    LinkedList<c_Node> m_visited = new LinkedList<c_Node>();
    c_NodeID m_goal;
    c_NodeID m_start;
    public roomsolver m_roominfo;
    private int m_roomSize;
    /// <summary>
    /// Run calls Initialize only while m_recompute is true, and Initialize clears it.
    /// m_isSingleStep makes Run return false after each expansion.
    /// </summary>
    bool m_recompute = true, m_isSingleStep;
    /// <summary>
    /// Indexed by slot number; null means the slot has not been reached yet.
    /// </summary>
    c_Node[] m_indices;

    /// <summary>
    /// A slot as row, column and linear number, where num = r * columns + c; e.g. with 4 columns,
    /// slot 9 is row 2, column 1.
    /// </summary>
    class c_NodeID
    {
        public int r, c, num;

        public c_NodeID(int _r, int _c, roomsolver roominfo)
        {
            r = _r;
            c = _c;
            num = r * roominfo.numofcolumns + c;
        }

        public c_NodeID(int _num, roomsolver roominfo)
        {
            num = _num;
            c = _num % roominfo.numofcolumns;
            r = _num / roominfo.numofcolumns;
        }

        /// <summary>
        /// Cost 1.414 when both row and column differ, and 1 otherwise.
        /// </summary>
        public float GetWeight(c_NodeID rhs)
        {
            if (r != rhs.r && c != rhs.c)
                return 1.414f;
            else
                return 1.0f;
        }

        /// <summary>
        /// Equality compares only row and column, not num.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            c_NodeID nodeID = obj as c_NodeID;
            if ((object)nodeID == null)
            {
                return false;
            }
            return (r == nodeID.r) && (c == nodeID.c);
        }

        public override int GetHashCode()
        {
            return r ^ c;
        }

        /// <summary>
        /// Both operands are dereferenced, so neither side may be null.
        /// </summary>
        public static bool operator ==(c_NodeID lhs, c_NodeID rhs)
        {
            return (lhs.r == rhs.r && lhs.c == rhs.c);
        }

        public static bool operator !=(c_NodeID lhs, c_NodeID rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Row-major order: row first, then column.
        /// </summary>
        public static bool operator <(c_NodeID lhs, c_NodeID rhs)
        {
            if (lhs.r < rhs.r || (lhs.r == rhs.r && lhs.c < rhs.c))
                return true;
            return false;
        }

        public static bool operator >(c_NodeID lhs, c_NodeID rhs)
        {
            return (rhs < lhs);
        }
    };

    /// <summary>
    /// Search record for one slot: costs, open/closed flags and the parent used to trace a path.
    /// The start node is its own parent.
    /// </summary>
    class c_Node
    {
        public c_NodeID m_id;
        public float m_gCost, m_fCost;
        public bool m_inOpen, m_inClosed;
        public c_Node m_parent;

        public c_Node(c_NodeID id, c_Node parent, float g, float f)
        {
            m_parent = parent;
            m_fCost = f;
            m_gCost = g;
            m_inOpen = m_inClosed = false;
            m_id = id;
        }

        /// <summary>
        /// Overwrites every field, including the id, with the candidate's values.
        /// </summary>
        public void SetNodeData(ref c_Node input)
        {
            m_parent = input.m_parent;
            m_gCost = input.m_gCost;
            m_fCost = input.m_fCost;
            m_inOpen = input.m_inOpen;
            m_inClosed = input.m_inClosed;
            m_id = input.m_id;
        }
    };

    /// <summary>
    /// Sorted insert; e.g. with costs [2, 3, 3, 5], a new 3 lands before the first 3.
    /// </summary>
    private void OpenListPush(c_slotNumCostPair pair)
    {
        if (m_openList.Count == 0)
        {
            m_openList.AddFirst(pair);
            return;
        }
        for (LinkedListNode<c_slotNumCostPair> iter = m_openList.First; iter != m_openList.Last.Next; iter = iter.Next)
        {
            if (pair <= iter.Value)
            {
                m_openList.AddBefore(iter, pair);
                return;
            }
        }
        m_openList.AddLast(pair);
    }

    /// <summary>
    /// Open-list entry. Comparison and equality use only the cost, so two different slots with the
    /// same cost compare equal.
    /// </summary>
    class c_slotNumCostPair
    {
        public c_NodeID m_RC;
        public float m_cost;

        public c_slotNumCostPair(c_NodeID id, float cost)
        {
            m_cost = cost;
            m_RC = id;
        }

        public void ChangeCost(float cost)
        {
            m_cost = cost;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            c_slotNumCostPair nodeID = obj as c_slotNumCostPair;
            if ((object)nodeID == null)
            {
                return false;
            }
            return (this == nodeID);
        }

        public override int GetHashCode()
        {
            return m_cost.GetHashCode() ^ m_RC.GetHashCode();
        }

        public static bool operator <(c_slotNumCostPair lhs, c_slotNumCostPair rhs)
        {
            return lhs.m_cost < rhs.m_cost;
        }
        public static bool operator >(c_slotNumCostPair lhs, c_slotNumCostPair rhs)
        {
            return lhs.m_cost > rhs.m_cost;
        }
        public static bool operator <=(c_slotNumCostPair lhs, c_slotNumCostPair rhs)
        {
            return lhs.m_cost <= rhs.m_cost;
        }
        public static bool operator >=(c_slotNumCostPair lhs, c_slotNumCostPair rhs)
        {
            return lhs.m_cost >= rhs.m_cost;
        }
        public static bool operator ==(c_slotNumCostPair lhs, c_slotNumCostPair rhs)
        {
            return lhs.m_cost == rhs.m_cost;
        }

        public static bool operator !=(c_slotNumCostPair lhs, c_slotNumCostPair rhs)
        {
            return !(lhs.m_cost == rhs.m_cost);
        }
    };

	// Use this for initialization
	public PuzzleSolver () 
    {
        m_roominfo = Camera.main.GetComponent<roomsolver>();
        m_recompute = true;
        m_isSingleStep = false;
	}

    /// <summary>
    /// Resets the search, opens the start slot at cost 0 and registers its record in m_indices.
    /// </summary>
    void Initialize(int goalSlot, int startSlot)
    {
        m_goal = new c_NodeID(goalSlot, m_roominfo);
        m_start = new c_NodeID(startSlot, m_roominfo);
        m_visited.Clear();
        m_openList.Clear();
        OpenListPush(new c_slotNumCostPair(m_start, 0.0f));
        m_visited.AddFirst(new c_Node(m_start, null, 0, 0));
        m_visited.First.Value.m_parent = m_visited.First.Value; //assign to itself

        m_indices = new c_Node[m_roominfo.slotRoomIndex.Length];
        for (int i = 0; i < m_indices.Length; i++)
            m_indices[i] = null;
        m_indices[m_start.num] = m_visited.First.Value;
        m_recompute = false;
    }

    public bool IsGoalPathPossible(int goal, int start)
    {
        m_recompute = true;
        m_isSingleStep = false;
        return Run(goal, start);
    }

    public bool Run(int goal, int start)
    {
        if (m_recompute == true)
            Initialize(goal, start);

        while (m_openList.Count > 0)
        {
            c_NodeID currentSlot = PopCheapestNode();
            // Every slot that reaches the open list has a record in m_indices, so this lookup does
            // not return null.
            c_Node current = m_indices[currentSlot.num];
            current.m_inOpen = false;

            // Compared by row and column. On success the goal record is added again at the front
            // of m_visited.
            if (currentSlot == m_goal)
            {
                m_visited.AddFirst(current);
                return true;
            }

            List<c_NodeID> children = GetNeighbours(currentSlot);
            for (int i = 0; i < children.Count; i++)
            {
                c_Node child = m_indices[children[i].num];
                // Every step costs 1, so g is the number of steps taken from the start.
                float weight = 1.0f;
                float gcost = weight + current.m_gCost;
                // f adds the Euclidean row/column distance to the goal; e.g. a child 3 rows and 4
                // columns away with g 2 gets f 2 + 5 = 7.
                float fCost = gcost + GetHeuristic(children[i], m_goal);

                c_Node checkNode = new c_Node(children[i], current, gcost, fCost);

                // For a slot seen for the first time, a record is created, marked open and pushed.
                if (child == null)
                {
                    checkNode.m_inOpen = true;
                    m_visited.AddFirst(checkNode);
                    m_indices[checkNode.m_id.num] = m_visited.First.Value;
                    OpenListPush(new c_slotNumCostPair(children[i], fCost));
                }
                else if (IsWorth(child, gcost) == true)
                    InsertToOpenList(child, checkNode);
            }
            // The node is closed only after all its children have been handled.
            current.m_inClosed = true; //close the node

            if (m_isSingleStep == true)
                return false;
        } 
        // The open list is exhausted, so no path exists from this start.
        return false;
    }

    void Start()
    {
        m_roominfo = Camera.main.GetComponent<roomsolver>();
    }

    void Update ()  
    {
	}

    /// <summary>
    /// Lists the neighbours reachable from a slot: the current room must be open on a side, and the
    /// room on that side must exist and be open on the facing side.
    /// </summary>
    List<c_NodeID> GetNeighbours(c_NodeID currentSlotNum)
    {
        roomdata currentRoomData = GetRoom(currentSlotNum.num);
        List<c_NodeID> neighbours = new List<c_NodeID>();

        int totalCol = m_roominfo.numofcolumns;


        //slot offset for neighbours; 
        int[] slotOffsets = new int[]   { 
                                        -totalCol, totalCol, 
                                        currentSlotNum.num % totalCol == 0 ? 0 : -1, 
                                        (currentSlotNum.num - totalCol + 1) % totalCol == 0 ?   0 : +1,
                                        };

        bool[] openConditions = new bool[] {    currentRoomData.upopen,
                                                currentRoomData.downopen,
                                                currentRoomData.leftopen,
                                                currentRoomData.rightopen   };

        for (int i = 0; i < 4; i++)
        {
            int neighbourSlotNum = slotOffsets[i] == 0 ? -1 : currentSlotNum.num + slotOffsets[i];
            if (openConditions[i] == true && neighbourSlotNum >= 0)
            {
                roomdata neighbourDataCheck = GetRoom(neighbourSlotNum);
                if (neighbourDataCheck)
                {
                    // Listed as the opposite sides (down, up, right, left), so index i checks the
                    // side that faces the current room.
                    bool[] neighbourOpenConditions = new bool[]
                    {   
                            neighbourDataCheck.downopen,
                            neighbourDataCheck.upopen,
                            neighbourDataCheck.rightopen,
                            neighbourDataCheck.leftopen
                    };

                    //valid transition only if both rooms are open
                    if (neighbourOpenConditions[i] == true)
                        neighbours.Add(new c_NodeID(neighbourSlotNum, m_roominfo));
                }

            }
        } 
        return neighbours;
    }

    /// <summary>
    /// Takes the front entry, which is the cheapest since the list is sorted. Run only calls this
    /// while the list is non-empty.
    /// </summary>
    c_NodeID PopCheapestNode()
    {
        LinkedListNode<c_slotNumCostPair> item = m_openList.First;
        m_openList.RemoveFirst();
        return item.Value.m_RC;
    }

    roomdata GetRoom(int slotNumber)
    {
        if (slotNumber >= m_roominfo.slotRoomIndex.Length || slotNumber < 0 || m_roominfo.slotRoomIndex[slotNumber] < 0)
            return null;
        return m_roominfo.ctnRoom[m_roominfo.slotRoomIndex[slotNumber]];
    }

    /// <summary>
    /// Euclidean distance in rows and columns; e.g. 3 and 4 apart gives 5.
    /// </summary>
    float GetHeuristic(c_NodeID num, c_NodeID goal)
    {
        int dx = Mathf.Abs(goal.r - num.r), dy = Mathf.Abs(goal.c - num.c);
        return Mathf.Sqrt(dx * dx + dy * dy);
    }

    /// <summary>
    /// If the record is already open and the candidate's f is lower, the record takes the
    /// candidate's parent and costs, and its open-list entry is found by slot and re-inserted at
    /// the new cost. A record that is not open gets a new entry at the candidate's f-cost and is
    /// marked open.
    /// </summary>
    void InsertToOpenList(c_Node input, c_Node checkNode)
    {
        if (input.m_inOpen == true)
        {
            if (input.m_fCost > checkNode.m_fCost)
            {
                // Stays in the open list, and its entry moves to the new cost.
                checkNode.m_inOpen = true;
                input.SetNodeData(ref checkNode);
                LinkedListNode<c_slotNumCostPair> entry = m_openList.First;
                while (entry.Value.m_RC != input.m_id)
                    entry = entry.Next;
                m_openList.Remove(entry);
                OpenListPush(new c_slotNumCostPair(input.m_id, input.m_fCost));
            }
            return;
        }
        OpenListPush(new c_slotNumCostPair(checkNode.m_id, checkNode.m_fCost));
        input.m_inOpen = true;
    }

    /// <summary>
    /// A closed node is reopened only if the new g is strictly lower. Nodes that are not closed
    /// always pass, leaving the cost test to InsertToOpenList.
    /// </summary>
    bool IsWorth(c_Node child, float gCost)
    {
        if (child.m_inClosed)
        {
            if (child.m_gCost <= gCost) 
                return false;
            child.m_inClosed = false;
        }
        return true;
    }
}
