/*
 * Checks the director's skill and pacing rules. Each case writes a profile, boots a scene through
 * Game, then reads back what the director rewrote into the profile or offered on the lesson map.
 * Entries builds the finishedLevels value, where every level carries the same pair of scores.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The director's rules, through the profile that LessonSelect reads and rewrites.</summary>
public class DirectorTests
{
    /// <summary>
    /// Each name becomes "name-scores-basics", joined by semicolons; for example,
    /// Entries("0.80,0.70", "A", "B") gives "A-0.80,0.70-basics;B-0.80,0.70-basics".
    /// </summary>
    static string Entries(string scores, params string[] names) => string.Join(";", names.Select(n => n + "-" + scores + "-basics"));

    [Fact]
    public void RankRisesAfterFiveGoodLevelsAtItAndFallsAfterThreePoorOnes()
    {
        // Four good beginner levels leave the rank at beginner, and the fifth raises it to novice.
        string[] beginner = { "DADPrint", "DADVariable", "DADComment", "MATCHTypes", "MATCHOperators" };
        using (Game game = new Game("LessonSelect", Game.Profile(Entries("0.80,0.70", beginner.Take(4).ToArray()))))
            Assert.Equal("beginner", game.Value("skill"));
        using (Game game = new Game("LessonSelect", Game.Profile(Entries("0.80,0.70", beginner))))
            Assert.Equal("novice", game.Value("skill"));
        // At novice, two poor levels keep the rank and a third drops it back to beginner.
        using (Game game = new Game("LessonSelect", Game.Profile(Entries("0.40,0.40", "DADLoop", "DADFunction"), "novice")))
            Assert.Equal("novice", game.Value("skill"));
        using (Game game = new Game("LessonSelect", Game.Profile(Entries("0.40,0.40", "DADLoop", "DADFunction", "MATCHLoops"), "novice")))
            Assert.Equal("beginner", game.Value("skill"));
        // A level file may have a space after the difficulty's colon.
        using (Game game = new Game("MainMenu", Game.Profile(Entries("0.80,0.70", beginner))))
        {
            string levels = Path.Combine(Application.streamingAssetsPath, "ModuleMaterial", "DragAndDrop.txt");
            // The edit goes into this run's own copy of the files, before PlayButton builds the
            // lesson map that reads them.
            File.WriteAllText(levels, File.ReadAllText(levels).Replace("difficulty:", "difficulty: "));
            game.Do("click PlayButton");
            Assert.Equal("novice", game.Value("skill"));
        }
    }

    [Fact]
    public void PacingFollowsTheDefaultTableThenTheLastFourScores()
    {
        // Each case gives the scores of four finished levels, the stored pacing, the session count
        // and the pacing that LessonSelect must leave in the profile.
        string[] four = { "DADPrint", "DADVariable", "MATCHTypes", "MATCHOperators" };
        (string scores, string pacing, int session, string expected)[] cases =
        {
            ("0.60,0.60", "stay", 3, "increase"),
            ("0.90,0.90", "stay", 4, "increase"),
            ("0.30,0.30", "stay", 4, "decrease"),
            ("0.90,0.90", "increase-fast", 4, "increase-fast"),
            ("0.60,0.90", "stay", 4, "stay"),
        };
        foreach (var c in cases)
        {
            using Game game = new Game("LessonSelect", Game.Profile(Entries(c.scores, four), "beginner", c.pacing, c.session));
            Assert.Equal(c.expected, game.Value("pacing"));
        }
    }

    [Fact]
    public void PlayedLevelsAreNotOfferedAgain()
    {
        string[] beginner = { "DADPrint", "DADVariable", "DADComment", "MATCHTypes", "MATCHOperators", "MATCHOutput" };
        using Game game = new Game("LessonSelect", Game.Profile(Entries("0.60,0.60", beginner)));
        // Both offered values have the form "file,name", so index 1 is the level name compared
        // with the played ones.
        string[] offered = { AIDirector.level1.Split(',')[1], AIDirector.level2.Split(',')[1] };
        Assert.NotEqual(offered[0], offered[1]);
        Assert.Empty(offered.Intersect(beginner));
        // The counter shows every entry of finishedLevels, here six.
        Assert.EndsWith("\"Levels finished: 6\"", game.Seen("FinishedText"));
    }

    [Fact]
    public void ALevelGoneFromTheFilesIsSkippedAndOnceAllArePlayedNoneIsOffered()
    {
        string[] all = { "DADPrint", "DADVariable", "DADComment", "DADLoop", "DADFunction", "DADList", "MATCHTypes", "MATCHOperators", "MATCHOutput", "MATCHLoops" };
        // The first run finishes only a level that no file holds, so a level must still be
        // offered. The second run finishes all ten, so Level1 must open no description.
        foreach ((string finished, bool offered) in new[] { ("DADGone-0.90,0.90-basics", true), (Entries("0.60,0.60", all), false) })
        {
            using Game game = new Game("MainMenu", Game.Profile(finished));
            // Do returns everything printed, so the check fails if any exception text appears
            // while loading the map.
            Assert.DoesNotContain("Exception", game.Do("click PlayButton"));
            game.Do("click Level1");
            Assert.Equal(offered, game.Seen("Popup/Level Description") != null);
        }
    }
}
