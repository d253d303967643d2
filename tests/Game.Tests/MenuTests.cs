/*
 * Plays the splash, main menu, how-to-play pages, quit dialog, thunder, ghosts, options and menu
 * music as a player would, by timed waits, presses and clicks, and checks visible state and the
 * printed log. Log lines such as "[scene] name" and "[sound] path" come from the Session, so
 * asserting on the text Run returns tests what happened during just those commands. Tests that
 * loop over frames step 0.02 seconds at a time and read the scene between steps.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// 9.5 seconds is the whole splash: the 4, 3, 1.5 and 1 second waits in
    /// SplashShowsBothLogosThenTheMenu add up to it.
    /// </summary>
    static Game Menu()
    {
        var game = new Game();
        game.Run("wait 9.5");
        return game;
    }

    /// <summary>
    /// Keeps the given names whose objects are active in the hierarchy, in the given order, so
    /// expected arrays follow the order of Buttons.
    /// </summary>
    static string[] Shown(params string[] names) => names.Where(n => Game.Find(n).activeInHierarchy).ToArray();

    /// <summary>
    /// Every menu control the tests track, with the InputField, Credits, Howtoplay and OptionMenu
    /// panels among them.
    /// </summary>
    static readonly string[] Buttons =
    {
        "PlayButton", "OptionButton", "CreditButton", "HowButton", "QuitButton", "SingleButton", "MultiplayerButton",
        "QuickPlayButton", "CustomButton", "CustomStartButton", "BackButton", "InputField", "Credits", "Howtoplay", "OptionMenu",
    };

    [Fact]
    public void SplashShowsBothLogosThenTheMenu()
    {
        var game = new Game();
        game.Run("wait 4");
        Assert.Equal("logo", Game.Get<SpriteRenderer>("splash").sprite.name);
        // A click on the first logo does not skip the splash; the scene stays.
        game.Run("click splash");
        Assert.Equal("splash", Application.loadedLevelName);
        game.Run("wait 3");
        Assert.Equal("teamlogo", Game.Get<SpriteRenderer>("splash").sprite.name);
        // The menu must not load within 1.5 more seconds of the team logo, only after one second
        // beyond that.
        Assert.DoesNotContain("[scene] mainmenu", game.Run("wait 1.5"));
        Assert.Contains("[scene] mainmenu", game.Run("wait 1"));

        // Unlike the click at 4 seconds, a click after 5.5 seconds does reach the menu.
        game = new Game();
        Assert.Contains("[scene] mainmenu", game.Run("wait 5.5", "click splash"));
    }

    [Fact]
    public void ButtonsFollowTheMenuState()
    {
        var game = Menu();
        // The first screen shows the five top buttons and the game's title.
        Assert.Equal(new[] { "PlayButton", "OptionButton", "CreditButton", "HowButton", "QuitButton" }, Shown(Buttons));
        Assert.Equal("Poltergeist Mansion", Game.Get<Text>("title").text);
        game.Run("press PlayButton");
        Assert.Equal(new[] { "SingleButton", "MultiplayerButton", "BackButton" }, Shown(Buttons));
        game.Run("press MultiplayerButton");
        Assert.Equal(new[] { "QuickPlayButton", "CustomButton", "BackButton" }, Shown(Buttons));
        game.Run("press CustomButton");
        Assert.Equal(new[] { "CustomStartButton", "BackButton", "InputField" }, Shown(Buttons));
        game.Run("press BackButton");
        Assert.Equal(new[] { "QuickPlayButton", "CustomButton", "BackButton" }, Shown(Buttons));
        game.Run("press BackButton");
        Assert.Equal(new[] { "SingleButton", "MultiplayerButton", "BackButton" }, Shown(Buttons));
        game.Run("press BackButton", "press OptionButton");
        Assert.Equal(new[] { "BackButton", "OptionMenu" }, Shown(Buttons));
        Assert.Equal("Options", Game.Get<Text>("title").text);
        game.Run("press BackButton", "press CreditButton");
        Assert.Equal(new[] { "BackButton", "Credits" }, Shown(Buttons));
        game.Run("press BackButton");
        // Back from the credits returns to the five top buttons.
        Assert.Equal(5, Shown(Buttons).Length);
        Assert.Contains("[scene] levelselection", game.Run("press PlayButton", "press SingleButton"));
    }

    [Fact]
    public void HowToPlayPagesStopAtEitherEnd()
    {
        var game = Menu();
        game.Run("press HowButton");
        Image page = Game.Get<Image>("tut1");
        // On the first page only the right arrow shows.
        Assert.Equal(new[] { "rightbutton" }, Shown("leftbutton", "rightbutton"));
        Assert.Equal("howtoplay0", page.sprite.name);
        game.Run("press rightbutton");
        // The sprite is read right after the press and again half a second later; it must change
        // in between, so the page does not reach its new sprite in the same frame as the press.
        string first = page.sprite.name;
        game.Run("wait 0.5");
        Assert.NotEqual(first, page.sprite.name);
        // Substring(9) drops the nine letters of "howtoplay", leaving the page number.
        Assert.InRange(int.Parse(page.sprite.name.Substring(9)), 1, 7);
        // Four more presses end on howtoplay16 with only the left arrow showing; two left presses
        // from there reach howtoplay8, where both arrows show.
        game.Run("press rightbutton", "press rightbutton", "press rightbutton", "press rightbutton");
        Assert.Equal("howtoplay16", page.sprite.name);
        Assert.Equal(new[] { "leftbutton" }, Shown("leftbutton", "rightbutton"));
        game.Run("press leftbutton", "press leftbutton");
        Assert.Equal("howtoplay8", page.sprite.name);
        Assert.Equal(new[] { "leftbutton", "rightbutton" }, Shown("leftbutton", "rightbutton"));
    }

    [Fact]
    public void QuitAsksFirst()
    {
        var game = Menu();
        // Before the dialog YesButton is hidden, so the press only prints "not on screen".
        Assert.Contains("not on screen", game.Run("press YesButton"));
        game.Run("press QuitButton");
        Assert.Equal(new[] { "YesButton", "NoButton" }, Shown("YesButton", "NoButton"));
        game.Run("press NoButton");
        Assert.Empty(Shown("YesButton", "NoButton"));
        // Session.Ended stays false after No and becomes true only after Yes.
        Assert.False(game.Session.Ended);
        game.Run("press QuitButton", "press YesButton");
        Assert.True(game.Session.Ended);
    }

    [Fact]
    public void ThunderFlashesTheLightAndTheMansion()
    {
        var game = Menu();
        Light light = Game.Get<Light>("Dynamic Light");
        SpriteRenderer mansion = Game.Get<SpriteRenderer>("mansion");
        var flashes = new System.Collections.Generic.List<float>();
        string log = "";
        for (int frame = 0; frame < 1500; frame++)
        {
            // A flash is counted on a frame where the light goes from 0 to above 0, and the
            // mansion sprite must be enabled at that moment.
            bool dark = light.intensity == 0;
            log += game.Run("wait 0.02");
            if (dark && light.intensity > 0)
            {
                flashes.Add(Time.time);
                Assert.True(mansion.enabled);
            }
        }
        // The first flash falls 2 to 5.1 seconds after the menu loads, the next 6 to 16.5 seconds
        // after the first.
        Assert.InRange(flashes[0] - (float)Engine.levelLoadTime, 2, 5.1f);
        Assert.InRange(flashes[1] - flashes[0], 5 + 1, 15 + 1.5f);
        Assert.Matches(@"\[sound\] Sounds/thunder[12]", log);
    }

    // A ghost made in the last frame.
    static GameObject NewGhost(Game game)
    {
        GameObject ghost = null;
        // Waits up to 30 seconds; the assignment inside the condition keeps the ghost found by the
        // last check.
        Assert.True(game.WaitFor(() => (ghost = Game.Find("Ghost(Clone)")) != null, 30));
        return ghost;
    }

    [Fact]
    public void GhostsVanishOrCrackWhenClicked()
    {
        var game = Menu();
        GameObject ghost = NewGhost(game);
        game.Run("wait 0.02");
        // The list is taken before the click, so afterwards exactly one of its entries compares as
        // null.
        var ghosts = Engine.objects.Where(o => o.GetComponent<GhostScript>()).ToList();
        // A click plays the crack sound, destroys only that ghost and leaves death particles
        // behind.
        string log = game.Run("click " + ghost.name);
        Assert.Contains("[sound] Sounds/crack", log);
        Assert.Single(ghosts, g => g == null);
        Assert.NotNull(Game.Find("EnemyDeathParticles(Clone)"));

        GameObject other = NewGhost(game);
        // An unclicked ghost still exists after 4.9 seconds and is gone by 5.1.
        game.Run("wait 4.9");
        Assert.True(other != null);
        game.Run("wait 0.2");
        Assert.True(other == null);
    }

    [Fact]
    public void OptionsSetTheVolumesAndFullScreen()
    {
        var game = Menu();
        var options = Game.Get<globaloptions>("GlobalOptions");
        // Index 0 is the source the BGM slider sets; SOUNDLIST names the others.
        AudioSource[] sounds = Game.Get<SoundManager>("GlobalOptions").soundcontainer;
        game.Run("press OptionButton", "slide BGM 30", "wait 0.1");
        Assert.Equal("30", Game.Find("BGM").transform.FindChild("VolumeText").GetComponent<Text>().text);
        // A slider value of 30 shows as "30" and gives a volume of 0.3, checked to three places.
        Assert.Equal(30, options.BGMVolume);
        Assert.Equal(0.3f, sounds[0].volume, 3);
        game.Run("slide SGX 20", "wait 0.1");
        Assert.Equal(20, options.SFXVolume);
        Assert.Equal(30, options.BGMVolume);
        Assert.Equal(0.2f, sounds[(int)SoundManager.SOUNDLIST.CRACK].volume, 3);
        // Mute turns music and effects off, moves both sliders to 0 and zeroes the stored volumes
        // and the crack sound.
        game.Run("toggle Mute on", "wait 0.1");
        Assert.Equal((false, false), (options.isMusicOn, options.isFXOn));
        Assert.Equal(0, Game.Get<Slider>("BGM").value);
        Assert.Equal(0, Game.Get<Slider>("SGX").value);
        Assert.Equal((0f, 0f), (options.BGMVolume, options.SFXVolume));
        Assert.Equal(0, sounds[(int)SoundManager.SOUNDLIST.CRACK].volume);
        game.Run("toggle FullScreen on", "wait 0.1");
        Assert.True(Screen.fullScreen);
    }

    [Fact]
    public void MenuMusicPlaysInTheMenu()
    {
        var game = new Game();
        // Carriage returns are removed so the two log lines match with a plain newline.
        Assert.Contains("[scene] mainmenu\n[sound] Sounds/menubgm", game.Run("wait 9.5").Replace("\r", ""));
        Assert.True(Game.Get<SoundManager>("GlobalOptions").soundcontainer[(int)SoundManager.SOUNDLIST.MAINMENUBGM].isPlaying);
    }
}
