/*
 * Runs level 3 with handphone set, so input comes as swipes, taps and the Menu and Escape keys,
 * and checks that rooms slide or turn and that a turn is counted only for a valid move. Turns
 * reads NetworkScript.totalTurns, the same count the multiplayer games keep.
 */
using static Game;
using UnityEngine;
using Xunit;

public class PhoneTests
{
    static int Turns => Game.Get<NetworkScript>("NetworkObject").totalTurns;

    [Fact]
    public void ASwipeSlidesTheRoomOnlyTowardTheEmptySlot()
    {
        var game = PuzzleTests.Level(3, handphone: true);
        // Sliding room4 right or room1 down shows Invalid, with 0.6 seconds between swipes, and
        // neither room moves or counts a turn.
        game.Run("wait 1", "swipe room4 right");
        Assert.True(Game.Find("Invalid").activeSelf);
        game.Run("wait 0.6", "swipe room1 down");
        Assert.True(Game.Find("Invalid").activeSelf);
        Assert.Equal((4, 1, 0), (Room("room4").currentslot, Room("room1").currentslot, Turns));
        game.Run("wait 0.6", "swipe room4 left", "wait 1");
        // Sliding left moves room4 into slot 3, counts one turn and places it exactly on slot 3's
        // anchor.
        Assert.Equal((3, 1), (Room("room4").currentslot, Turns));
        Assert.Equal(Camera.main.GetComponent<roomsolver>().slotanchor[3], Game.Find("room4").transform.position);
    }

    [Fact]
    public void ATapShowsTheRotateButtonsAndATapOnOneTurns()
    {
        var game = PuzzleTests.Level(3, handphone: true);
        game.Run("tap room2");
        Assert.True(Game.Find("RotateUI").activeSelf);
        game.Run("tap RotateLeft", "wait 1");
        // Turning room2 left leaves its up and down sides open and right and left closed, for one
        // turn.
        Assert.Equal((true, false, true, false), (Room("room2").upopen, Room("room2").rightopen, Room("room2").downopen, Room("room2").leftopen));
        Assert.Equal(1, Turns);
    }

    [Fact]
    public void MenuPausesAndEscapeQuits()
    {
        var game = PuzzleTests.Level(3, handphone: true);
        game.Run("key Menu", "wait 0.1");
        Assert.True(Game.Get<globaloptions>("GlobalOptions").isPaused);
        Assert.True(Game.Find("ResumeButton").activeInHierarchy);
        game.Run("press ResumeButton", "key Escape");
        // After resume closes the pause, Escape in the level ends the session.
        Assert.True(game.Session.Ended);
    }

    [Fact]
    public void TheFingerTrailFollowsTheTouch()
    {
        var game = PuzzleTests.Level(3, handphone: true);
        Transform trail = Game.Find("FingerTrail").transform;
        game.Run("tap room0");
        Vector3 topLeft = trail.position;
        game.Run("tap room5");
        Vector3 bottomRight = trail.position;
        // The tap on room0 puts the trail up and left of the tap on room5, and room5's point lies
        // in the screen's lower right quarter.
        Assert.True(bottomRight.x > topLeft.x && bottomRight.y < topLeft.y);
        Vector3 onScreen = Camera.main.WorldToScreenPoint(bottomRight);
        Assert.True(onScreen.x > Screen.width / 2 && onScreen.y < Screen.height / 2);
    }
}
