/*
 * Runs the title screen as a state machine. Button handlers play a click sound and set state. The
 * next Update calls ChangeState, which hides every registered UI element and shows the ones for
 * that screen. Update also lets clicks destroy menu ghosts, spawns new ghosts every 2.5 seconds,
 * fires random thunder flashes and animates the how-to-play pages. Starting a game writes level
 * settings into the shared globaloptions object before loading a scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class MainMenu : MonoBehaviour {

	/// <summary>
	/// Indexes ButtonList, and NUMOFBUTTON is its length. A new entry goes before NUMOFBUTTON and
	/// needs a Find in Start.
	/// </summary>
	private enum ButtonType{
		SINGLE,	//0
		MULTI,	//1
		OPTION,	//2
		CREDIT,	//3
		QUICK,	//4
		CUSTOM,	//5
		TEXT,	//6
		CUSTOM_START,	//7
		BACK, //8
		QUIT, //9
		CREDITS, //10
		HOW,	//11
		HOWBUTTON,	//12
		PLAY,  //13
		NUMOFBUTTON //14
	};

	public enum menuState{
		MAIN,
		MULTIPLAYER,
		CUSTOM,
		CREDIT,
		HOW,
		OPTION,
		PLAYMODE
	};
    /// <summary>
    /// ChangeState reacts only when this differs from previousState.
    /// </summary>
    public MainMenu.menuState state;
    private MainMenu.menuState previousState;

    private GameObject[] ButtonList;
	private GameObject OptionMenu;
	globaloptions go;
    private float GhostTimer;
    private const float GhostSpawnTime = 2.5f;
    private Light thunderlight;
    private SpriteRenderer mansion;
    private bool isthunder = true;
    private SoundManager so;

    private Text titletext;
    int howtoplayindex;
    /// <summary>
    /// Needs at least 17 sprites, because HowToPlayManager reads indices 0 to 16.
    /// </summary>
    public Sprite[] instructionpages;
    /// <summary>
    /// Cycles 0 to 6 to pick one of seven animation frames.
    /// </summary>
    private int repeatablespriteindex;
    private float spriteanimationtimer;
    private const float ANIMATIONINTERVAL = 0.2f;
    private Image howtoplaysprite;
    private GameObject howtoplay_leftbutton;
    private GameObject howtoplay_rightbutton; 
    private GameObject AreYouSure;
    // Use this for initialization
    void Start () {
		go =GameObject.Find("GlobalOptions").GetComponent<globaloptions>();
        so = GameObject.Find("GlobalOptions").GetComponent<SoundManager>();

		// GameObject.Find returns only active objects, so OptionMenu is found before it is
		// deactivated. The UI objects looked up below must also be active when Start runs.
		OptionMenu = GameObject.Find ("OptionMenu");
        thunderlight = GameObject.Find("Dynamic Light").GetComponent<Light>();
        OptionMenu.SetActive (false);

		ButtonList = new GameObject[(int)ButtonType.NUMOFBUTTON];
		ButtonList[(int)ButtonType.SINGLE] = GameObject.Find("SingleButton");
		ButtonList[(int)ButtonType.MULTI] = GameObject.Find("MultiplayerButton");
		ButtonList[(int)ButtonType.OPTION] = GameObject.Find("OptionButton");
		ButtonList[(int)ButtonType.CREDIT] = GameObject.Find("CreditButton");
		ButtonList[(int)ButtonType.QUICK] = GameObject.Find("QuickPlayButton");
		ButtonList[(int)ButtonType.CUSTOM] = GameObject.Find("CustomButton");
        ButtonList[(int)ButtonType.BACK] = GameObject.Find("BackButton");
        ButtonList[(int)ButtonType.TEXT] = GameObject.Find("InputField");
        ButtonList[(int)ButtonType.CUSTOM_START] = GameObject.Find("CustomStartButton");
        ButtonList[(int)ButtonType.QUIT] = GameObject.Find("QuitButton");
        ButtonList[(int)ButtonType.CREDITS] = GameObject.Find("Credits");
        ButtonList[(int)ButtonType.HOW] = GameObject.Find("Howtoplay");
        ButtonList[(int)ButtonType.HOWBUTTON] = GameObject.Find("HowButton");
        ButtonList[(int)ButtonType.PLAY] = GameObject.Find("PlayButton");
        // The first Update lays out the menu only if state starts as something other than this
        // value.
        previousState = menuState.MULTIPLAYER;

        go.isMusicOn = true;
        go.isFXOn = true;
        go.isVibrateOn = true;

        mansion = GameObject.Find("mansion").GetComponent<SpriteRenderer>();
        mansion.enabled = false;
        titletext = GameObject.Find("title").GetComponent<Text>();
        // isthunder starts true, so no thunder fires until this coroutine clears it after 2 to 5
        // seconds.
        StartCoroutine(delaythunder());
        howtoplayindex = repeatablespriteindex = 0;
        spriteanimationtimer = 0.0f;

        howtoplaysprite = GameObject.Find("tut1").GetComponent<Image>();
        howtoplay_leftbutton = GameObject.Find("leftbutton");
        howtoplay_rightbutton = GameObject.Find("rightbutton");
        AreYouSure = GameObject.Find("Canvas").transform.FindChild("Areyousure").gameObject;
        // The confirmation's children stay hidden until TriggerQuit shows them.
        foreach (Transform child in AreYouSure.transform)
        {
            child.transform.gameObject.SetActive(false);
        }
    }

    private IEnumerator delaythunder()
    {
        yield return new WaitForSeconds(Random.Range(2.0f, 5.0f));
        isthunder = false;
    }
    /// <summary>
    /// isthunder works as a lock: MakeThunder sets it at once, so only one flash sequence runs at a
    /// time.
    /// </summary>
    private void SimulateThunder()
    {
        if (!isthunder)
        {
            StartCoroutine(MakeThunder(5, 15));
        }
    }
    /// <summary>
    /// Ramps the light up at 20 per second to 3.5 (about 0.18 s), then down at 3 per second (about
    /// 1.2 s). It fades the mansion sprite by 2 alpha per second throughout. Then it resets the
    /// sprite and light and waits start to end seconds before clearing isthunder.
    /// </summary>
    private IEnumerator MakeThunder(float start, float end)
    {
        isthunder = true;
        // Int range excludes CRACK, so thunder 1 or 2 plays.
        int randthunder = Random.Range((int)SoundManager.SOUNDLIST.THUNDER1, (int)SoundManager.SOUNDLIST.CRACK);
        so.soundcontainer[randthunder].Play();
        mansion.enabled = true;
        
        while (thunderlight.intensity < 3.5f)
        {
            Color temp = mansion.color;
            temp.a -= Time.deltaTime * 2;
            mansion.color = temp;
            thunderlight.intensity += Time.deltaTime * 20;
            yield return new WaitForEndOfFrame();
        }

        while (thunderlight.intensity > 0)
        {
            Color temp = mansion.color;
            temp.a -= Time.deltaTime * 2;
            mansion.color = temp;
            thunderlight.intensity -= Time.deltaTime * 3;
            yield return new WaitForEndOfFrame();
        }
        mansion.enabled = false;
        // White also restores full alpha for the next flash.
        mansion.color = Color.white;
        thunderlight.intensity = 0;
        yield return new WaitForSeconds(Random.Range(start, end));
        isthunder = false;
    }

    /// <summary>
    /// Clicking a collider tagged GhostHit spawns death particles, plays the crack sound and
    /// destroys that ghost.
    /// </summary>
    private void WhackGhost()
    {
        if (Input.GetMouseButtonDown(0))
        {

            Ray WhackGhostRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(WhackGhostRay, out hit, Mathf.Infinity))
            {
                if (hit.collider && hit.collider.CompareTag("GhostHit"))
                {
                    Instantiate(Resources.Load("EnemyDeathParticles"), hit.transform.position, Quaternion.Euler(90, 0, 0));
                    // Top value SPOOKYLEVELPRESS is excluded, so the crack plays.
                    int randomSound = Random.Range((int)SoundManager.SOUNDLIST.CRACK, (int)SoundManager.SOUNDLIST.SPOOKYLEVELPRESS);
                    so.soundcontainer[randomSound].Play();
                    Destroy(hit.collider.gameObject);
                }
            }
        }
    }
    // Update is called once per frame
    void Update () {
        WhackGhost();
        SimulateThunder();
		// Does nothing unless a handler changed state since the last frame.
		ChangeState (state);

        GhostTimer -= Time.deltaTime;
        if(GhostTimer < 0)
        {
            // The int overload yields 0 to 3 ghosts per wave, each within 2 units of the camera in
            // x and y.
            for(int spawn = Random.Range(0,4) ; spawn > 0; spawn--) {
                Vector3 Pos = Camera.main.transform.position + Random.insideUnitSphere * 2;
                Pos.z = -15; //ghost will overlap with us if on same plane
                Instantiate(Resources.Load("Ghost"), Pos, Quaternion.Euler(0, 0, 0));
            }  
            GhostTimer = GhostSpawnTime;
        }

        if(state == menuState.HOW)
        {
            HowToPlayManager();
        }
    }
    /// <summary>
    /// Pages 0, 2 and 4 show still sprites 0, 8 and 16. Pages 1 and 3 loop sprites 1 to 7 and 9 to
    /// 15 at 0.2 s per frame.
    /// </summary>
    private void HowToPlayManager()
    {

        switch (howtoplayindex)
        {
            case 0:
                howtoplaysprite.sprite = instructionpages[0];
                break;

            case 1:
                howtoplaysprite.sprite = instructionpages[1 + repeatablespriteindex];
                spriteanimationtimer += Time.deltaTime;
                if(spriteanimationtimer > ANIMATIONINTERVAL){
                    // At 6 the test fails and the index wraps to 0, giving seven frames. It is not
                    // reset on page turns, so an animated page can start mid-loop.
                    repeatablespriteindex = (repeatablespriteindex < 6) ? ++repeatablespriteindex : 0;
                    spriteanimationtimer = 0.0f;
                }
                break;
            case 2:
                howtoplaysprite.sprite = instructionpages[8];
                break;

            case 3:
                howtoplaysprite.sprite = instructionpages[9 + repeatablespriteindex];
                spriteanimationtimer += Time.deltaTime;
                if (spriteanimationtimer > ANIMATIONINTERVAL)
                {
                    repeatablespriteindex = (repeatablespriteindex < 6) ? ++repeatablespriteindex : 0;
                    spriteanimationtimer = 0.0f;
                }
                break;

            case 4:
                howtoplaysprite.sprite = instructionpages[16];
                break;
        }
    }
    public void HowToPlay_LeftTrigger()
    {
        // Lower pitch for going back, higher for forward, on the same page-flip sound.
        so.soundcontainer[(int)SoundManager.SOUNDLIST.PAGEFLIP].pitch = Random.Range(0.2f,0.5f);
        so.soundcontainer[(int)SoundManager.SOUNDLIST.PAGEFLIP].Play();
        // The page index stays within 0 to 4, and the arrow at each end is hidden there.
        howtoplayindex = (howtoplayindex > 0) ? --howtoplayindex : 0;

        if (howtoplayindex == 0) { howtoplay_leftbutton.SetActive(false); }
        if (howtoplayindex < 4) { howtoplay_rightbutton.SetActive(true); }
    }
    public void HowToPlay_RightTrigger()
    {
        so.soundcontainer[(int)SoundManager.SOUNDLIST.PAGEFLIP].pitch = Random.Range(0.6f, 1f);
        so.soundcontainer[(int)SoundManager.SOUNDLIST.PAGEFLIP].Play();
        howtoplayindex = (howtoplayindex < 4) ? ++howtoplayindex : howtoplayindex;

        if (howtoplayindex == 4) { howtoplay_rightbutton.SetActive(false); }
        if (howtoplayindex > 0) { howtoplay_leftbutton.SetActive(true); }
    }
    /// <summary>
    /// DisableAll hides every ButtonList entry first, then each case shows its own set. OptionMenu
    /// is not in ButtonList, so the MAIN case hides it explicitly.
    /// </summary>
    private void ChangeState(MainMenu.menuState state_){
		if (previousState == state_) {
			return;
		}
        previousState = state_;

        DisableAll ();

		switch (state) {
		case menuState.MAIN:
			OptionMenu.SetActive (false);
            titletext.text = "Poltergeist Mansion";

            ButtonList[(int)ButtonType.PLAY].SetActive(true);
			ButtonList[(int)ButtonType.OPTION].SetActive (true);
			ButtonList[(int)ButtonType.CREDIT].SetActive (true);
            ButtonList[(int)ButtonType.HOWBUTTON].SetActive(true);
            ButtonList[(int)ButtonType.QUIT].SetActive(true);
			break;
		case menuState.MULTIPLAYER:
			ButtonList [(int)ButtonType.QUICK].SetActive (true);
			ButtonList [(int)ButtonType.CUSTOM].SetActive (true);
			ButtonList [(int)ButtonType.BACK].SetActive (true);
			break;
		case menuState.CUSTOM:
			ButtonList [(int)ButtonType.TEXT].SetActive (true);
			ButtonList [(int)ButtonType.CUSTOM_START].SetActive (true);
			ButtonList [(int)ButtonType.BACK].SetActive (true);
			break;
		case menuState.OPTION:
            titletext.text = "Options";
            OptionMenu.SetActive (true);
			ButtonList [(int)ButtonType.BACK].SetActive (true);
			break;
		case menuState.CREDIT:
            titletext.text = "Credits";
            ButtonList [(int)ButtonType.CREDITS].SetActive (true);
			ButtonList [(int)ButtonType.BACK].SetActive (true);
			break;
        case menuState.HOW:
            titletext.text = "How to Play";
            ButtonList[(int)ButtonType.HOW].SetActive(true);
            ButtonList[(int)ButtonType.BACK].SetActive(true);
            howtoplay_leftbutton.SetActive(false);
            howtoplay_rightbutton.SetActive(true);
            // Each visit restarts at the first page, with only the right arrow visible.
            howtoplayindex = 0;
            break;

        case menuState.PLAYMODE:
			ButtonList [(int)ButtonType.SINGLE].SetActive (true);
			ButtonList [(int)ButtonType.MULTI].SetActive (true);
			ButtonList [(int)ButtonType.BACK].SetActive (true);
			break;
		}
	}
	private void DisableAll(){
		for (int i = (int)ButtonType.NUMOFBUTTON, Index = 0; Index != i;Index++) {
			ButtonList [Index].SetActive (false);
		}
	}

	public void TriggerMultiplayer(){

        so.soundcontainer[(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play();
        state = menuState.MULTIPLAYER;

		 
	}
	public void TriggerSingle(){
        so.soundcontainer[(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play();
        // Other scripts read this flag; GhostCreatorScript, for one, stops spawning in
        // single-player.
        go.isSinglePlayer = true;
        Application.LoadLevel("levelselection");
	}
	public void TriggerOptions(){

        so.soundcontainer[(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play();
        state = menuState.OPTION;
	}
	/// <summary>
	/// Shows the confirmation's children; TriggerQuitYes or TriggerQuitNo then acts.
	/// </summary>
	public void TriggerQuit(){
        so.soundcontainer[(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play();
        foreach (Transform child in AreYouSure.transform)
        {
            child.transform.gameObject.SetActive(true);
        }
	}
    public void TriggerQuitYes(){
        so.soundcontainer[(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play();
        Application.Quit();
    }
    public void TriggerQuitNo()
    {
        so.soundcontainer[(int)SoundManager.SOUNDLIST.CANCELBTN].Play();
        foreach (Transform child in AreYouSure.transform)
        {
            child.transform.gameObject.SetActive(false);
        }
    }
    public void TriggerCredits(){
        so.soundcontainer[(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play();
        state = menuState.CREDIT;
	}
    public void TriggerHowToPlay()
    {
        so.soundcontainer[(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play();
        state = menuState.HOW;
    }


    /// <summary>
    /// CUSTOM steps back to MULTIPLAYER and MULTIPLAYER to PLAYMODE. Every other screen, PLAYMODE
    /// included, returns to MAIN.
    /// </summary>
    public void TriggerBack(){
        so.soundcontainer[(int)SoundManager.SOUNDLIST.CANCELBTN].Play();
        if(state == menuState.CUSTOM){
            state = menuState.MULTIPLAYER;
        }
        else if (state == menuState.MULTIPLAYER)
        {
            state = menuState.PLAYMODE;
        }
        else
        {
            state = menuState.MAIN;
        }
	}

	public void TriggerPlayMode(){
        so.soundcontainer[(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play();
        state = menuState.PLAYMODE;
	}

    /// <summary>
    /// Writes a fixed multiplayer setup into globaloptions, a random 3 by 3 level with all four
    /// room events on, then loads puzzlelevel.
    /// </summary>
    public void TriggerQuickPlay(){
        so.soundcontainer[(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play();
        go.isSinglePlayer = false;
		go.levelinfo = "random";
		go.playerstartslot=6;
		go.emptyslotnumber = 5;
		go.row = 3;
		go.column =3;
		go.goalslotnumber=2;
        go.currentLevel = 10;
        go.tab_level = 0;
		go.event_fog=true;
		go.event_missingdoor=true;
		go.event_evilone = true;
		go.event_portal = true;
 
		Application.LoadLevel ("puzzlelevel");
	}
    public void TriggerCustom()
    {
        so.soundcontainer[(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play();
        state = menuState.CUSTOM;
    }
    public void TriggerCustomPlay()
    {
        so.soundcontainer[(int)SoundManager.SOUNDLIST.ACCEPTBTN].Play();
        // Takes the typed room name from the input field's Text child, then reuses the quick-play
        // settings.
        go.RoomName = ButtonList[(int)ButtonType.TEXT].transform.FindChild("Text").GetComponent<Text>().text;
        TriggerQuickPlay();

    }
    /// <summary>
    /// Writes only once go is set, and finds the slider by its path under Canvas on every change.
    /// </summary>
    public void OnVolumeChangeBGM()
    {
        if(go)
        go.BGMVolume = GameObject.Find("Canvas").transform.FindChild("OptionMenu").transform.FindChild("BGM").GetComponent<Slider>().value;
    }
    public void OnVolumeChangeSFX()
    {
        // Same as the BGM handler, reading the slider named SGX.
        if (go)
            go.SFXVolume = GameObject.Find("Canvas").transform.FindChild("OptionMenu").transform.FindChild("SGX").GetComponent<Slider>().value;
    }
}
