/*
 * Handles the local player's turn with rooms that can be moved or rotated. A countdown limits each
 * turn, and each accepted move or rotation is sent through NetworkScript, after which IsPlayerTurn
 * is cleared and net.NextTurn is called. With a mouse, a left click on the rotate buttons or on an
 * adjacent room acts, and a right click picks a room and shows the rotate buttons over it. On a
 * handphone, touch Began picks a room and touch Ended turns a short swipe into a move direction.
 * Rotation and move checks read fields set by earlier input, chiefly room, data and
 * Room.MoveRoomHit.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayerActionsScript : MonoBehaviour
{
    /// <summary>
    /// Length of one turn in seconds; Start copies it into currentTimeTaken.
    /// </summary>
    public float timePerTurn = 15.0f;
    public bool IsPlayerTurn;
    /// <summary>
    /// Seconds left in the current turn, counted down in Update and shown in the Timer text.
    /// </summary>
    public float currentTimeTaken;

    public enum handDirection
    {
        ROTATELEFT,
        ROTATERIGHT,
        NEUTRAL
    }

    /// <summary>
    /// Screen position and time where the current touch began, compared at touch end to measure the
    /// swipe.
    /// </summary>
    private Vector2 fingerStartPos = Vector2.zero;
    /// <summary>
    /// A swipe must cover more than minSwipeDist screen pixels in less than maxSwipeTime seconds.
    /// </summary>
    private float minSwipeDist = 50.0f;
    private float maxSwipeTime = 0.5f;
    /// <summary>
    /// Seconds the invalid marker stays visible after TriggerInvalid.
    /// </summary>
    private const float INVALID_DURATION = 0.5f;

    roomsolver Room;

    Text TimerText;

    bool SupportMultiplyTouch;
    TextMesh DebugText1;
    TextMesh DebugText2;
    float fingerStartTime;
    bool isSwipe;

    globaldata Global;
    globaloptions globalOption;

    LayerMask UICollisionLayer;

    GameObject RotateUI;
    /// <summary>
    /// Room last clicked or touched. Rotation and the rotate buttons act on it, so it must be set
    /// before they are used.
    /// </summary>
    GameObject room;
    playerscript HumanAIData;

    NetworkScript net;

    int RoomID;
    public int NumberOfTurn;
    GameObject InvalidInput;
    float InvalidTimer;

    Image PlayerTurnImage;

    float timer;

    bool RoomIsSelected;
    bool isSwiping;
    /// <summary>
    /// roomdata of the room picked by the last touch, read when a rotation or move is sent from
    /// touch input.
    /// </summary>
    roomdata data;
    /// <summary>
    /// Pointer samples gathered for ComputeHPDirection.
    /// </summary>
    List<Vector2> handtouches;

    float RotatingTimer;
    Vector2 deltaPosition;

    GameObject ErrorPanel;




    // Use this for initialization
    void Start()
    {
        isSwiping = false;
        // Bitmask selecting layer 9 alone, so UI raycasts hit only colliders on that layer.
        UICollisionLayer = 1 << 9;
        currentTimeTaken = timePerTurn;

        Room = Camera.main.GetComponent<roomsolver>();
        TimerText = GameObject.Find("Timer").GetComponent<Text>();

        HumanAIData = GameObject.Find("HumanAI").GetComponent<playerscript>();
        net = GameObject.Find("NetworkObject").GetComponent<NetworkScript>();

        DebugText1 = GameObject.Find("DebugText").transform.FindChild("Debug1").GetComponent<TextMesh>();
        DebugText2 = GameObject.Find("DebugText").transform.FindChild("Debug2").GetComponent<TextMesh>();

        Global = Camera.main.GetComponent<globaldata>();
        globalOption = GameObject.Find("GlobalOptions").GetComponent<globaloptions>();
        // Fast-forward is switched off at the start of each level.
        if (globalOption.isfastforward)
        {
            globalOption.isfastforward = false;
        }

        // GameObject.Find returns only active objects, so the rotate UI and invalid marker are
        // found first and then hidden; later code keeps using these references.
        RotateUI = GameObject.Find("RotateUI");
        RotateUI.SetActive(false);

        NumberOfTurn = 0;
        InvalidInput = GameObject.Find("Invalid");
        InvalidInput.SetActive(false);

        timer = 0.0f;

        handtouches = new List<Vector2>();

        ErrorPanel = GameObject.Find("Canvas").transform.FindChild("ErrorPanel").gameObject;
        ErrorPanel.SetActive(false);

        print(name);
    }

    void FixedUpdate()
    {
        RotatingTimer += Time.deltaTime;
        if (RotatingTimer <= 2.0f)
        {
            RotatingTimer = 0.0f;
        }
    }

    void LateUpdate() { }

    // Update is called once per frame
    void Update()
    {
        // Input and the turn clock stop entirely unless Prevent is set and the game is unpaused,
        // not won and not tutorial-locked.
        if (!Global.Prevent || globalOption.isPaused || HumanAIData.haswon || globalOption.tutoriallock)
            return;

        if (Room.disableinput)
            return;

        // If the picked room has become the one the player is in, its rotate buttons are hidden.
        if (room && HumanAIData.m_currentRoomData && room.name == HumanAIData.m_currentRoomData.name)
        {
            DisplayRotatingUI(false);
        }

        // InvalidTimer keeps falling below zero until TriggerInvalid resets it to
        // INVALID_DURATION.
        InvalidTimer -= Time.deltaTime;
        if (InvalidTimer < 0.0f)
        {
            InvalidInput.SetActive(false);
        }

        if (!HumanAIData.haswon)
        {
            // The clock runs whether or not it is this player's turn.
            currentTimeTaken -= Time.deltaTime;
        }
        else
        {
            timer += Time.deltaTime;
            if (timer >= 2.0f)
            {
                timer = 0.0f;
            }
        }
        // F0 rounds to whole seconds, so 14.6 is shown as 15.
        TimerText.text = currentTimeTaken.ToString("F0");

        if (IsPlayerTurn)
        {
            // Running out of time ends the turn without an action, and NumberOfTurn is not
            // increased.
            if (currentTimeTaken <= 0.0f)
            {
                IsPlayerTurn = false;
                net.NextTurn();
            }
            else
            {
                if (!Global.UsingHandphone)
                {
                    // The UI layer is tested first so a rotate button wins over a room behind it;
                    // both rays stop at distance 50.
                    if (Input.GetMouseButtonDown(0) && !Room.disableinput)
                    {
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                        RaycastHit hit, UIHit;

                        if (Physics.Raycast(ray, out UIHit, 50, UICollisionLayer))
                        {
                            RemoveInvalid();
                            RotatingCheckOfRoom(ray, UIHit);
                        }
                        else if (Physics.Raycast(ray, out hit, 50, Room.roomcollisionlayer))
                        {

                            DisplayRotatingUI(false);

                            // A move needs CheckAdjacentSlot to report a direction for the clicked
                            // room and that room not to be the player's own; otherwise the invalid
                            // marker appears on it.
                            if (Room.CheckAdjacentSlot(hit.collider) != roomsolver.MOVEDIRECTION.NONE && Room.HumanAIData.m_currentRoomData.name != hit.collider.name)
                            {
                                RemoveInvalid();
                                NumberOfTurn++;
                                
                                room = hit.collider.gameObject;
                                // A click sends DEBUG; a swipe sends its own direction.
                                net.SendMoveRoom(room.GetComponent<roomdata>().RoomID, (int)roomsolver.MOVEDIRECTION.DEBUG);
                                IsPlayerTurn = false;
                                net.NextTurn();
                            }
                            else
                            {
                                TriggerInvalid(hit.transform.position.x, hit.transform.position.y, 0.37f);
                            }

                        }
                        else
                        {
                           
                            DisplayRotatingUI(false);
                        }

                    }
                    else if (Input.GetMouseButtonDown(1) && !Room.disableinput)
                    {
                        // Right click picks a room other than the player's current one and shows
                        // the rotate buttons over it; clicking the current room shows the invalid
                        // marker.
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                        RaycastHit hit;

                        if (Physics.Raycast(ray, out hit, 50, Room.roomcollisionlayer))
                        {
                            if (Room.HumanAIData.m_currentRoomData.name != hit.collider.name)
                            {
                                room = hit.collider.gameObject;
                                DisplayRotatingUI(true);
                            }
                            else if (hit.collider != null)
                            {
                                TriggerInvalid(hit.transform.position.x, hit.transform.position.y, 0.37f);
                            }
                        }
                        else
                        {
                           
                            DisplayRotatingUI(false);
                        }

                    }
                }
                else
                {
                    // On a handphone, Escape quits the application and the Menu key pauses.
                    if (Input.GetKey(KeyCode.Escape))
                    {
                        Application.Quit();
                    }
                    if (Input.GetKey(KeyCode.Menu))
                    {
                        globalOption.isPaused = true;
                    }

                    if (!SupportMultiplyTouch)
                    {
                        HandphoneInput();
                    }
                }
            }
        }
        else
        {
            // While time stays at or below zero outside the player's turn, net.NextTurn is called
            // on every frame.
            if (currentTimeTaken <= 0.0f)
            {
                net.NextTurn();
            }
        }
    }

    /// <summary>
    /// Adds time only while some has been used, but does not cap the result: with timePerTurn 15,
    /// 14 seconds left plus 5 gives 19.
    /// </summary>
    public void IncreaseThinkingTime(float time)
    {
        if (currentTimeTaken < timePerTurn)
        {
            currentTimeTaken += time;
        }
    }

    /// <summary>
    /// Reads the roomdata of room, so a room must already have been picked by right click or touch.
    /// The player's own room is never rotated. RotateRight sends -90 degrees and RotateLeft +90;
    /// any other UI hit only detaches the rotate UI.
    /// </summary>
    void RotatingCheckOfRoom(Ray camRay, RaycastHit UIHit)
    {
        int RoomID = room.GetComponent<roomdata>().RoomID;
        if (Room.HumanAIData.m_currentRoomData.name != room.name)
        {
            if (UIHit.collider.gameObject.name == "RotateRight")
            {
                NumberOfTurn++;
                DisplayRotatingUI(false);
                net.SendRotateRoom(RoomID, -90.0f);
                IsPlayerTurn = false;
                net.NextTurn();
                RemoveInvalid();
            }
            else if (UIHit.collider.gameObject.name == "RotateLeft")
            {
                NumberOfTurn++;
                DisplayRotatingUI(false);
                net.SendRotateRoom(RoomID, +90.0f);
                IsPlayerTurn = false;
                net.NextTurn();
                RemoveInvalid();
            }
            else
            {
                RotateUI.transform.parent = null;
            }
        }
    }

    /// <summary>
    /// Does nothing while no room is picked. When shown, the UI is parented to the room so it moves
    /// with it; either way it is placed 0.1 right of and 0.8 above the room, then its local z is
    /// set to 1.
    /// </summary>
    void DisplayRotatingUI(bool active)
    {
        if (room)
        {
            if (active)
            {
                RotateUI.transform.parent = room.transform;
            }
            else
            {
                RotateUI.transform.parent = null;
            }
            RotateUI.transform.position = new Vector3(room.transform.position.x + 0.1f, room.transform.position.y + 0.8f, 0.43f);
            RotateUI.transform.localPosition = new Vector3(RotateUI.transform.localPosition.x, RotateUI.transform.localPosition.y, 1.0f);
            RotateUI.SetActive(active);
        }
    }

    /// <summary>
    /// Adds this frame's movement of every touch in the Moved phase.
    /// </summary>
    void GetHandtouching()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Moved)
            {
                handtouches.Add(Input.GetTouch(i).deltaPosition);
            }
        }
    }

    /// <summary>
    /// While the left button is held and the mouse ray hits any collider, the pointer's screen
    /// position is added.
    /// </summary>
    void GetMouseDowning()
    {

        if (Input.GetMouseButton(0) == true) // left click
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray))
            {
                handtouches.Add(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
            }

        }
    }

    /// <summary>
    /// On left-button release the samples are evaluated and then cleared.
    /// </summary>
    void popMousecontainer()
    {
        if (Input.GetMouseButtonUp(0) == true)
        {
            ComputeHPDirection();
            handtouches.RemoveRange(0, handtouches.Count);
        }
    }

    
    /// <summary>
    /// On touch end the samples are evaluated; the list is cleared only when it holds at most one
    /// sample.
    /// </summary>
    void popHpcontainer()
    {
        if (Input.GetTouch(0).phase == TouchPhase.Ended)
        {
            ComputeHPDirection();

            if (handtouches.Count <= 1)
            {
                handtouches.RemoveRange(0, handtouches.Count);
            }
        }
    }

    /// <summary>
    /// Compares the x of the middle sample with the first: smaller means a left rotation (+90
    /// degrees), larger a right one (-90). A rotation is sent only when room and data are set,
    /// isSwiping is false and the room is not the player's; the direction is returned either way.
    /// </summary>
    handDirection ComputeHPDirection()
    {
        if (handtouches.Count <= 1)
        {
            // Clamps to 0 for an empty list; the middle index is half of the last.
            int endindex = handtouches.Count - 1 < 0 ? 0 : handtouches.Count - 1;
            int middleindex = endindex / 2;
            if (handtouches[middleindex].x < handtouches[0].x)
            {
                if (room && data)
                {
                    DebugText2.text = isSwiping.ToString();
                    if (!isSwiping && room.name != HumanAIData.m_currentRoomData.name)
                    {
                        NumberOfTurn++;

                        net.SendRotateRoom(data.RoomID, 90.0f);
                        IsPlayerTurn = false;
                        net.NextTurn();
                        RemoveInvalid();
                        DebugText1.text = "ROTATED Left";
                        RotateUI.transform.parent = null;
                    }
                }
                return handDirection.ROTATELEFT;
            }
            else if (handtouches[middleindex].x > handtouches[0].x)
            {
                if (room && data)
                {
                    DebugText2.text = isSwiping.ToString();
                    if (!isSwiping && room.name != HumanAIData.m_currentRoomData.name)
                    {
                        NumberOfTurn++;

                        net.SendRotateRoom(data.RoomID, -90.0f);

                        IsPlayerTurn = false;
                        net.NextTurn();
                        RemoveInvalid();
                        DebugText1.text = "ROTATED Right";
                        RotateUI.transform.parent = null;
                    }
                }
                return handDirection.ROTATERIGHT;
            }
        }
        return handDirection.NEUTRAL;
    }

    /// <summary>
    /// Acts only with zero or one touch, so multi-finger input is ignored.
    /// </summary>
    void HandphoneInput()
    {
        int touchCount = Input.touchCount;

        if (touchCount <= 1)
        {
            for (int i = 0; i < touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);

                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        isSwipe = true;
                        fingerStartTime = Time.time;
                        fingerStartPos = touch.position;

                        // The ray is built from Input.mousePosition, not from touch.position.
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                        RaycastHit UIHit, Hit;

                        if (Physics.Raycast(ray, out UIHit, 50, UICollisionLayer))
                        {
                            RemoveInvalid();
                            RotatingCheckOfRoom(ray, UIHit);

                        }
                        else if (Physics.Raycast(ray, out Hit, 50, Room.roomcollisionlayer))
                        {
                            // Picking a room stores it in data, RoomID and Room.MoveRoomHit, which
                            // SwipeInput and CheckIfMoveRoomIsValid read at touch end.
                            data = Hit.collider.gameObject.GetComponent<roomdata>();
                            RoomID = data.RoomID;
                            data.isSelected = true;
                            RoomIsSelected = true;
                            Room.MoveRoomHit = Hit;
                            room = Hit.collider.gameObject;
                            if (room.name != HumanAIData.m_currentRoomData.name)
                            {
                                DisplayRotatingUI(true);
                            }

                        }
                        else
                        {
                            DisplayRotatingUI(false);
                            if (Hit.collider)
                            {
                                TriggerInvalid(Hit.transform.position.x, Hit.transform.position.y, 0.37f);
                            }
                        }



                        break;
                    case TouchPhase.Moved:
                        break;
                    case TouchPhase.Stationary:
                        break;
                    case TouchPhase.Ended:
                        // A swipe is evaluated only if Began picked a room; the selection is then
                        // cleared whether or not a move was sent.
                        if (room && RoomIsSelected)
                        {
                            SwipeInput(touch);
                            data.isSelected = false;
                            RoomIsSelected = false;
                            isSwiping = false;
                        }

                        break;
                    case TouchPhase.Canceled:
                        // Clearing isSwipe makes SwipeInput reject the gesture until the next
                        // Began sets it again.
                        isSwipe = false;
                        break;
                }

            }

        }
    }

    void SwipeInput(Touch touch)
    {
        // Accepts a gesture shorter than maxSwipeTime and longer than minSwipeDist, and classifies
        // it by its larger axis: a drag of (120, -30) pixels gives swipeType (1, 0), a right
        // swipe.
        float gestureTime = Time.time - fingerStartTime;
        float gestureDist = (touch.position - fingerStartPos).magnitude;

        if (isSwipe && gestureTime < maxSwipeTime && gestureDist > minSwipeDist)
        {
            Vector2 direction = touch.position - fingerStartPos;
            Vector2 swipeType = Vector2.zero;

            if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
            {
                swipeType = Vector2.right * Mathf.Sign(direction.x);
            }
            else
            {
                swipeType = Vector2.up * Mathf.Sign(direction.y);
            }

            // Speed comes from the last touch step only, pixels moved divided by that step's time,
            // and must be at most 20 for a move.
            float swipeSpeed = touch.deltaPosition.magnitude / touch.deltaTime;

            if (swipeType.x != 0.0f && swipeSpeed <= 20.0f) // horizontal swipe
            {
                if (swipeType.x > 0.0f)
                {
                    DebugText2.text = "Right";
                    if (CheckIfMoveRoomIsValid(roomsolver.MOVEDIRECTION.MOVERIGHT))
                    {
                        isSwiping = true;
                        NumberOfTurn++;
                        DisplayRotatingUI(false);

                        net.SendMoveRoom(RoomID, (int)roomsolver.MOVEDIRECTION.MOVERIGHT);
                        IsPlayerTurn = false;
                        net.NextTurn();
                        RemoveInvalid();
                    }
                    else
                    {
                        isSwiping = false;
                        TriggerInvalid(room.transform.position.x, room.transform.position.y, 0.37f);
                    }
                }
                else
                {
                    DebugText2.text = "Left";
                    if (CheckIfMoveRoomIsValid(roomsolver.MOVEDIRECTION.MOVELEFT))
                    {
                        isSwiping = true;
                        NumberOfTurn++;
                        DisplayRotatingUI(false);

                        net.SendMoveRoom(RoomID, (int)roomsolver.MOVEDIRECTION.MOVELEFT);
                        IsPlayerTurn = false;
                        net.NextTurn();
                        RemoveInvalid();
                    }
                    else
                    {
                        isSwiping = false;
                        TriggerInvalid(room.transform.position.x, room.transform.position.y, 0.37f);
                    }
                }
            }
            // swipeType has only one nonzero axis, so at most one of the horizontal and vertical
            // blocks runs.
            if (swipeType.y != 0.0f && swipeSpeed <= 20.0f) // vertical swipe
            {
                if (swipeType.y > 0.0f)
                {
                    DebugText2.text = "Up";
                    if (CheckIfMoveRoomIsValid(roomsolver.MOVEDIRECTION.MOVEUP))
                    {
                        isSwiping = true;
                        NumberOfTurn++;
                        DisplayRotatingUI(false);

                        net.SendMoveRoom(RoomID, (int)roomsolver.MOVEDIRECTION.MOVEUP);
                        IsPlayerTurn = false;
                        net.NextTurn();
                        RemoveInvalid();
                    }
                    else
                    {
                        isSwiping = false;
                        TriggerInvalid(room.transform.position.x, room.transform.position.y, 0.37f);
                    }
                }
                else
                {
                    DebugText2.text = "Down";
                    if (CheckIfMoveRoomIsValid(roomsolver.MOVEDIRECTION.MOVEDOWN))
                    {
                        isSwiping = true;
                        NumberOfTurn++;
                        DisplayRotatingUI(false);

                        net.SendMoveRoom(RoomID, (int)roomsolver.MOVEDIRECTION.MOVEDOWN);
                        IsPlayerTurn = false;
                        net.NextTurn();
                        RemoveInvalid();
                    }
                    else
                    {
                        isSwiping = false;
                        TriggerInvalid(room.transform.position.x, room.transform.position.y, 0.37f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// True only when the room stored in Room.MoveRoomHit is adjacent, its adjacency direction
    /// equals the swipe and it is not the room the player is in.
    /// </summary>
    bool CheckIfMoveRoomIsValid(roomsolver.MOVEDIRECTION swipedirection)
    {
        if (Room.CheckAdjacentSlot(Room.MoveRoomHit.collider) != roomsolver.MOVEDIRECTION.NONE && swipedirection == Room.CheckAdjacentSlot(Room.MoveRoomHit.collider) && HumanAIData.m_currentRoomData.name != Room.MoveRoomHit.collider.name)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Places the marker at the given point and restarts its timer; Update hides it once the timer
    /// falls below zero.
    /// </summary>
    void TriggerInvalid(float x, float y, float z)
    {
        InvalidTimer = INVALID_DURATION;
        InvalidInput.SetActive(true);
        InvalidInput.transform.position = new Vector3(x, y, z);
    }

    /// <summary>
    /// Hides the marker at once without changing InvalidTimer.
    /// </summary>
    void RemoveInvalid()
    {
        InvalidInput.SetActive(false);
    }
}
