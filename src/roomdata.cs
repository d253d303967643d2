/*
 * Holds one room's state in the slot grid: its ID and slot, which sides have an open door, and
 * goal and selection flags. InitializeAdjRoom turns these flags into links to neighbouring room
 * objects, keeping a link only when both facing doors are open and the neighbour is a valid,
 * non-empty slot in the same row or column.
 */
using UnityEngine;

public class roomdata : MonoBehaviour{

	// Sides in the order EventScript.FindDoor takes a door ID.
	public enum SIDE_TYPE { right, left, up, down };


	//preprocessed information
	public int RoomID;
	public int currentslot;
	public bool leftopen,rightopen, upopen,downopen;
	public bool isGoal;
	/// <summary>
	/// playerscript.IsPathPossible refuses to enter this room while it is set.
	/// </summary>
	public bool isSelected = false;
	//===
	private roomsolver roommanager;
	/// <summary>
	/// Neighbour links filled by InitializeAdjRoom; null means no passage that way.
	/// </summary>
	public GameObject upnext;
	public GameObject downnext;
	public GameObject rightnext;
	public GameObject leftnext;
	
	private globaloptions globalOption;

	void Awake()
	{
		roommanager = Camera.main.GetComponent<roomsolver>();
	}
	void Start() 
	{
		globalOption = GameObject.Find("GlobalOptions").GetComponent<globaloptions>();
	}

	void Update()
	{
		if(globalOption.isPaused)
			return;
	}
	
	/// <summary>
	/// A neighbour slot qualifies when it is below puzzlesize and is not the empty slot; negative
	/// slots are kept out by the caller's row and column guards.
	/// </summary>
	bool CheckNeighbourCondition(int neighbourroom, int puzzlesize)
	{
		if(neighbourroom < puzzlesize 
		   && neighbourroom != roommanager.currentemptyslot)
		{
			return true;
		}
		
		return false;
	}

	public void InitializeAdjRoom(int row, int col, int puzzlesize)
	{

		
		// Example with col 3 and slot 5: column 2, row 1.
		int currentcolumn = currentslot % col;
		int currentrow = currentslot / col;
		
		//-Right checking
		if(rightopen == true && (currentcolumn < col))
		{
			int query = currentslot + 1;
			int queryrow = query / col;
			
			// The row test stops wrapping: from slot 5 the query 6 lies on row 2, so rightnext
			// stays null.
			if(CheckNeighbourCondition(query,puzzlesize) && queryrow == currentrow)
			{
				int neighbourroomdataindex = roommanager.slotRoomIndex[query];
				if(roommanager.ctnRoom[neighbourroomdataindex].leftopen == true)
				{
					rightnext = roommanager.ctnRoom[neighbourroomdataindex].gameObject;
				}
				else
				{
					rightnext = null;
				}

			}
			else
			{
				rightnext = null;
			}
		}
		else
		{
			rightnext = null;
		}
		
		//-Left checking
		if(leftopen == true && (currentcolumn > 0))
		{
			int query = currentslot - 1;
			int queryrow = query / col;
			
			if(CheckNeighbourCondition(query,puzzlesize) && queryrow == currentrow)
			{
				int neighbourroomdataindex = roommanager.slotRoomIndex[query];
				if(roommanager.ctnRoom[neighbourroomdataindex].rightopen == true)
				{
					leftnext = roommanager.ctnRoom[neighbourroomdataindex].gameObject;
				}
				else
				{
					leftnext = null;
				}
			}
			else
			{
				leftnext = null;
			}
		}
		else
		{
			leftnext = null;
		}
		
		//-up checking :move to bottom
		if(upopen == true && (currentrow > 0))
		{
			// The currentrow > 0 guard keeps the query non-negative.
			int query = currentslot - col;
			int querycolumn = query % col;
			
			if(CheckNeighbourCondition(query,puzzlesize) && querycolumn == currentcolumn)
			{
				
				int neighbourroomdataindex = roommanager.slotRoomIndex[query];
				
				if(roommanager.ctnRoom[neighbourroomdataindex].downopen == true)
				{
					upnext = roommanager.ctnRoom[neighbourroomdataindex].gameObject;
				}
				else
				{
					upnext = null;
				}
			}
			else
			{
				upnext = null;
			}
		}
		else
		{
			upnext = null;
		}
		
		//-down checking :move to top
		if(downopen == true && (currentrow < row))
		{
			int query = currentslot + col;
			int querycolumn = query % col;
			
			// Queries at or beyond puzzlesize are rejected by CheckNeighbourCondition, which
			// bounds the downward link.
			if(CheckNeighbourCondition(query,puzzlesize) && querycolumn == currentcolumn)
			{
				int neighbourroomdataindex = roommanager.slotRoomIndex[query];
				if(roommanager.ctnRoom[neighbourroomdataindex].upopen == true)
				{
					downnext = roommanager.ctnRoom[neighbourroomdataindex].gameObject;
				}
				else
				{
					downnext = null;
				}
			}
			else
			{
				downnext = null;
			}
		}
		else
		{
			downnext = null;
		}
		
	}

}
