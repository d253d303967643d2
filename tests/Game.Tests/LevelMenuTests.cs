/*
 * Drives the in-level pause menu, its options and quit dialogs, the tutorial overlays and the
 * debug keys through typed commands, then reads scene objects to check what the player would see.
 * Each test starts its own Game, and both helpers read live state, so a value must be copied into
 * a local before the command whose effect it measures. Assertions compare snapshots taken between
 * Run calls, since each Run advances only the frames its commands ask for.
 */
using static Game;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelMenuTests
{
    /// <summary>
    /// Read afresh on every use; a Vector3 is a value, so a copy taken earlier keeps the old
    /// position for comparison.
    /// </summary>
    static Vector3 Character => Game.Find("HumanAI").transform.position;
    /// <summary>
    /// Throws if no live object has the name, since Find then returns null.
    /// </summary>
    static bool Shown(string name) => Game.Find(name).activeInHierarchy;

    [Fact]
    public void PauseStopsPlayUntilResumed()
    {
        var game = PuzzleTests.Level(3);
        game.Run("wait 1", "press PauseButton");
        Assert.True(Shown("ResumeButton") && Shown("background"));
        (float time, Vector3 at) = (Actions.currentTimeTaken, Character);
        AudioSource music = Game.Get<SoundManager>("GlobalOptions").soundcontainer[0];
        // The first half second lets the fade begin; the volume read after it is the baseline the
        // next two seconds must lower.
        game.Run("wait 0.5");
        float fading = music.volume;
        game.Run("wait 2");
        Assert.Equal((time, at), (Actions.currentTimeTaken, Character));
        Assert.True(music.volume < fading);
        game.Run("press ResumeButton", "wait 1");
        Assert.False(Shown("ResumeButton"));
        // After one second of play the clock must be at least 0.9 below its paused value, so it
        // counts down again once resumed, with 0.1 seconds of slack.
        Assert.True(Actions.currentTimeTaken < time - 0.9f);
        Assert.NotEqual(at, Character);
    }

    [Fact]
    public void PauseOptionsStandInForTheMenu()
    {
        var game = PuzzleTests.Level(3);
        var options = Game.Get<globaloptions>("GlobalOptions");
        game.Run("press PauseButton", "press OptionButton");
        // BackButton is looked up among OptionMenu's children only, so the check is about the
        // options panel's own back button.
        Assert.True(Shown("BGM") && Game.Find("OptionMenu").transform.FindChild("BackButton").gameObject.activeInHierarchy);
        Assert.False(Shown("ResumeButton"));
        // The 0.1 wait lets the slider values reach globaloptions before they are read.
        game.Run("slide BGM 40", "slide SGX 10", "wait 0.1");
        Assert.Equal((40f, 10f), (options.BGMVolume, options.SFXVolume));
        game.Run("toggle Mute on", "wait 0.1");
        Assert.Equal((0f, 0f), (options.BGMVolume, options.SFXVolume));
        // Back leads to the pause panel again, not to the main menu.
        game.Run("press BackButton");
        Assert.True(Shown("ResumeButton"));
        Assert.False(Shown("BGM"));
    }

    [Fact]
    public void QuittingTheLevelAsksFirst()
    {
        var game = PuzzleTests.Level(3);
        game.Run("press PauseButton", "press QuitButton");
        Assert.True(Shown("QuitYesButton"));
        game.Run("press QuitNoButton");
        Assert.False(Shown("Areyousure"));
        string log = game.Run("press QuitButton", "press QuitYesButton");
        // Yes must load the main menu and then start its music, in that order in the log.
        Assert.Matches(@"\[scene\] mainmenu\s+\[sound\] Sounds/menubgm", log);
        // Back in the menu the BGM slider is set to 90; five seconds later the menu music is at
        // 0.9, and the captured ghost compares as null because it has been destroyed.
        game.Run("wait 3", "press OptionButton", "slide OptionMenu/BGM 90", "wait 1");
        GameObject ghost = Engine.objects.First(o => o.GetComponent<GhostScript>() && !o.destroyed);
        game.Run("wait 5");
        Assert.Equal((0.9f, true), (Game.Get<SoundManager>("GlobalOptions").soundcontainer[1].volume, ghost == null));
    }

    [Fact]
    public void TutorialsHoldTheLevelUntilConfirmed()
    {
        // Two award lines, level 1 gold and level 2 none, which is enough for Level2 to be
        // selectable later on.
        var game = new Game(false, "gold", "none");
        game.Run("wait 9.5", "press PlayButton", "press SingleButton", "press Level1");
        Vector3 at = Character;
        game.Run("wait 2");
        // While the tutorial is up the clock stays at its starting 15 and the character holds
        // still.
        Assert.Equal((15f, at), (Actions.currentTimeTaken, Character));
        Text button = Game.Get<Text>("tutorialcfm");
        Assert.Equal("Next", button.text);
        // Level 1's tutorial has three pages: Next, Next, then Confirm, and the third press closes
        // it.
        game.Run("press tutorialbutton");
        Assert.Equal("Next", button.text);
        game.Run("press tutorialbutton");
        Assert.Equal("Confirm", button.text);
        game.Run("press tutorialbutton", "wait 1");
        Assert.False(Shown("tutorial"));
        Assert.True(Actions.currentTimeTaken < 15);
        Assert.NotEqual(at, Character);

        // Level 2's tutorial has two pages: one press already shows Confirm.
        game.Run("press PauseButton", "press QuitButton", "press QuitYesButton", "press PlayButton", "press SingleButton", "press Level2");
        game.Run("press tutorialbutton");
        Assert.Equal("Confirm", button.text);
        game.Run("press tutorialbutton");
        Assert.False(Shown("tutorial"));

        // Level 3 opens with no tutorial showing.
        PuzzleTests.Level(3);
        Assert.False(Shown("tutorial"));
    }

    [Fact]
    public void DebugKeysChangeSpeedAndShowFrameRate()
    {
        var game = PuzzleTests.Level(3);
        game.Run("key Z");
        // Z switches the time scale between 10 and 1; Tab switches the speed multiplier to 5,
        // turns the fast-forward button yellow and shows its debug mesh.
        Assert.Equal(10, Time.timeScale);
        game.Run("key Z");
        Assert.Equal(1, Time.timeScale);
        game.Run("key Tab");
        Assert.Equal(5, Game.Get<globaloptions>("GlobalOptions").movingSpeedMult);
        Assert.Equal(Color.yellow, Game.Get<Image>("FastForwardButton").color);
        Assert.True(Game.Get<MeshRenderer>("fastforwarddebug").enabled);
        game.Run("key Tab");
        Assert.Equal(Color.white, Game.Get<Image>("FastForwardButton").color);
        Assert.False(Game.Get<MeshRenderer>("fastforwarddebug").enabled);
        game.Run("key F2", "wait 1");
        // The FPS label is a GUI label, so a wait is needed before lastGuiLabels holds it; a
        // second F2 leaves no labels.
        Assert.Contains(Engine.lastGuiLabels, l => l.StartsWith("FPS: "));
        game.Run("key F2");
        Assert.Empty(Engine.lastGuiLabels);

        // Both at once make a step a whole unit: the character still ends its walks on a centre.
        game.Run("key Z", "key Tab");
        // With time scale 10 and speed 5, within one second the character must stand on a slot
        // anchor, within 0.01 in x plus y.
        Assert.True(game.WaitFor(() => OnARoomCentre(Character), 1));
    }
}
