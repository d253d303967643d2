/*
 * Runs a spinning turn indicator: while the public spin flag is set and radius is positive, each
 * unpaused frame orbits the object around the Archor transform and writes the next of four player
 * names into the child TurnText label; otherwise the object snaps back to the position and
 * rotation captured in Start. Start must run before Update, since Update reads the name array,
 * label, anchor centre and global options that Start caches, and Archor has to be assigned
 * beforehand.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerTurnUI : MonoBehaviour
{
    public string CurrentPlayerTurn;

    //a collection of "Player X"
    private string[] PlayerName;

    private Text PlayerText;
    private globaloptions globalOption;

    //UI RoundTable
    public bool spin;
    public float radius = 0.5f;
    public float RotationSpeed = 80f;
    public GameObject Archor;
    private float RadiusSpeed;
    private Transform center;
    private Vector3 axis = Vector3.left;
    private Vector3 DesiredPosition;

    private Quaternion OriginalRotation;
    private Vector3 OriginalPos;

    private int counter;

    // Use this for initialization
    void Start()
    {
        PlayerName = new string[4];

        PlayerName[0] = "Player 1";
        PlayerName[1] = "Player 2";
        PlayerName[2] = "Player 3";
        PlayerName[3] = "Player 4";

        PlayerText = transform.FindChild("TurnText").GetComponent<Text>();

        //initial value
        RadiusSpeed = RotationSpeed;

        //+++UI ROundTable+++
        OriginalPos = transform.position;
        OriginalRotation = transform.rotation;
        spin = false;

        center = Archor.transform;
        // Puts the object on the orbit radius along its current direction from the anchor; for
        // example, a point 2 units away with radius 0.5 ends up 0.5 away. OriginalPos was stored
        // just before this, so the idle branch restores the unprojected spot.
        transform.position = (transform.position - center.position).normalized *
                                            radius + center.position;

        globalOption = GameObject.Find("GlobalOptions").GetComponent<globaloptions>();
    }

    // Update is called once per frame
    void Update()
    {
        if(globalOption.isPaused)
        {
            return;
        }

        if (spin && radius > 0)
        {
            // The label changes every frame: counter values 0 to 3 show a name and advance, and
            // the fifth frame only resets to 0, so the cycle repeats every five frames.
            if (counter < 4)
            {
                PlayerText.text = PlayerName[counter];
                counter++;
            }
            else
            {
                counter = 0;
            }

            transform.RotateAround(center.position, axis, RotationSpeed * Time.deltaTime);
            DesiredPosition = (transform.position - center.position).normalized * radius + center.position;
            transform.position = Vector3.MoveTowards(transform.position, DesiredPosition, Time.deltaTime * RadiusSpeed);
        }
        else
        {
            transform.position = OriginalPos;
            transform.rotation = OriginalRotation;
        }
    }
}
