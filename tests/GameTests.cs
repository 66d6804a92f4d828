/*
 * Plays scenes end to end. Each case boots a scene through Game and sends click, drag, wait,
 * hover, pick and type commands. It then checks the printed output for scene switches, sounds and
 * URLs, the look lines, and the values written to the profile file. Look lines read as "name (x,
 * y)" followed by quoted text or a color, which Seen and At pick apart.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// The color that look prints for a hovered lesson and its children.
    /// </summary>
    const string Gray = "RGBA(0.5, 0.5, 0.5, 1)";

    [Fact]
    public void MainMenuClearsSessionCountsResetsThePlayerPlaysAndExits()
    {
        string played = Game.Profile("DADPrint-0.90,0.90-output,basics", "novice", "increase", 1);
        // A second profile with the same played state shows that booting MainMenu clears the
        // session count of every profile, not only the current player's.
        using (Game game = new Game("MainMenu", played, otherProfile: played.Replace("player:test", "player:other")))
        {
            Assert.Equal("0", game.Value("sessionFinishedLevelCount"));
            Assert.Contains("sessionFinishedLevelCount:0", File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Profiles", "other.txt")));

            game.Do("click ResetButton");
            // After a reset the file must match the default Profile() output byte for byte, and
            // the button stays disabled.
            Assert.Equal(Game.Profile(), File.ReadAllText(game.ProfilePath));
            Assert.Equal("ResetButton (0, 0) not interactable", game.Seen("ResetButton"));

            Assert.Contains("Scene: LessonSelect", game.Do("click PlayButton"));
        }
        using (Game game = new Game("MainMenu"))
        {
            // ExitButton is the one command here whose Run result is false.
            Assert.False(Program.Run("click ExitButton"));
        }
    }

    [Fact]
    public void LessonMapOffersTwoBeginnerLevelsDescribesThemAndOpensThem()
    {
        using (Game game = new Game("LessonSelect"))
        {
            Assert.EndsWith("\"Levels finished: 0\"", game.Seen("FinishedText"));
            // Both offered levels must differ and both must come from blocks marked beginner.
            Assert.NotEqual(AIDirector.level1, AIDirector.level2);
            Assert.Contains("difficulty:beginner", Block(AIDirector.level1));
            string[] level = AIDirector.level2.Split(',');
            string block = Block(AIDirector.level2);
            Assert.Contains("difficulty:beginner", block);

            // Level3 opens no description in a fresh game.
            game.Do("click Level3");
            Assert.Null(game.Seen("Popup/Level Description"));
            game.Do("click Level2");
            // The description lists the block's tags with a space added after each comma.
            string tags = Regex.Match(block, "tags:(.*)").Groups[1].Value.Replace(",", ", ");
            Assert.Equal("Popup/Level Description (0, -1) \"This level is beginner difficulty and the subject matter is: \\n" + tags + "\"", game.Seen("Popup/Level Description"));

            // The scene name is the level's file name without ".txt".
            Assert.Contains("Scene: " + level[0].Replace(".txt", ""), game.Do("click ContinueButton"));
            Assert.Contains(Regex.Match(block, "questionText:(.*)").Groups[1].Value, game.Seen("QuestionText"));
        }
        using (Game game = new Game("LessonSelect"))
        {
            game.Do("click MenuButton");
            Assert.NotNull(game.Seen("Menu/ExitGameButton"));
            game.Do("click CloseMenuButton");
            Assert.Null(game.Seen("Menu/ExitGameButton"));
            game.Do("click MenuButton");
            Assert.Contains("Scene: MainMenu", game.Do("click ExitGameButton"));
        }
    }

    /// <summary>
    /// Splits "file,name" and unpacks that level's block from ModuleMaterial.
    /// </summary>
    static string Block(string level) => DataPacker.unpackData("ModuleMaterial", level.Split(',')[0], level.Split(',')[1]);

    [Fact]
    public void DragAndDropHintsAWrongPieceAndScoresTheRightOne()
    {
        using Game game = new Game("DragAndDrop", Game.Profile("MATCHTypes-1.00,1.00-types,basics"), "DragAndDrop.txt,DADPrint");
        Assert.Equal("SlotText (0, 5) \"_____(\"Hello\")\"", game.Seen("SlotText"));

        // A wrong piece shows its hint and leaves the slot blank.
        game.Do("drag Textblock2 Slot");
        Assert.Equal("WrongHelp (0, -3) \"HINT: input reads text that the user types\"", game.Seen("WrongHelp"));
        Assert.Equal("Textblock2/Text (-6, -8) \"input\"", game.Seen("Textblock2/Text"));

        // The right piece comes after a 29.5 second wait and one wrong drop. The new entry is
        // appended after the existing one, with this level's tags, and the session count becomes
        // 1.
        game.Do("wait 29.5", "drag Textblock1 Slot");
        Assert.Equal("SlotText (0, 5) \"print(\"Hello\")\"", game.Seen("SlotText"));
        Assert.NotNull(game.Seen("Correct"));
        Assert.Null(game.Seen("WrongHelp"));
        Assert.Equal("MATCHTypes-1.00,1.00-types,basics;DADPrint-0.75,0.50-output,basics", game.Value("finishedLevels"));
        Assert.Equal("1", game.Value("sessionFinishedLevelCount"));

        // The return to the lesson map comes between 2.9 and 3.1 seconds after solving.
        Assert.DoesNotContain("Scene:", game.Do("wait 2.9"));
        Assert.Contains("Scene: LessonSelect", game.Do("wait 0.2"));
        Assert.EndsWith("\"Levels finished: 2\"", game.Seen("FinishedText"));
    }

    [Fact]
    public void MatchingIsSolvedOnlyWhenEveryPairIsRight()
    {
        using Game game = new Game("Matching", null, "Matching.txt,MATCHOperators");
        // Only three slot pairs and six buttons are set up.
        Assert.Null(game.Seen("Slot3"));
        Assert.Null(game.Seen("Button6/Text"));
        // The slots each left slot is paired with, as the drawn lines show.
        string[] right = Enumerable.Range(0, 3)
            .Select(i => "Slot" + GameObject.Find("Slot" + i).GetComponent<MatchingSlot>().matchNum).ToArray();
        // One drawn line per button gives six.
        Assert.Equal(6, game.Do("look").Split('\n').Count(l => l.StartsWith("Line from")));

        // Each pair of drags fills a left slot and its partner; only the third pair is right.
        Assert.Contains("Sound: wrong", game.Do("drag Button1 Slot0", "drag Button2 " + right[0]));
        Assert.Contains("Sound: wrong", game.Do("drag Button4 Slot1", "drag Button5 " + right[1]));
        Assert.Contains("Sound: correct", game.Do("drag Button0 Slot2", "drag Button3 " + right[2]));
        // A partly right board neither finishes the level nor writes a score.
        Assert.Null(game.Seen("Correct"));
        Assert.Equal("", game.Value("finishedLevels"));

        // Fixing the first pair and then the second completes the board.
        Assert.Contains("Sound: correct", game.Do("drag Button4 " + right[0]));
        Assert.Null(game.Seen("Correct"));
        game.Do("drag Button2 Slot1");
        Assert.NotNull(game.Seen("Correct"));
        // The second score is fixed at 0.33, and only the first score's format is checked.
        Assert.Matches(@"^MATCHOperators-\d\.\d\d,0\.33-operators,basics$", game.Value("finishedLevels"));
    }

    [Fact]
    public void PauseStopsTheCountdownAndHelpOpensTheLevelsUrl()
    {
        using (Game game = new Game("DragAndDrop", null, "DragAndDrop.txt,DADVariable"))
        {
            game.Do("click HelpButton");
            // Game clears helpUrl, so the URL button reports an empty URL.
            Assert.Contains("URL was Empty", game.Do("click URLButton"));
            game.Do("click HelpResumeButton", "drag Textblock1 Slot", "click PauseButton");
            Assert.NotNull(game.Seen("PauseMenu/ResumeButton"));
            // While paused, five seconds pass without the level closing; after resuming, 3.1
            // seconds are enough.
            Assert.DoesNotContain("Scene:", game.Do("wait 5"));
            game.Do("click ResumeButton");
            Assert.Contains("Scene: LessonSelect", game.Do("wait 3.1"));
        }
        using (Game game = new Game("DragAndDrop", null, "DragAndDrop.txt,DADPrint"))
        {
            Assert.Contains("Open URL: https://docs.python.org/3/library/functions.html#print", game.Do("click HelpButton", "click URLButton"));
            game.Do("click HelpResumeButton", "click PauseButton");
            // Leaving from the pause menu must set timeScale back to 1.
            Assert.Contains("Scene: LessonSelect", game.Do("click ExitLevelButton"));
            Assert.Equal(1f, Time.timeScale);
        }
    }

    [Fact]
    public void HoveringALessonGraysItAndItsChildrenUntilTheMouseLeaves()
    {
        using Game game = new Game("LessonSelect");
        // The unhovered lines are kept so that moving away can be checked against them.
        string level = game.Seen("Level1"), flag = game.Seen("Level1/Level1Flag");
        game.Do("hover Level1");
        Assert.EndsWith(Gray, game.Seen("Level1"));
        Assert.EndsWith(Gray, game.Seen("Level1/Level1Flag"));
        game.Do("hover Level2");
        Assert.Equal(level, game.Seen("Level1"));
        Assert.Equal(flag, game.Seen("Level1/Level1Flag"));
        Assert.EndsWith(Gray, game.Seen("Level2"));
    }

    [Fact]
    public void PathDotsLieBetweenThePlayerAndEachLesson()
    {
        using Game game = new Game("LessonSelect");
        Vector2 player = At(game.Seen("Player"));
        Vector2[] lessons = { At(game.Seen("Level1")), At(game.Seen("Level2")), At(game.Seen("Level3")) };
        Vector2[] dots = game.Do("look").Split('\n').Where(l => l.StartsWith("Sphere")).Select(At).ToArray();

        foreach (Vector2 lesson in lessons)
        {
            // The cast truncates first and the division is integer, so a distance of 9.3 gives 9 /
            // 2 = 4, minus 1 = 3 dots. A distance of 4 gives 2, which is raised to 3, leaving 2
            // dots.
            int expected = Math.Max(3, (int)Vector2.Distance(player, lesson) / 2) - 1;
            // A dot belongs to a lesson when it lies on the straight segment within 0.05 and sits
            // more than 0.5 from both ends.
            Assert.Equal(expected, dots.Count(d => Math.Abs(Vector2.Distance(player, d) + Vector2.Distance(d, lesson) - Vector2.Distance(player, lesson)) < 0.05f
                && Vector2.Distance(d, player) > 0.5f && Vector2.Distance(d, lesson) > 0.5f));
        }
        // The total rules out stray dots that belong to no path.
        Assert.Equal(lessons.Sum(l => Math.Max(3, (int)Vector2.Distance(player, l) / 2) - 1), dots.Length);
    }

    static Vector2 At(string seen)
    {
        // Takes the first "(x, y)" pair of a look line, where either number may be negative.
        Match m = Regex.Match(seen, @"\((-?[\d.]+), (-?[\d.]+)\)");
        return new Vector2(float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value));
    }

    [Fact]
    public void DropdownSampleShowsThePickedValuesOrAsksForASelection()
    {
        using Game game = new Game("Samples");
        game.Do("click SelectButton");
        // With nothing picked, Select asks for a selection instead of showing values.
        Assert.Equal("SampleText (0, 7) \"Error: Please make a selection\"", game.Seen("SampleText"));
        game.Do("pick Dropdown 1", "pick PlaceholderDropdown 2", "click SelectButton");
        Assert.Equal("SampleText (0, 7) \"Selected values:\\n1 - 2\"", game.Seen("SampleText"));
    }

    [Fact]
    public void ValidatorsKeepDigitsAndFormatPhoneNumbers()
    {
        using Game game = new Game("Samples");
        // Letters, dashes and spaces are dropped, keeping only the digits.
        game.Do("type DigitField 1a2-3 4");
        Assert.Equal("DigitField (-6, -6) \"1234\"", game.Seen("DigitField"));
        // The later extra 5 leaves the formatted ten-digit number unchanged.
        game.Do("type PhoneField 123x4567890", "type PhoneField 5");
        Assert.Equal("PhoneField (6, -6) \"(123) 456-7890\"", game.Seen("PhoneField"));
    }
}
