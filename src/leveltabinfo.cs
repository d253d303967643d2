using UnityEngine;

/// <summary>
/// Per-tab level setup read in the inspector and copied into globaloptions when the tab is picked.
/// </summary>
public class leveltabinfo : MonoBehaviour {

	public string leveldata;
	public int playerstartslot;
	public int emptyslotnumber;
	public int goalnumber;
	public int row;
	public int column;
	public int goldaward;
	public int silveraward;
	public int level;
	public bool event_fog;
	public bool event_missingdoor;
	public bool event_portal;
	public bool event_evilone;
	public int CurrentLevel;
	/// <summary>
	/// Set by levelselection at load from saved awards, not from the inspector.
	/// </summary>
	public bool canselect;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
