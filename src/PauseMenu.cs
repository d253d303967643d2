/*
 * Drives the in-game pause screen and its confirmation dialogs from UI button callbacks. Start
 * hides every panel, clears globaloptions.isPaused and sets the MAIN state. Button handlers then
 * change isPaused or State, or open a dialog, and Update reapplies panel visibility for the
 * current State on each paused frame. Level changes go through Application.LoadLevel, often after
 * restarting the BGM entry of SoundManager and clearing its fadeoutcommand flag. Fast-forward is
 * requested through NetworkScript rather than set locally.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour {



	// Use this for initialization
	void Start () {
	
		// The panels are reached by name under the Canvas object, so Start fails with a null
		// reference if any of these children is missing or renamed.
		pause = GameObject.Find ("Canvas").transform.FindChild ("PauseMenu").gameObject;
		globalOption = GameObject.Find ("GlobalOptions").GetComponent<globaloptions> ();
		sm = GameObject.Find ("GlobalOptions").GetComponent<SoundManager> ();

		GameObject keyParent = GameObject.Find ("Canvas").transform.FindChild ("keyparent").gameObject;
		GameObject randomButton = keyParent.transform.FindChild ("RandomButton").gameObject;
		GameObject replayButton = keyParent.transform.FindChild ("ReplayButton").gameObject;
		GameObject levelSelectionButton = keyParent.transform.FindChild ("LevelSelectionButton").gameObject;


		net = GameObject.Find ("NetworkObject").GetComponent<NetworkScript> ();


	

		// Clearing any stored pause flag makes the scene start unpaused; Update shows the menu
		// only while the flag is true.
		if (globalOption.isPaused)
		{
			globalOption.isPaused = false;
		}
		OptionMenu = GameObject.Find ("Canvas").transform.FindChild ("OptionMenu").gameObject;
		OptionMenu.SetActive (false);
		render = pause.transform.FindChild ("background").GetComponent<Image> ();
		render.enabled = false;
		
		//Area you sure
		AreYouSure = GameObject.Find ("Canvas").transform.FindChild ("Areyousure").gameObject;

		// Each child is deactivated as well as the panel itself, and the open handlers reactivate
		// both, so a dialog needs both steps to appear.
		foreach (Transform child in AreYouSure.transform)
		{
			child.transform.gameObject.SetActive (false);
		}
		AreYouSure.SetActive (false);


		RestartAreYouSure = GameObject.Find ("Canvas").transform.FindChild ("AreyousureRestart").gameObject;

		foreach (Transform child in RestartAreYouSure.transform)
		{
			child.transform.gameObject.SetActive (false);
		}
		RestartAreYouSure.SetActive (false);
		
		foreach (Transform child in pause.transform)
		{
			child.transform.gameObject.SetActive(false);
		}
		State = PauseMenuState.MAIN;


		// Single player gets replay and level select; network play gets only the random replay
		// button.
		if(globalOption.isSinglePlayer)
		{
			randomButton.SetActive(false);
			replayButton.SetActive(true);
			levelSelectionButton.SetActive(true);
		}
		else
		{
			randomButton.SetActive(true);
			replayButton.SetActive(false);
			levelSelectionButton.SetActive(false);
		}
	}
	
	
	// Update is called once per frame
	void Update () {
		// Visibility is reapplied on every paused frame, so setting State is enough for a button
		// to switch panels. Nothing here hides the menu when isPaused goes false;
		// TriggerResumeButton does that itself.
		if (globalOption.isPaused)
		{
			render.enabled = true;
		    switch (State)
			{
			case PauseMenuState.MAIN:

				foreach (Transform child in pause.transform)
				{
					child.transform.gameObject.SetActive(true);
				}
				
				foreach (Transform child in OptionMenu.transform)
				{
					child.transform.gameObject.SetActive(false);
				}
		
				break;
			case PauseMenuState.OPTIONS:
				
				foreach (Transform child in pause.transform)
				{
					child.transform.gameObject.SetActive(false);
				}
				
				foreach (Transform child in OptionMenu.transform)
				{
					child.transform.gameObject.SetActive(true);
				}
				
				break;
			case PauseMenuState.QUIT:
				
				break;
			}
		}
	}

	/// <summary>
	/// Turns fast-forward off and returns to the main menu scene without playing a button sound.
	/// </summary>
	public void TriggerRandomReplay()
	{
		globalOption.isfastforward = false;
		Application.LoadLevel("mainmenu");

	}
	/// <summary>
	/// Opens the restart confirmation; the level reloads only through TriggerReplayAcceptButton,
	/// and TriggerReplayCancelButton closes it.
	/// </summary>
	public void TriggerReplayButton()
	{
		RestartAreYouSure.SetActive (true);
		sm.soundcontainer [(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play ();
		foreach (Transform child in RestartAreYouSure.transform) {
			child.transform.gameObject.SetActive(true);
				}
	}
	public void TriggerReplayAcceptButton()
	{
		sm.soundcontainer [(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play ();
		// Stopping before Play restarts the level music instead of leaving it running.
		sm.soundcontainer [(int)SoundManager.SOUNDLIST.BGM].Stop ();
		sm.soundcontainer [(int)SoundManager.SOUNDLIST.BGM].Play ();
		sm.fadeoutcommand = false;
		// Application.loadedLevel is the index of the running scene, so this reloads the same
		// level from its start.
		Application.LoadLevel (Application.loadedLevel);
	}
	public void TriggerReplayCancelButton()
	{
		foreach (Transform child in RestartAreYouSure.transform) {
			child.transform.gameObject.SetActive(false);
		}
		RestartAreYouSure.SetActive (false);
	}
	public void TriggerLevelSelection()
	{
		sm.soundcontainer [(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play ();
		sm.soundcontainer [(int)SoundManager.SOUNDLIST.BGM].Stop ();
		sm.soundcontainer [(int)SoundManager.SOUNDLIST.BGM].Play ();
		globalOption.isfastforward = false;
		Application.LoadLevel("LevelSelection");
	}

	/// <summary>
	/// Asks the network layer for the opposite of the current fast-forward flag. The sound is
	/// chosen from globalOption.isfastforward as it reads right after the send.
	/// </summary>
	public void TriggerFastForward()
	{
		net.SendFastForwardState(!globalOption.isfastforward);
		if (globalOption.isfastforward) {
			sm.soundcontainer [(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play ();
				} else {
			sm.soundcontainer [(int)SoundManager.SOUNDLIST.CANCELBTN].Play ();
		}
	}
	
	/// <summary>
	/// Only sets the flag; Update shows the panel for the current State on the following frames.
	/// </summary>
	public void TriggerPauseButton()
	{					sm.soundcontainer [(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play ();
		globalOption.isPaused = true;
	}
	/// <summary>
	/// The panel is hidden here directly because Update stops touching it once isPaused is false.
	/// </summary>
	public void TriggerResumeButton()
	{
		sm.soundcontainer [(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play ();
		globalOption.isPaused = false;
		render.enabled = false;
		
		foreach (Transform child in pause.transform)
		{
			child.transform.gameObject.SetActive(false);
		}
	}
	

	
	/// <summary>
	/// OptionMenu is activated here, and Update turns its children on in the OPTIONS case.
	/// </summary>
	public void TriggerOptionButton()
	{
		sm.soundcontainer [(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play ();
		OptionMenu.SetActive (true);
		State = PauseMenuState.OPTIONS;
	}

	public void TriggerQuitButton()
	{
		AreYouSure.SetActive (true);
		sm.soundcontainer [(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play ();
		globalOption.isfastforward = false;
		foreach (Transform child in AreYouSure.transform) {
			child.transform.gameObject.SetActive (true);
				}
	}
	
	
	/// <summary>
	/// Only leaves the options view; in MAIN it just plays the cancel sound.
	/// </summary>
	public void TriggerBackButton()
	{
		sm.soundcontainer [(int)SoundManager.SOUNDLIST.CANCELBTN].Play ();
		if (State == PauseMenuState.OPTIONS)
		{
			State = PauseMenuState.MAIN;
		}
	}
	
	public void TriggerQuitNoButton()
	{
		sm.soundcontainer [(int)SoundManager.SOUNDLIST.CANCELBTN].Play ();
		foreach (Transform child in AreYouSure.transform)
		{
			child.transform.gameObject.SetActive (false);
		}
		AreYouSure.SetActive (false);
	}
	
	
	/// <summary>
	/// isPaused is cleared before leaving because the flag lives on the GlobalOptions component,
	/// not on this menu.
	/// </summary>
	public void TriggerQuitYesButton()
	{
		

		sm.fadeoutcommand = false;
		globalOption.isPaused = false;
		sm.soundcontainer [(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play ();

	Application.LoadLevel("mainmenu");




	}
	

	public void OnVolumeChangeBGM()
	{
		// A Unity object tests false when null or destroyed, so a slider event fired before Start
		// has found globaloptions is ignored.
		if (globalOption)
		{
			GameObject slider = GameObject.Find ("Canvas").transform.FindChild ("OptionMenu").transform.FindChild ("BGM").gameObject;
			globalOption.BGMVolume = slider.GetComponent<Slider> ().value;

		}
	}
	public void OnVolumeChangeSFX()
	{
		if (globalOption)
		{
			// The SFX slider is looked up under the child name SGX.
			GameObject slider = GameObject.Find ("Canvas").transform.FindChild ("OptionMenu").transform.FindChild ("SGX").gameObject;
			globalOption.SFXVolume = slider.GetComponent<Slider> ().value;
		}
	}
	
	/// <summary>
	/// Loads the next puzzle from the Next* tables, indexed by currentLevel before it is raised.
	/// With currentLevel 3, entry 3 of each table is copied and currentLevel becomes 4, so each
	/// table needs an entry at that index. From 10 upward the main menu is loaded instead.
	/// </summary>
	public void TriggerNextLevel()
	{
		if (globalOption.currentLevel < 10)
		{
			sm.fadeoutcommand = false;
			sm.soundcontainer [(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play ();
			sm.soundcontainer [(int)SoundManager.SOUNDLIST.BGM].Stop ();
			sm.soundcontainer [(int)SoundManager.SOUNDLIST.BGM].Play ();
			globalOption.levelinfo = globalOption.Nextlevelinfo[globalOption.currentLevel];
			globalOption.playerstartslot = globalOption.Nextplayerstartslot[globalOption.currentLevel];
			globalOption.emptyslotnumber = globalOption.Nextemptyslotnumber[globalOption.currentLevel];
			globalOption.row = globalOption.Nextrow[globalOption.currentLevel];
			globalOption.column = globalOption.Nextcolumn[globalOption.currentLevel];
			globalOption.goalslotnumber = globalOption.Nextgoalslotnumber[globalOption.currentLevel];
			globalOption.comp_goldaward = globalOption.Nextcomp_goldaward[globalOption.currentLevel];
			globalOption.comp_silveraward = globalOption.Nextcomp_silveraward[globalOption.currentLevel];
			globalOption.tab_level = globalOption.Nexttab_level[globalOption.currentLevel];
			globalOption.event_fog = globalOption.Nextevent_fog[globalOption.currentLevel];
			globalOption.event_missingdoor = globalOption.Nextevent_missingdoor[globalOption.currentLevel];
			globalOption.event_evilone = globalOption.Nextevent_evilone[globalOption.currentLevel];
			globalOption.event_portal = globalOption.Nextevent_portal[globalOption.currentLevel];


			globalOption.currentLevel = globalOption.currentLevel + 1;
			Application.LoadLevel("puzzlelevel");
		}
		else
		{
			Application.LoadLevel("mainmenu");
		}
		
	}
	

	/// <summary>
	/// Selects which panel Update shows while paused; Update does nothing in the QUIT case.
	/// </summary>
	public enum PauseMenuState
	{
		MAIN,
		OPTIONS,
		QUIT
	}

	private PauseMenuState State;
	private globaloptions globalOption;
	private Image render;
	private GameObject pause;
	private GameObject ResumeButton;
	private GameObject OptionMenu;
	private NetworkScript net;
	private GameObject AreYouSure;
	private GameObject RestartAreYouSure;
	private SoundManager sm;
}
