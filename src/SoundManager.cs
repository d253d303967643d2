/*
 * Keeps the game's audio: Start adds one AudioSource per SOUNDLIST entry to this GameObject,
 * loading each clip from Resources. Each frame, Update switches between the menu and puzzle
 * background music by the loaded scene name, keeps the character wind loop running only in the
 * puzzle level, and applies volume changes from the global options. While the game is paused or
 * fadeoutcommand is set, it stops the loop and fades the puzzle music out. currentstate records
 * which music set was last started.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
    //0           bgm
    //1           menubgm
    //2           fx move 1   
    //3           fx move 2
    //4           fx move 3
    //5           fx rotate
    //6           fx ghostdie 1
    //7           fx ghostdie 2
    //8           fx ghostdie 3
    //9           fx door open
    //10          fx door disappear
    //11          fx teleport
    //12          fx endmusic
    //13          fx portalsound
    //14          fx door restore
    //15          fx spawn fog
    //16          fx glassbreak
    //17          fx thunder1
    //18          fx thunder2
    //19          crack
    //20          levelpresssound
    //21          cameramovesound
    //22          char loopwind
    //23          accept button
    //24          Cancel button
    //25          page turning

    //list of container sounds
    //if there are new sounds, add a corresponding identifier on this enum in uppercase
    public enum SOUNDLIST
    {
        /// <summary>
        /// Each value is an index into soundcontainer. TOTALSOUNDS is the count and sizes the
        /// array, so new sounds must be added before it.
        /// </summary>
        BGM = 0,
        MAINMENUBGM,
        MOVEROOM1,
        MOVEROOM2,
        MOVEROOM3,
        ROTATEROOM,
        GHOSTDIE1,
        GHOSTDIE2,
        GHOSTDIE3,
        DOOROPEN,
        DOORDISAPPEAR,
        TELEPORT,
        ENDMUSIC,
        PORTAL,
        RESTOREDOOR,
        SPAWNFOG,
        GLASSBREAK,
        THUNDER1,
        THUNDER2,
        CRACK,
        SPOOKYLEVELPRESS,
        CAMERAZOOMSOUND,
        CHARACTERWINDSOUND,
        ACCEPTBTN,
        CANCELBTN,
        PAGEFLIP,
        TOTALSOUNDS,
    };

    //----Sounds---//

    //container of sounds
    public AudioSource[] soundcontainer;
    private AudioSource bgmusic;
    private globaloptions globalop;
    /// <summary>
    /// Starting as "puzzlelevel" means the first frame in the main menu or level selection starts
    /// the menu music.
    /// </summary>
    private string currentstate = "puzzlelevel";

    //used for fading
    public bool fadeoutcommand;
    //used for controlling fading
    private float currentsfxvolume;
    /// <summary>
    /// currentsfxvolume and currentbgmvolume hold the last applied option values; they start at 0,
    /// so the first unpaused frame with nonzero options calls Updatevolume.
    /// </summary>
    private float currentbgmvolume;

    // Use this for initialization
    void Start() {
        fadeoutcommand = false;
        //initialize the containers in the beginning
        globalop =  GameObject.Find("GlobalOptions").GetComponent<globaloptions>();
        // The array is created empty and each slot is filled by InitializeSound through its ref
        // parameter.
        soundcontainer = new AudioSource[(int)SOUNDLIST.TOTALSOUNDS];
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.BGM], "Sounds/bgm", true);
        // Set directly from the option value here; Updatevolume later overwrites it with the value
        // times 0.01.
        soundcontainer[(int)SOUNDLIST.BGM].volume = globalop.BGMVolume;
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.MAINMENUBGM], "Sounds/menubgm", true);
        soundcontainer[(int)SOUNDLIST.MAINMENUBGM].volume = globalop.BGMVolume;
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.MOVEROOM1], "Sounds/Room_Swipe_01", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.MOVEROOM2], "Sounds/Room_Swipe_02", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.MOVEROOM3], "Sounds/Room_Swipe_03", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.ROTATEROOM], "Sounds/Room_Turn", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.GHOSTDIE1], "Sounds/ghostdie1", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.GHOSTDIE2], "Sounds/ghostdie2", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.GHOSTDIE3], "Sounds/ghostdie3", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.DOOROPEN], "Sounds/dooropen", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.DOORDISAPPEAR], "Sounds/doordisappear", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.TELEPORT], "Sounds/teleport", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.ENDMUSIC], "Sounds/endmusic", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.PORTAL], "Sounds/portal", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.RESTOREDOOR], "Sounds/doorrestore", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.SPAWNFOG], "Sounds/fog", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.GLASSBREAK], "Sounds/glassbreak", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.THUNDER1], "Sounds/thunder1", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.THUNDER2], "Sounds/thunder2", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.CRACK], "Sounds/crack", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.SPOOKYLEVELPRESS], "Sounds/Spooky_Level_Press", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.CAMERAZOOMSOUND], "Sounds/Camera_Zoom", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.CHARACTERWINDSOUND], "Sounds/Character_Mechanism_Loop", true);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.ACCEPTBTN], "Sounds/acceptbtn", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.CANCELBTN], "Sounds/cancelbtn", false);
        InitializeSound(ref soundcontainer[(int)SOUNDLIST.PAGEFLIP], "Sounds/pageflip", false);
    }

    public void InitializeSound(ref AudioSource source, string directory, bool loop)
    {
        // Adds a new AudioSource component to this GameObject and loads its clip by Resources
        // path. playOnAwake is off, so nothing plays until Update starts it.
        source = (AudioSource)gameObject.AddComponent("AudioSource");
        source.clip = (AudioClip)Resources.Load(directory);
        source.playOnAwake = false;
        source.loop = loop;
        source.volume = globalop.SFXVolume;
    }

    // Update is called once per frame
    //controller of sounds of this game
    void Update() {
        // No music switching happens in the splash scene.
        if(Application.loadedLevelName != "splash")
        {
            // Leaving the puzzle level for the menu or level selection swaps to the menu music.
            // Moving between the menu and level selection does not match, because currentstate is
            // no longer "puzzlelevel", so the menu music keeps playing without restarting.
            if((Application.loadedLevelName == "mainmenu" && currentstate == "puzzlelevel") ||
                (Application.loadedLevelName == "levelselection" && currentstate == "puzzlelevel"))
            {
                if(soundcontainer[(int)SOUNDLIST.BGM].isPlaying)
                {
                    soundcontainer[(int)SOUNDLIST.BGM].Stop();
                }
                currentstate = Application.loadedLevelName;
                soundcontainer[(int)SOUNDLIST.MAINMENUBGM].Play();  //play the background music
                    
                // Clearing the fade lets volume updates resume. currentbgmvolume was zeroed by the
                // fade, so the next frame calls Updatevolume and restores the BGM level unless the
                // option is 0.
                fadeoutcommand = false;
            }
            else if(Application.loadedLevelName == "puzzlelevel" && currentstate != "puzzlelevel")
            {
                soundcontainer[(int)SOUNDLIST.MAINMENUBGM].Stop();
                currentstate = Application.loadedLevelName;
                soundcontainer[(int)SOUNDLIST.BGM].Play();  //play the background music
                fadeoutcommand = false;
            }
        }

        //check for updates
        if (globalop.isPaused == false && fadeoutcommand == false)
        {
            if (currentsfxvolume != globalop.SFXVolume || currentbgmvolume != globalop.BGMVolume)
            {
                Updatevolume();
            }

            //check for sound per level
            if (Application.loadedLevelName == "puzzlelevel")
            {
                if (soundcontainer[(int)SOUNDLIST.CHARACTERWINDSOUND].isPlaying == false)
                {
                    soundcontainer[(int)SOUNDLIST.CHARACTERWINDSOUND].Play();  //play the character wind loop
                }
            }
            else
            {
                if (soundcontainer[(int)SOUNDLIST.CHARACTERWINDSOUND].isPlaying == true)
                {
                    soundcontainer[(int)SOUNDLIST.CHARACTERWINDSOUND].Stop();  //stop the character wind loop
                }
            }
        }
        else
        {
            if(soundcontainer[(int)SOUNDLIST.CHARACTERWINDSOUND].isPlaying == true)
            {
                soundcontainer[(int)SOUNDLIST.CHARACTERWINDSOUND].Stop();  //stop the character wind loop
            }
            //fade out the background music
            currentbgmvolume = 0.0f;
            // Lowers only the puzzle music by 0.8 per second; e.g. a volume of 0.8 reaches silence
            // after about one second.
            soundcontainer[(int)SOUNDLIST.BGM].volume = soundcontainer[(int)SOUNDLIST.BGM].volume > 0 ? soundcontainer[(int)SOUNDLIST.BGM].volume - Time.deltaTime * 0.8f : 0.0f;

        }


    }

    /// <summary>
    /// Copies the option volumes onto the sources, scaled by 0.01; e.g. an SFXVolume of 75 gives
    /// 0.75. Every index from MOVEROOM1 onward takes the SFX level, and the two background tracks
    /// take the BGM level.
    /// </summary>
    private void Updatevolume()
    {
        currentsfxvolume = globalop.SFXVolume;
        //update all the sfx volume
        float temp = globalop.SFXVolume * 0.01f;
        for(int i = (int)SOUNDLIST.MOVEROOM1; i < (int)SOUNDLIST.TOTALSOUNDS; i++)
        {
            // Unset array entries are skipped.
            if(soundcontainer[i])
            {
                soundcontainer[i].volume = temp;
            }
        }

        //update all the bgm volume
        temp = globalop.BGMVolume * 0.01f;
        currentbgmvolume = globalop.BGMVolume;
        soundcontainer[(int)SOUNDLIST.BGM].volume = temp;
        soundcontainer[(int)SOUNDLIST.MAINMENUBGM].volume = temp;

    }
}
