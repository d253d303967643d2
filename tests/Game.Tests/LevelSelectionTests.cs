/*
 * Checks the single-player level selection: which tabs open from the saved award.txt, how many
 * award keys each tab colours, what pressing a tab copies into globaloptions before the puzzle
 * scene loads, the random level's draws, and that each level's text resource fits its board.
 * Selection writes the given awards before the Game's Session starts, so the screen reads them;
 * when none are given the screen writes ten "none" lines itself.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelSelectionTests
{
    /// <summary>
    /// The colour of a selectable tab; locked tabs are Color.grey.
    /// </summary>
    static readonly Color Open = new Color(0.3f, 0.4f, 0.7f);

    /// <summary>
    /// The 9.5 second wait lets the splash end before the menu presses.
    /// </summary>
    static Game Selection(params string[] awards)
    {
        var game = new Game(false, awards);
        game.Run("wait 9.5", "press PlayButton", "press SingleButton");
        return game;
    }

    /// <summary>
    /// Names come in Engine.objects order, and the expected arrays in these tests rely on that
    /// order.
    /// </summary>
    static string[] Selectable() => Engine.objects.Where(o => o.GetComponent<leveltabinfo>() && o.GetComponent<leveltabinfo>().canselect).Select(o => o.name).ToArray();

    /// <summary>
    /// Counts how many of KeyAward1 to KeyAward3 under the tab are yellow: gold gives 3, silver 2,
    /// bronze 1 and none 0, as the next test shows.
    /// </summary>
    static int YellowKeys(string tab) =>
        Enumerable.Range(1, 3).Count(k => Game.Find(tab).transform.FindChild("KeyAward" + k).GetComponent<Image>().color.Equals(Color.yellow));

    [Fact]
    public void FirstVisitOpensOnlyLevelOne()
    {
        var game = Selection();
        Assert.Equal(Enumerable.Repeat("none", 10), File.ReadAllLines(Path.Combine(game.Data, "award.txt")));
        Assert.Equal(new[] { "Level1" }, Selectable());
        Assert.Equal(Open, Game.Get<Image>("Level1").color);
        Assert.Equal(Color.grey, Game.Get<Image>("Level2").color);
        Assert.Equal(Color.grey, Game.Get<Image>("RandomLevel").color);
        Assert.All(Enumerable.Range(1, 10), n => Assert.Equal(0, YellowKeys("Level" + n)));
        // Pressing locked tabs prints nothing and leaves the selection scene loaded.
        Assert.Equal("", game.Run("press Level2", "press RandomLevel"));
        Assert.Equal("levelselection", Application.loadedLevelName);
    }

    [Fact]
    public void SavedAwardsOpenTabsAndColourKeys()
    {
        // Awards on levels 1 to 3 open levels 2 to 4, and level 4's none opens nothing past it;
        // RandomLevel is open in this set, where level 10 has gold.
        Selection("gold", "silver", "bronze", "none", "none", "none", "none", "none", "none", "gold");
        Assert.Equal(new[] { "Level1", "Level2", "Level3", "Level4", "RandomLevel" }, Selectable());
        Assert.Equal(new[] { 3, 2, 1, 0 }, new[] { "Level1", "Level2", "Level3", "Level4" }.Select(YellowKeys));
        Assert.Equal(Open, Game.Get<Image>("RandomLevel").color);
    }

    [Fact]
    public void AnOpenTabLoadsItsLevel()
    {
        var game = Selection("gold", "gold", "none", "none", "none", "none", "none", "none", "none", "none");
        leveltabinfo tab = Game.Get<leveltabinfo>("Level3");
        var options = Game.Get<globaloptions>("GlobalOptions");
        // The ordered next-level lists, lvl1 to lvl10 and 1 to 10, are already filled at the
        // selection screen.
        Assert.Equal(Enumerable.Range(1, 10).Select(n => "lvl" + n), options.Nextlevelinfo);
        Assert.Equal(Enumerable.Range(1, 10), options.Nexttab_level);
        string log = game.Run("press Level3");
        // A press plays the press sound and the level music, then loads puzzlelevel.
        Assert.Matches(@"\[sound\] Sounds/Spooky_Level_Press\s+\[sound\] Sounds/bgm\s+\[scene\] puzzlelevel", log);
        // Every layout value, award threshold and event flag on the tab is copied into
        // globaloptions; goalnumber lands in goalslotnumber and level in tab_level.
        Assert.Equal((tab.leveldata, tab.playerstartslot, tab.emptyslotnumber, tab.goalnumber, tab.row, tab.column),
            (options.levelinfo, options.playerstartslot, options.emptyslotnumber, options.goalslotnumber, options.row, options.column));
        Assert.Equal((tab.goldaward, tab.silveraward, tab.level, tab.CurrentLevel), (options.comp_goldaward, options.comp_silveraward, options.tab_level, options.currentLevel));
        Assert.Equal((tab.event_fog, tab.event_missingdoor, tab.event_portal, tab.event_evilone),
            (options.event_fog, options.event_missingdoor, options.event_portal, options.event_evilone));

        // A fresh game checks that the back button returns to the main menu.
        game = Selection();
        Assert.Contains("[scene] mainmenu", game.Run("press BackButton"));
    }

    [Fact]
    public void RandomLevelDrawsDistinctSlotsAndEvents()
    {
        Selection(Enumerable.Repeat("gold", 10).ToArray());
        var selection = Game.Get<levelselection>("LevelSelection");
        var options = Game.Get<globaloptions>("GlobalOptions");
        // tab_level starts at 4 so the final check shows the random button sets it to 0.
        options.tab_level = 4;
        int fog = 0, draws = 600;
        for (int i = 0; i < draws; i++)
        {
            selection.TriggerRandomLevelButton(Game.Get<leveltabinfo>("RandomLevel"));
            // Each draw must give three different slots within 0 to 8, the cells of the 3 by 3
            // board checked after the loop.
            Assert.Equal(3, new[] { options.playerstartslot, options.emptyslotnumber, options.goalslotnumber }.Where(s => s >= 0 && s < 9).Distinct().Count());
            fog += options.event_fog ? 1 : 0;
        }
        Assert.Equal(("random", 3, 3, 0), (options.levelinfo, options.row, options.column, options.tab_level));
        // Fog is expected in a third of the draws: 200 of 600, accepted from 140 to 260.
        Assert.InRange(fog, draws / 3 - 60, draws / 3 + 60);
    }

    [Fact]
    public void EveryLevelFileFitsItsBoard()
    {
        Selection();
        foreach (leveltabinfo tab in Enumerable.Range(1, 10).Select(n => Game.Get<leveltabinfo>("Level" + n)))
        {
            // One line per room; empty entries, such as one after a trailing newline, are dropped.
            string[] rooms = ((TextAsset)Resources.Load(tab.leveldata)).text.Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
            // A board of row times column slots keeps one slot empty, so a 3 by 3 board has 8 room
            // lines.
            Assert.Equal(tab.row * tab.column - 1, rooms.Length);
            // Each line is four 0 or 1 flags, trimmed so a trailing carriage return does not fail
            // the pattern, and every room has at least one 1.
            Assert.All(rooms, r => Assert.Matches("^[01]{4}$", r.Trim()));
            Assert.All(rooms, r => Assert.Contains('1', r));
            // Start, empty and goal slots must differ and lie on the board; a slot past the board
            // is not counted, so the count falls below 3.
            Assert.Equal(3, new[] { tab.playerstartslot, tab.emptyslotnumber, tab.goalnumber }.Distinct().Count(s => s < tab.row * tab.column));
        }
    }
}
