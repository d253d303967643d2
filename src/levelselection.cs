/*
 * Drives the level select screen: Awake reads the saved awards and unlocks each level tab from
 * them, and Update keeps a looping lightning flash with thunder going. Pressing a tab fills the
 * shared globaloptions component with that tab's puzzle settings, or with randomly generated ones,
 * and then loads the puzzlelevel scene. The globaloptions, SoundManager and AwardManager
 * components all sit on the GlobalOptions object, which Awake looks up before anything else uses
 * them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class levelselection : MonoBehaviour {

	private const int NUM_OF_LEVELS = 10;
	private globaloptions go;
	private Light thunderlight;
	private SoundManager so;
	private AwardManager am;

	/// <summary>
	/// Starts true so no strike begins until delaythunder clears it after 2 to 5 seconds;
	/// MakeThunder sets it again while a strike runs, so SimulateThunder never starts a second one
	/// on top.
	/// </summary>
	private bool isthunder = true;

	// Use this for initialization
	void Awake () {
		GameObject go_object = GameObject.Find ("GlobalOptions");
		go = go_object.GetComponent<globaloptions>();
		so = go_object.GetComponent<SoundManager>();
		am = go_object.GetComponent<AwardManager>();

		//Load the saved awards
		GameObject.Find("GlobalOptions").GetComponent<AwardManager>().ReadAwardEntry(Application.persistentDataPath+"/award.txt");

		thunderlight = GameObject.Find ("Dynamic Light").GetComponent<Light>();
		StartCoroutine(delaythunder());

		// Tabs are found by the names Level1 to Level10. Level1 is always open, and Level i opens
		// when award entry i-2 is not none, so Level2 depends on entry 0 and Level10 on entry 8,
		// which means at least nine entries are needed.
		for(int i = 1; i < NUM_OF_LEVELS+1; i++)
		{
			if(i == 1)
			{
					GameObject info = GameObject.Find("Level1");
					info.GetComponent<leveltabinfo>().canselect = true;				
					info.GetComponent<Image>().color = new Color(0.3f, 0.4f, 0.7f);
			}
			else{
				GameObject info = GameObject.Find("Level" + i);
				if(am.awardcontainer[i-2] == "none")
				{
					info.GetComponent<leveltabinfo>().canselect = false;				
					info.GetComponent<Image>().color = Color.grey;
				}
				else
				{
					info.GetComponent<leveltabinfo>().canselect = true;				
					info.GetComponent<Image>().color = new Color(0.3f, 0.4f, 0.7f);
				}
				
			}
			
		}	
		
		
		GameObject randominfo = GameObject.Find("RandomLevel");
		// The random tab is gated by the last award entry.
		if(am.awardcontainer[am.awardcontainer.Count-1] == "none")
		{
				randominfo.GetComponent<leveltabinfo>().canselect = false;				
				randominfo.GetComponent<Image>().color = Color.grey;
		}
		else
		{
				randominfo.GetComponent<leveltabinfo>().canselect = true;				
				randominfo.GetComponent<Image>().color = new Color(0.3f, 0.4f, 0.7f);
		}
	}
	
	void Start () {

	}

	IEnumerator delaythunder()
	{
		yield return new WaitForSeconds(Random.Range(2.0f, 5.0f));
		isthunder = false;
	}

	private void SimulateThunder()
	{
		if(isthunder == false)
			StartCoroutine(MakeThunder(5.0f, 15.0f));
	}

	/// <summary>
	/// Brightens the light at 20 per second up to 3.5 (about 0.18 s), fades it at 3 per second to
	/// zero (about 1.2 s), then waits between start and end seconds before the next strike may
	/// begin.
	/// </summary>
	IEnumerator MakeThunder(float start, float end)
	{
		isthunder = true;
		// The int overload of Random.Range excludes the upper bound, so thunder 1 or 2 plays.
		int randthunder = Random.Range((int)SoundManager.SOUNDLIST.THUNDER1, (int)SoundManager.SOUNDLIST.CRACK);
		so.soundcontainer[randthunder].Play ();

		while(thunderlight.intensity < 3.5f)
		{
			thunderlight.intensity += Time.deltaTime * 20.0f;
			yield return new WaitForEndOfFrame();
		}

		while(thunderlight.intensity > 0.0f)
		{
			thunderlight.intensity -= Time.deltaTime * 3.0f;
			yield return new WaitForEndOfFrame();
		}

		// The fade loop can overshoot below zero, so the intensity is set back to exactly zero.
		thunderlight.intensity = 0.0f;

		yield return new WaitForSeconds(Random.Range(start, end));
		isthunder = false;
	}

	// Update is called once per frame
	void Update () {
		SimulateThunder();
	}

	void InitializeData(Collider tab)
	{
		setleveldata(tab.collider.GetComponent<leveltabinfo>());
	}

	public void TriggerBack()
	{
		so.soundcontainer[(int)SoundManager.SOUNDLIST.CANCELBTN].Play ();
		Application.LoadLevel("mainmenu");
	}

	public void TriggerLevelButton(leveltabinfo info)
	{
		setleveldata(info);
	}

	public void TriggerRandomLevelButton(leveltabinfo info)
	{
		if(info.canselect == false)
			return;

		so.soundcontainer[(int)SoundManager.SOUNDLIST.SPOOKYLEVELPRESS].Play ();
		so.soundcontainer[(int)SoundManager.SOUNDLIST.BGM].Play ();

		// Removing each pick from the list gives three distinct slots among 0 to 8, which fits the
		// 3 by 3 grid set below.
		List<int> randomslots = new List<int>();
		for(int i = 0; i < 9; ++i)
			randomslots.Add(i);

		go.playerstartslot = randomslots[Random.Range(0, randomslots.Count)];
		randomslots.Remove(go.playerstartslot);
		go.emptyslotnumber = randomslots[Random.Range(0, randomslots.Count)];
		randomslots.Remove(go.emptyslotnumber);
		go.goalslotnumber = randomslots[Random.Range(0, randomslots.Count)];
		randomslots.Remove(go.goalslotnumber);

		go.levelinfo = "random";
		go.tab_level = info.level;

		go.comp_goldaward = 60;
		go.comp_silveraward = 90;

		// The int Random.Range returns 0, 1 or 2, so each event is switched on independently with
		// a one in three chance.
		go.event_fog = Random.Range (0,3) < 1 ? true : false;
		go.event_missingdoor = Random.Range(0,3) < 1 ? true : false;
		go.event_portal = Random.Range(0,3) < 1 ? true : false;
		go.event_evilone = Random.Range(0,3) < 1 ? true : false;

		go.row = 3;
		go.column = 3;

		go.currentLevel = 100;
		Application.LoadLevel ("puzzlelevel");
	}

	/// <summary>
	/// Locked tabs are ignored; otherwise every puzzle setting on the tab is copied into
	/// globaloptions before the scene change.
	/// </summary>
	private void setleveldata(leveltabinfo info)
	{
		if(info.canselect == false)
			return;
		
		so.soundcontainer[(int)SoundManager.SOUNDLIST.SPOOKYLEVELPRESS].Play ();
		so.soundcontainer[(int)SoundManager.SOUNDLIST.BGM].Play ();
		go.levelinfo = info.leveldata;
		go.playerstartslot = info.playerstartslot;
		go.emptyslotnumber = info.emptyslotnumber;
		go.row = info.row;
		go.column = info.column;
		go.goalslotnumber = info.goalnumber;
		go.comp_goldaward = info.goldaward;
		go.comp_silveraward = info.silveraward;
		go.tab_level = info.level;
		go.event_fog = info.event_fog;
		go.event_missingdoor = info.event_missingdoor;
		go.event_evilone = info.event_evilone;
		go.event_portal = info.event_portal;

		go.currentLevel = info.CurrentLevel;

		Application.LoadLevel ("puzzlelevel"); 
	}
}
