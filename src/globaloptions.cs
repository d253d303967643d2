/*
 * Holds shared settings and level data that persist across scene loads: audio, event switches,
 * pause and fast-forward flags, and the selected level's layout. Other scripts find it as the
 * "GlobalOptions" object. On desktop it hides the system cursor and draws its own, switching to a
 * pressed image on click. On the first visit to the "levelselection" scene it copies each level
 * tab's data into the Next arrays.
 */
using UnityEngine;

public class globaloptions : MonoBehaviour
{
    const int LEVELSIZE = 10;

    public float SFXVolume = 50.0f;
    public float BGMVolume = 60.0f;
    public string levelinfo;
    public int playerstartslot;
    public int emptyslotnumber;
    public int row;
    public int column;
    public int goalslotnumber;
    public int comp_goldaward;
    public int comp_silveraward;
    public int currentLevel;
    public int tab_level;
    public int movingSpeedMult = 1;
    /// <summary>
    /// Next arrays hold one entry per level tab. Index i comes from the scene object named "Level"
    /// + (i + 1).
    /// </summary>
    public int RandSeed = -1;

    public bool event_fog;
    public bool event_portal;
    public bool event_missingdoor;
    public bool event_evilone;
    public string RoomName;
    public bool isSinglePlayer;
    public bool UsingHandphone = false;
    public bool isFXOn;
    public bool isMusicOn;
    public bool isVibrateOn;
    public bool isfastforward = false;
    public bool isPaused = false;
    public bool tutoriallock = false;
    public Texture mousecursor;
    public Texture mousecursorclickdown;
    Texture currenttexture;
    bool isclicked = false;
    float clicktimer = 0;

    public string[] Nextlevelinfo;
    public int[] Nextplayerstartslot;
    public int[] Nextemptyslotnumber;
    public int[] Nextrow;
    public int[] Nextcolumn;
    public int[] Nextgoalslotnumber;
    public int[] Nextcomp_goldaward;
    public int[] Nextcomp_silveraward;
    public int[] Nexttab_level;
    public bool[] Nextevent_fog;
    public bool[] Nextevent_portal;
    public bool[] Nextevent_missingdoor;
    public bool[] Nextevent_evilone;

    bool Done = false;
    /// <summary>
    /// DontDestroyOnLoad keeps this object and its data alive when scenes change.
    /// </summary>
    void Awake()
    {
        UsingHandphone = false;
        if (UsingHandphone == false)
            Screen.showCursor = false;
        DontDestroyOnLoad(gameObject);
    }
    void Start()
    {
        if (UsingHandphone == false)
            Screen.showCursor = false;

        Nextlevelinfo = new string[LEVELSIZE];
        Nextplayerstartslot = new int[LEVELSIZE];
        Nextemptyslotnumber = new int[LEVELSIZE];
        Nextrow = new int[LEVELSIZE];
        Nextcolumn = new int[LEVELSIZE];
        Nextgoalslotnumber = new int[LEVELSIZE];
        Nextcomp_goldaward = new int[LEVELSIZE];
        Nextcomp_silveraward = new int[LEVELSIZE];
        Nexttab_level = new int[LEVELSIZE];
        Nextevent_fog = new bool[LEVELSIZE];
        Nextevent_portal = new bool[LEVELSIZE];
        Nextevent_missingdoor = new bool[LEVELSIZE];
        Nextevent_evilone = new bool[LEVELSIZE];
        Done = false;
    }
    void OnGUI()
    {
        if (UsingHandphone == false)
        {
            Event e = Event.current;
            // GUI coordinates put the origin at the top left, so the 64 × 64 cursor image starts
            // 32 pixels above the pointer.
            GUI.DrawTexture(new Rect(e.mousePosition.x, e.mousePosition.y - 32, 64, 64), currenttexture);
        }
    }
    /// <summary>
    /// Keeps the pressed cursor while the button is held and for 0.3 seconds after release. Each
    /// held frame restarts the timer.
    /// </summary>
    void clickcheck()
    {
        if (UsingHandphone == false)
        {
            if (isclicked == true)
            {
                clicktimer += Time.deltaTime;
                if (clicktimer > 0.3f)
                {
                    clicktimer = 0;
                    isclicked = false;
                }
            }
            if (Input.GetMouseButton(0) == true)
            {
                isclicked = true;
                clicktimer = 0;
            }
            currenttexture = (isclicked == false) ? mousecursor : mousecursorclickdown;
        }
    }
    void Update()
    {
        clickcheck();
        // Done is cleared only in Start, which runs once for this persistent object. The copy
        // therefore happens on the first frame of the first visit to the level selection scene.
        // That scene must contain objects "Level1" to "Level10", each with a leveltabinfo.
        if (Application.loadedLevelName == "levelselection" && Done == false)
        {
            for (int i = 0; i < LEVELSIZE; ++i)
            {
                Nextlevelinfo[i] = GameObject.Find("Level" + (i + 1).ToString()).GetComponent<leveltabinfo>().leveldata;
                Nextplayerstartslot[i] = GameObject.Find("Level" + (i + 1).ToString()).GetComponent<leveltabinfo>().playerstartslot;
                Nextemptyslotnumber[i] = GameObject.Find("Level" + (i + 1).ToString()).GetComponent<leveltabinfo>().emptyslotnumber;
                Nextrow[i] = GameObject.Find("Level" + (i + 1).ToString()).GetComponent<leveltabinfo>().row;
                Nextcolumn[i] = GameObject.Find("Level" + (i + 1).ToString()).GetComponent<leveltabinfo>().column;
                Nextgoalslotnumber[i] = GameObject.Find("Level" + (i + 1).ToString()).GetComponent<leveltabinfo>().goalnumber;
                Nextcomp_goldaward[i] = GameObject.Find("Level" + (i + 1).ToString()).GetComponent<leveltabinfo>().goldaward;
                Nextcomp_silveraward[i] = GameObject.Find("Level" + (i + 1).ToString()).GetComponent<leveltabinfo>().silveraward;
                Nexttab_level[i] = GameObject.Find("Level" + (i + 1).ToString()).GetComponent<leveltabinfo>().level;
                Nextevent_fog[i] = GameObject.Find("Level" + (i + 1).ToString()).GetComponent<leveltabinfo>().event_fog;
                Nextevent_portal[i] = GameObject.Find("Level" + (i + 1).ToString()).GetComponent<leveltabinfo>().event_portal;
                Nextevent_missingdoor[i] = GameObject.Find("Level" + (i + 1).ToString()).GetComponent<leveltabinfo>().event_missingdoor;
                Nextevent_evilone[i] = GameObject.Find("Level" + (i + 1).ToString()).GetComponent<leveltabinfo>().event_evilone;
            }
            Done = true;
        }
    }
}
