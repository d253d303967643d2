/*
 * Plays networked games started by quick play or a custom room, where the connection fails, so the
 * game hosts and seats a bot, and checks turns, the bot's moves, ghost hits, fast forward, the win
 * screen and peers joining and leaving. Move clicks a room the player may move; Board prints every
 * room's slot, open sides and rotation so two boards compare as strings. Peer events are raised
 * through Engine.SendToAll with made-up NetworkPlayer values.
 */
using static Game;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MultiplayerTests
{

    /// <summary>
    /// Returns right after the quick play press, so a test sees the loading text before any wait.
    /// </summary>
    static Game QuickPlay()
    {
        var game = new Game();
        game.Run("wait 9.5", "press PlayButton", "press MultiplayerButton", "press QuickPlayButton");
        return game;
    }

    // The player's own move: a room next to the empty slot that the character is not in.
    static void Move(Game game)
    {
        // CheckAdjacentSlot returning anything but NONE marks a room beside the empty slot; First
        // throws if no room qualifies.
        roomdata room = Rooms.ctnRoom.First(r => r.currentslot != Character.m_currentSlotNum && Rooms.CheckAdjacentSlot(r.collider) != roomsolver.MOVEDIRECTION.NONE);
        game.Run("click " + room.name);
    }

    /// <summary>
    /// Each entry is the slot, the up, right, down and left open flags, then the rotation.
    /// </summary>
    static string Board() => string.Join(" ", Rooms.ctnRoom.Select(r => $"{r.currentslot}:{r.upopen}{r.rightopen}{r.downopen}{r.leftopen}:{r.transform.rotation}"));

    [Fact]
    public void QuickPlayHostsAfterTwoTries()
    {
        var game = QuickPlay();
        Assert.True(Game.Find("NowLoadingText").activeInHierarchy);
        string log = game.Run("wait 0.2");
        // Two failed connection tries, then the game starts its own server and registers it.
        Assert.Matches(@"failed to connect to server after 2 retry\s+(.*\s+)?Server Started\s+Master Server Registration Succeeded", log);
        Assert.Equal(8, Rooms.ctnRoom.Length);
        Assert.True(Net.isServer && Net.isRandSync);
        Assert.Contains("Goal is not possible!!", game.Run("key K"));
        game.Run("wait 1.2");
        Assert.False(Game.Find("NowLoadingText").activeInHierarchy);
        Assert.True(Game.Get<PlayerActionsScript>("Player").IsPlayerTurn);
        Assert.Equal(0, Net.currentPlayerTurn);
        // Seat 0 is the player, seat 1 the bot, and -1 marks the two empty seats.
        Assert.Equal(new[] { 0, NetworkScript.AI_ID, -1, -1 }, Net.PlayersIDs);
        // No errors were logged during the whole start.
        Assert.Equal(0, Engine.errors);
    }

    [Fact]
    public void TheCustomRoomIsRegisteredByItsName()
    {
        var game = new Game();
        game.Run("wait 9.5", "press PlayButton", "press MultiplayerButton", "press CustomButton", "type InputField Attic Room", "press CustomStartButton", "wait 0.2");
        Assert.Equal("Attic Room", Net.roomName);
        // MasterServer.hosts must list a host under the typed name.
        Assert.Contains(MasterServer.hosts, h => h.gameName == "Attic Room");
    }

    [Fact]
    public void TheBotTakesEveryOtherTurn()
    {
        var game = QuickPlay();
        game.Run("wait 1");
        Move(game);
        // One move counts one turn and passes the turn to seat 1, with the pending-turn marker up.
        Assert.Equal((1, 1), (Net.totalTurns, Net.currentPlayerTurn));
        Assert.True(Game.Find("PendingTurn").activeSelf);
        // Light and letter height are taken now: within 0.1 seconds the letter moves, and by 3.9
        // seconds the light has dimmed while the board is still unchanged.
        float light = Game.Get<Light>("Dynamic Light").intensity;
        float letter = Game.Find("char1").transform.localPosition.y;
        string board = Board();
        var before = Rooms.ctnRoom.ToDictionary(r => r, r => (r.currentslot, r.transform.rotation.eulerAngles));
        game.Run("wait 0.1");
        Assert.NotEqual(letter, Game.Find("char1").transform.localPosition.y);
        game.Run("wait 3.8");
        Assert.True(Game.Get<Light>("Dynamic Light").intensity < light);
        Assert.Equal(board, Board());
        roomdata standing = null;
        // Up to 110 frames of 0.02 seconds for the bot to hand the turn back, keeping the room the
        // character stood in on the last frame before.
        for (int frame = 0; frame < 110 && Net.currentPlayerTurn != 0; frame++)
        {
            standing = Character.m_currentRoomData;
            game.Run("wait 0.02");
        }
        Assert.Equal(0, Net.currentPlayerTurn);
        // Rooms whose slot or rotation changed since the player's move: at most one, never the one
        // under the character, and never the goal turned in place.
        var moved = Rooms.ctnRoom.Where(r => before[r] != (r.currentslot, r.transform.rotation.eulerAngles)).ToList();
        Assert.True(moved.Count <= 1);
        Assert.DoesNotContain(standing, moved);
        Assert.DoesNotContain(moved, r => r.isGoal && r.currentslot == before[r].currentslot);
        Assert.Equal(2, Net.totalTurns);
        Assert.False(Game.Find("PendingTurn").activeSelf);
        Assert.True(Game.Find("playerturnimage").activeSelf);
        // The player-turn image shows when the turn comes back and is gone three seconds later.
        game.Run("wait 3");
        Assert.False(Game.Find("playerturnimage").activeSelf);
    }

    [Fact]
    public void GhostsCanBeHitWhileTheBotThinks()
    {
        var game = QuickPlay();
        game.Run("wait 0.5");
        // Ghosts only take hits while the bot thinks: the turn is handed to it whenever it is back.
        GameObject ghost = null;
        for (int frame = 0; frame < 1500; frame++)
        {
            // Up to 1500 frames, 30 seconds; the loop stops once a ghost not named Ghost(Clone)
            // exists while the bot holds the turn.
            if (Net.currentPlayerTurn == 0) Move(game);
            game.Run("wait 0.02");
            ghost = Engine.objects.LastOrDefault(o => o.GetComponent<GhostScript>() && o.name != "Ghost(Clone)");
            if (ghost != null && Net.currentPlayerTurn != 0) break;
        }
        Assert.NotEqual(0, Net.currentPlayerTurn);
        // A fog event on a room that is neither the goal nor under the character puts a timer in
        // eventcontainer[0] to watch.
        Net.SendEventActivate(Rooms.ctnRoom.First(r => !r.isGoal && r != Character.m_currentRoomData).RoomID, (int)EventManager.ROOMEVENTSLIST.FOGROOM, 0, -1);
        var firstEvent = Camera.main.GetComponent<EventManager>().eventcontainer[0].GetComponent<EventScript>();
        float left = firstEvent.timer;
        string log = game.Run("click " + ghost.name);
        Assert.Matches(@"\[sound\] Sounds/ghostdie[123]", log);
        Assert.True(ghost == null);
        Assert.Equal(1, Net.ghostHit);
        // Hitting the ghost counts one hit and takes between 1 and 1.1 seconds off that event's
        // timer.
        Assert.InRange(firstEvent.timer, left - 1.1f, left - 1f);
    }

    [Fact]
    public void FastForwardIsSentToAll()
    {
        var game = QuickPlay();
        game.Run("wait 0.5", "press FastForwardButton");
        Assert.Equal(5, Game.Get<globaloptions>("GlobalOptions").movingSpeedMult);
        Assert.Equal(Color.yellow, Game.Get<Image>("FastForwardButton").color);
        game.Run("press FastForwardButton");
        Assert.Equal(1, Game.Get<globaloptions>("GlobalOptions").movingSpeedMult);
    }

    [Fact]
    public void AWinOffersOnlyTheWayBackToTheMenu()
    {
        var game = QuickPlay();
        game.Run("wait 0.5");
        // Half a second in, the event list holds four entries.
        Assert.Equal(4, Camera.main.GetComponent<EventManager>().eventlist.Count);
        // Teleporting the goal room over the network ends the game; WaitFor allows up to 10
        // seconds for the win text.
        Net.SendTeleportRoom(Rooms.ctnRoom.First(r => r.isGoal).RoomID);
        Assert.True(game.WaitFor(() => Game.Get<Text>("winfont").text != "", 10));
        // Only RandomButton is active, and it leads back to the main menu.
        Assert.Equal(new[] { true, false, false }, new[] { "RandomButton", "ReplayButton", "LevelSelectionButton" }.Select(b => Game.Find(b).activeInHierarchy));
        Assert.Contains("[scene] mainmenu", game.Run("press RandomButton"));
    }

    // Unity sends these when another game joins, leaves or drops the host; no other game can here.
    [Fact]
    public void AnotherPlayerTakesTheBotsSeatUntilItLeaves()
    {
        var game = QuickPlay();
        game.Run("wait 0.5");
        var peer = new NetworkPlayer { ipAddress = "peer" };
        Engine.SendToAll("OnPlayerConnected", peer);
        // The first peer takes seat 1 from the bot; when it leaves the bot returns and "Got no
        // player now" is printed.
        Assert.Equal(new[] { 0, 1, -1, -1 }, Net.PlayersIDs);
        Engine.SendToAll("OnPlayerDisconnected", peer);
        Assert.Equal(new[] { 0, NetworkScript.AI_ID, -1, -1 }, Net.PlayersIDs);
        Assert.Contains("Got no player now", game.Output);

        // A fourth joiner finds no seat: its leaving hands nothing back, and the bot sits again
        // once the seated three have left.
        var peers = new[] { "a", "b", "c", "d" }.Select(ip => new NetworkPlayer { ipAddress = ip }).ToArray();
        foreach (var p in peers) Engine.SendToAll("OnPlayerConnected", p);
        Assert.Equal(new[] { 0, 1, 2, 3 }, Net.PlayersIDs);
        // In reverse order d leaves first, while all three seats are still taken.
        foreach (var p in peers.Reverse()) Engine.SendToAll("OnPlayerDisconnected", p);
        Assert.Equal(new[] { 0, NetworkScript.AI_ID, -1, -1 }, Net.PlayersIDs);

        // A lost server connection shows the error panel and clears globaldata.Prevent, with no
        // errors logged.
        Engine.SendToAll("OnDisconnectedFromServer", default(NetworkDisconnection));
        Assert.True(Game.Find("ErrorPanel").activeSelf);
        Assert.False(Camera.main.GetComponent<globaldata>().Prevent);
        Assert.Equal(0, Engine.errors);
    }
}
