/*
 * Drives room events on puzzle levels through the Game harness. Each test loads a level and fixes
 * UnityEngine.Random.seed so the event rolls repeat. It then advances simulated time with "wait"
 * commands and reads scene objects by name. The checks cover the event bars, the room flags and
 * the character's position. Events are started by time, by EventManager.StartEvent, or by the
 * network script's Send calls.
 */
using static Game;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EventTests
{
    /// <summary>
    /// The event manager sits on the main camera, so this reads the current scene's one on every
    /// access.
    /// </summary>
    static EventManager Events => Camera.main.GetComponent<EventManager>();
    /// <summary>
    /// Gives the first room with a running event, or null before any has started, which lets
    /// WaitFor poll it.
    /// </summary>
    static roomdata EventRoom => Rooms.ctnRoom.FirstOrDefault(r => r.GetComponent<EventScript>().activeEvent);

    // A level whose tab enables the event; the first event comes 10 to 20 s in.
    static Game FirstEvent(int level)
    {
        Game game = PuzzleTests.Level(level);
        // The seed is set after the level loads, so the roll of the first event repeats from run
        // to run.
        UnityEngine.Random.seed = 7;
        // Waiting 21 seconds covers the latest 20-second start with a second of margin.
        Assert.True(game.WaitFor(() => Game.Find("eventbar1").activeSelf, 21));
        return game;
    }

    [Fact]
    public void FogShowsOnItsBarForTenSeconds()
    {
        var game = FirstEvent(5);
        roomdata room = EventRoom;
        Assert.Equal("FOG", Game.Find("eventbar1").transform.FindChild("Text").GetComponent<Text>().text);
        Assert.False(room.isGoal);
        Assert.NotEqual(Character.m_currentRoomData, room);
        Assert.True(room.transform.FindChild("Fogcover").gameObject.activeSelf);
        Image fill = Game.Get<Image>("depletebar");
        // Five of the fog's ten seconds have passed, so the bar should be about half full, from
        // 0.45 to 0.55.
        game.Run("wait 5");
        Assert.InRange(fill.fillAmount, 0.45f, 0.55f);
        // A second fog must take the second bar and a different room, again neither the goal nor
        // the character's room.
        Events.StartEvent(EventManager.ROOMEVENTSLIST.FOGROOM);
        Assert.True(Game.Find("eventbar2").activeSelf);
        Assert.Equal(2, Rooms.ctnRoom.Count(r => r.GetComponent<EventScript>().activeEvent));
        Assert.DoesNotContain(Rooms.ctnRoom.Where(r => r.GetComponent<EventScript>().activeEvent), r => r.isGoal || r == Character.m_currentRoomData);
        // With the earlier 5 s this makes 10.1 s, just past the first fog's ten seconds, so its
        // bar, cover and flag must all clear.
        game.Run("wait 5.1");
        Assert.False(Game.Find("eventbar1").activeSelf);
        Assert.False(room.transform.FindChild("Fogcover").gameObject.activeSelf);
        Assert.False(room.GetComponent<EventScript>().activeEvent);
    }

    [Fact]
    public void ADoorVanishesAndComesBack()
    {
        var game = PuzzleTests.Level(6);
        UnityEngine.Random.seed = 7;
        Assert.True(game.WaitFor(() => EventRoom != null, 21));
        roomdata room = EventRoom;
        GameObject door = room.GetComponent<EventScript>().selectedDoor;
        Assert.False(door.activeSelf);
        Assert.Contains("[sound] Sounds/doordisappear", game.Output);
        Assert.Equal("Disappearing Door", Game.Find("eventbar1").transform.FindChild("Text").GetComponent<Text>().text);
        string side = Side(room, door);
        Assert.False(Open(room, side));
        // The vanished door must come back with its sound after ten seconds, and the room's flag
        // for that side must reopen.
        Assert.Contains("[sound] Sounds/doorrestore", game.Run("wait 10.1"));
        Assert.True(door.activeSelf);
        Assert.True(Open(room, side));
    }

    // The side a door stands on in the world, as the room's flags name them.
    static string Side(roomdata room, GameObject door)
    {
        Vector3 d = door.transform.position - room.transform.position;
        // Offsets within one unit on an axis count as none, and x is tested before y. For example,
        // an offset of (1.5, 0) gives "right", and (0, -2) falls through to "down".
        return d.x > 1 ? "right" : d.x < -1 ? "left" : d.y > 1 ? "up" : "down";
    }

    static bool Open(roomdata r, string side) =>
        side == "right" ? r.rightopen : side == "left" ? r.leftopen : side == "up" ? r.upopen : r.downopen;

    [Fact]
    public void APortalSendsTheCharacterToAnotherRoom()
    {
        var game = PuzzleTests.Level(7);
        var net = Game.Get<NetworkScript>("NetworkObject");
        roomdata portalRoom = Game.Get<roomdata>("room3");
        // Starts a portal in room3 directly through the network script with the room's ID and the
        // PORTAL index as an int.
        net.SendEventActivate(portalRoom.RoomID, (int)EventManager.ROOMEVENTSLIST.PORTAL, 0, -1);
        Assert.True(portalRoom.transform.FindChild("portal").gameObject.activeSelf);
        Assert.Equal("PORTAL", Game.Find("eventbar1").transform.FindChild("Text").GetComponent<Text>().text);
        // Forty seeds are tried. None may send the character to the portal's own slot, the goal
        // room's slot or the empty slot.
        for (int seed = 0; seed < 40; seed++)
        {
            UnityEngine.Random.seed = seed;
            net.SendTeleportRoom(portalRoom.RoomID);
            Assert.Contains("[sound] Sounds/teleport", game.Run("wait 0.1"));
            Assert.DoesNotContain(Character.m_currentSlotNum, new[] { portalRoom.currentslot, Rooms.ctnRoom.First(r => r.isGoal).currentslot, Rooms.currentemptyslot });
        }
        // After this wait and one more teleport, the character must sit on its slot anchor's x to
        // three decimals. It must then stay still for 0.8 s and have moved by 1.3 s.
        game.Run("wait 1.2");
        net.SendTeleportRoom(portalRoom.RoomID);
        game.Run("wait 0.1");
        Assert.Equal(Rooms.slotanchor[Character.m_currentSlotNum].x, Character.transform.position.x, 3);
        Vector3 at = Character.transform.position;
        game.Run("wait 0.8");
        Assert.Equal(at, Character.transform.position);
        game.Run("wait 0.5");
        Assert.NotEqual(at, Character.transform.position);
    }

    [Fact]
    public void TheEvilOneWalksAndCostsTurnsWhenItTouches()
    {
        var game = PuzzleTests.Level(8);
        UnityEngine.Random.seed = 3;
        Events.StartEvent(EventManager.ROOMEVENTSLIST.EVILONE);
        var evil = Game.Get<evilonescript>("evilone");
        Assert.True(evil.gameObject.activeSelf);
        Assert.Equal("EVIL ONE", Game.Find("eventbar1").transform.FindChild("Text").GetComponent<Text>().text);
        Vector3 start = evil.transform.position;
        game.Run("wait 1");
        Assert.NotEqual(start, evil.transform.position);

        var net = Game.Get<NetworkScript>("NetworkObject");
        int turns = net.totalTurns;
        // Teleports the character into the room under the evil one's slot, so the two touch.
        net.SendTeleportRoom(Rooms.slotRoomIndex[evil.m_currentSlotNum]);
        Assert.True(game.WaitFor(() => !evil.gameObject.activeSelf, 9));
        // The touch must add exactly three turns, hide the evil one and close its bar. After that
        // the character must not move.
        Assert.Equal(turns + 3, net.totalTurns);
        Assert.False(Game.Find("eventbar1").activeSelf);
        Vector3 at = Character.transform.position;
        game.Run("wait 0.5");
        Assert.Equal(at, Character.transform.position);
    }

    [Fact]
    public void TheEvilOneEndsItsWalksOnACentreAtFullSpeed()
    {
        var game = PuzzleTests.Level(8);
        UnityEngine.Random.seed = 3;
        Events.StartEvent(EventManager.ROOMEVENTSLIST.EVILONE);
        Transform evil = Game.Find("evilone").transform;
        Vector3 start = evil.position;
        // Fast forward and ten times the time: steps of 0.8 units.
        game.Run("key Tab", "key Z");
        // One second is enough here, because the speed-up makes each step 0.8 units.
        Assert.True(game.WaitFor(() => OnARoomCentre(evil.position) && (evil.position.x, evil.position.y) != (start.x, start.y), 1));
    }

    [Fact]
    public void AnEvilOneAloneIsNotRolledAgainWhileItWalks()
    {
        var game = new Game(false, Enumerable.Repeat("gold", 9).Append("none").ToArray());
        game.Run("wait 9.5", "press PlayButton", "press SingleButton");
        // Turning off fog on the Level8 tab leaves EVILONE as the only event that can be rolled.
        Game.Get<leveltabinfo>("Level8").event_fog = false;
        game.Run("press Level8", "wait 0.1");
        Assert.Equal(new[] { EventManager.ROOMEVENTSLIST.EVILONE }, Events.eventlist);
        // Starting it twice must still leave one active event, with the second bar hidden.
        Events.StartEvent(EventManager.ROOMEVENTSLIST.EVILONE);
        Events.StartEvent(EventManager.ROOMEVENTSLIST.EVILONE);
        Assert.Equal(1, Events.noofactive_events);
        Assert.False(Game.Find("eventbar2").activeSelf);
    }
}
