/*
 * Rule tests for the carrom game, grouped by mode: classic two-player play, time trial, challenge
 * levels, setup screens and menus. Each test drives the game through command strings passed to
 * inherited helpers, then checks the active screen, UI text, which coin objects are active, and
 * values saved in PlayerPrefs. Tests that depend on saved data clear PlayerPrefs and seed their
 * keys before calling Restart, so the game starts from a known state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules and branches the jobs rest on, grouped by part.
public class ClassicRuleTests : GameTest
{
    [Fact]
    public void PocketedStrikerPassesTheTurnAndReturnsTheShootersFirstCoin()
    {
        StartClassic();
        Shoot(5, 3);
        // Pocketing a coin is expected to keep the turn, so no turn-change notification appears
        // yet.
        Assert.DoesNotContain("to Play", Output);
        Do("setPowerOnStrikeBtn", "foul", "wait 6");
        Assert.Contains("notification: FOUL!\\nStriker Pocketed", Output);
        Assert.Contains("notification: Bob to Play", Output);
        // Of the two pocketed coins, coin 3 is expected back on the board and coin 5 is expected
        // to stay off it.
        Assert.True(Find("ballsParent/3").activeSelf);
        Assert.False(Find("ballsParent/5").activeSelf);
    }

    [Fact]
    public void QueenWaitsForCoverAndReturnsWhenTheTurnPassesUncovered()
    {
        StartClassic();
        // Coin 19 is the queen; potting it alone asks for cover without passing the turn.
        Shoot(19);
        Assert.Contains("notification: Queen needs cover.", Output);
        Assert.DoesNotContain("to Play", Output);
        Assert.False(Find("ballsParent/19").activeSelf);
        // An empty shot passes the turn to Bob, and the uncovered queen returns to the board.
        Shoot();
        Assert.Contains("notification: Bob to Play", Output);
        Assert.True(Find("ballsParent/19").activeSelf);
        // Bob pots the queen and then coin 10, which covers it, so the queen stays off after his
        // next shot.
        Shoot(19);
        Shoot(10);
        Assert.Contains("notification: Queen covered by Bob", Output);
        Shoot();
        Assert.False(Find("ballsParent/19").activeSelf);
    }

    [Fact]
    public void NineCoinsWithTheQueenOnTheBoardGiveTheMatchToTheOtherPlayer()
    {
        StartClassic();
        // Nine coins are potted while the queen is still on the board, which is expected to end
        // the match.
        Shoot(1, 2, 3, 4, 5, 6, 7, 8, 9);
        Do("wait 3");
        Assert.Equal("GameOver", Screen);
        // The winner marker is expected to sit under the object named 1.
        Assert.Equal("1", FindUnder("Canvas/GameOver", "WinnerParent").parent.name);
    }

    [Fact]
    public void SecondPlayerSlidesTheStrikerAlongTheFarBaseline()
    {
        StartClassic();
        Shoot();
        // A 3000-pixel move is far past the baseline's reach, so the striker stops at its limit: z
        // 9.5 and an x magnitude of 8.4.
        Do("press golaTouchTrigger", "move 3000 -40", "release");
        Assert.Equal(9.5f, Find("striker").transform.position.z);
        Assert.Equal(8.4f, Mathf.Abs(Find("striker").transform.position.x));
    }
}

public class TimeTrialRuleTests : GameTest
{
    /// <summary>
    /// Parses the clock text "m:ss" into whole seconds; for example "2:05" gives 2*60+5 = 125. Text
    /// without a colon or digits makes int.Parse or the index throw.
    /// </summary>
    static int Clock()
    {
        string[] parts = TextOf("Canvas/InGame/RightSideText").Split(':');
        return int.Parse(parts[0]) * 60 + int.Parse(parts[1]);
    }

    // Measured over one frame, away from the moment the shown second changes.
    int ClockChangeAfter(string command)
    {
        // Steps frames until the fraction of Time.time lies between 0.3 and 0.6; a 0.0167 s step
        // from there stays under 0.62.
        while (Time.time % 1f < 0.3f || Time.time % 1f > 0.6f)
        {
            host.RunFrames(1);
        }
        int before = Clock();
        Do(command, "wait 0.0167");
        // Positive means seconds were added, negative means seconds were taken.
        return Clock() - before;
    }

    [Fact]
    public void MultiplierFollowsTheStreakAndNeverFallsUnderOne()
    {
        StartSolo(2);
        string multiplier = "Canvas/InGame/GuiScoreDisplay/MultiplierText";
        Shoot(1, 2, 3);
        Assert.Equal("x1", TextOf(multiplier));
        // Three coins at x1 score 750, so each coin is worth 250.
        Assert.Equal("750", TextOf("Canvas/InGame/GuiScoreDisplay"));
        Shoot();
        Assert.Equal("x2.5", TextOf(multiplier));
        Do("setPowerOnStrikeBtn", "pot 4");
        // One coin at x2.5 adds 1375 - 750 = 625, which is 250 * 2.5.
        Assert.Equal("1375", TextOf("Canvas/InGame/GuiScoreDisplay"));
        Do("wait 6");
        Shoot();
        Assert.Equal("x3", TextOf(multiplier));
        // Five empty shots in a row are expected to bring the multiplier down from x3 and stop it
        // at x1.
        for (int turn = 0; turn < 5; turn++)
        {
            Shoot();
        }
        Assert.Equal("x1", TextOf(multiplier));
    }

    [Fact]
    public void PotAddsTenSecondsLessTheRackAtLeastOneAndAFoulCostsThirty()
    {
        StartSolo(2);
        Do("setPowerOnStrikeBtn");
        // The first pot adds 10 seconds and a foul takes away 30.
        Assert.Equal(10, ClockChangeAfter("pot 1"));
        Assert.Equal(-30, ClockChangeAfter("foul"));
        Do("wait 6");
        // Each shot pots every coin from 1 to 19 that is still active, clearing one rack per pass.
        for (int rack = 0; rack < 10; rack++)
        {
            Shoot(Enumerable.Range(1, 19).Where(coin => Find("ballsParent/" + coin).activeSelf).ToArray());
        }
        Do("setPowerOnStrikeBtn");
        // After ten cleared racks, ten minus the rack count would not be positive, so the bonus is
        // held at the 1-second floor.
        Assert.Equal(1, ClockChangeAfter("pot 1"));
    }

    [Fact]
    public void LowerScoreKeepsTheSavedBest()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("ttBestScore", 1000);
        Restart("setGameMode 2", "setModeType 2", "switchScreen EnterNameSolo", "wait 1");
        Play("startNewGame");
        Do("setPowerOnStrikeBtn", "pot 1");
        // Nine fouls cost 9 * 30 = 270 seconds and are meant to run the clock out.
        for (int i = 0; i < 9; i++)
        {
            Do("foul");
        }
        Do("wait 4");
        Assert.Equal("GameOverSolo", Screen);
        // The score from one pot stays under the seeded 1000, so both the screen and the saved key
        // keep 1000.
        Assert.Equal("BEST SCORE: 1000", TextOf("Canvas/GameOverSolo/Bg/Group/ScoreBestText"));
        Assert.Equal(1000, PlayerPrefs.GetInt("ttBestScore"));
    }
}

public class ChallengeRuleTests : GameTest
{
    /// <summary>
    /// Clears every saved key, then seeds the challenge progress, so only savedProgress affects the
    /// level select.
    /// </summary>
    void StartLevel(int savedProgress, int level)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("curChallengeLevel", savedProgress);
        Restart("goToChallengeSelect", "wait 1");
        Play("level " + level);
    }

    [Fact]
    public void ReplayedEarlierLevelNeverLowersTheProgress()
    {
        StartLevel(3, 1);
        // Level 1 reads row 0 of the layout arrays; its black coins are numbered from 10, one for
        // each entry in normalPos[0].
        Do(Enumerable.Range(10, challengeArrays.normalPos[0].Length).Select(coin => "pot " + coin).ToArray());
        Do("wait 1");
        Assert.Equal("LEVEL COMPLETED", TextOf("Canvas/GameOverSolo/Bg/Group/ScoreText"));
        // Finishing level 1 while the saved progress is 3 must leave the progress at 3.
        Assert.Equal(3, PlayerPrefs.GetInt("curChallengeLevel"));
    }

    [Fact]
    public void WhiteCoinOrStrikerFailsTheLevel()
    {
        StartLevel(1, 2);
        // On level 2, white coin 1 is expected at the first position in enemyPos[1].
        Assert.Equal(challengeArrays.enemyPos[1][0], Flat(Find("ballsParent/1").transform.position));
        // Potting a white coin fails the level and leaves the saved progress at 1.
        Do("pot 1", "wait 1");
        Assert.Equal("LEVEL FAILED", TextOf("Canvas/GameOverSolo/Bg/Group/ScoreText"));
        Assert.Equal(1, PlayerPrefs.GetInt("curChallengeLevel"));

        Play("onClickPlayAgainBtn");
        // On the replay, a foul with the striker fails the level in the same way.
        Do("setPowerOnStrikeBtn", "foul", "wait 4");
        Assert.Equal("GameOverSolo", Screen);
        Assert.Equal("LEVEL FAILED", TextOf("Canvas/GameOverSolo/Bg/Group/ScoreText"));
    }

    [Fact]
    public void RackDoesNotTurnInAChallenge()
    {
        StartLevel(0, 1);
        // A drag on the rack trigger is expected to leave the coin parent's y rotation at 0.
        Do("press rackRotateTouchTrigger", "move 150 0", "release");
        Assert.Equal(0f, Find("ballsParent").transform.eulerAngles.y);
    }

    [Fact]
    public void LastLevelLaysOutItsBlackAndWhiteCoins()
    {
        StartLevel(29, 30);
        Vector2[] blacks = challengeArrays.normalPos[29];
        Vector2[] whites = challengeArrays.enemyPos[29];
        // Black coins are numbered from 10 and white coins from 1, and each must sit at its
        // level-30 position in array order.
        Assert.Equal(blacks, Enumerable.Range(10, blacks.Length).Select(coin => Flat(Find("ballsParent/" + coin).transform.position)));
        Assert.Equal(whites, Enumerable.Range(1, whites.Length).Select(coin => Flat(Find("ballsParent/" + coin).transform.position)));
        // The count of active coins must equal the two lists combined, so no other coin remains on
        // the board.
        Assert.Equal(blacks.Length + whites.Length, Enumerable.Range(1, 19).Count(coin => Find("ballsParent/" + coin).activeSelf));
    }
}

public class SetUpRuleTests : GameTest
{
    // A first match between two players, with the control chosen before it.
    void StartFirstMatchWithControl(int control)
    {
        // The control choice is sent before the match starts, then a tap and a 6-second wait let
        // play begin.
        Start("setGameMode 0", "setModeType 1", "switchScreen EnterName", "wait 1", "startNewGame", "wait 1",
            "onClickSelControlBtns " + control, "onClickSelControlContinue", "wait 1", "tap", "wait 6");
    }

    [Fact]
    public void EmptyNameBlocksASoloStart()
    {
        // The typed text is blank, so the field holds no visible name.
        Start("setGameMode 3", "setModeType 2", "switchScreen EnterNameSolo", "wait 1", "type Canvas/EnterNameSolo/BG/Group/NamePlayer1  ", "startNewGame", "wait 1");
        Assert.Equal("MessageBox", Screen);
        Assert.Contains("Canvas/MessageBox/Text: Please enter the player name.", Output);
    }

    [Fact]
    public void AvatarTenAndSoloModeMayShareTheOpponentsAvatar()
    {
        // Player 2 takes avatar 10 first, and player 1 is still allowed to pick it and return to
        // the name screen.
        Start("setModeType 1", "switchScreen EnterName", "wait 1", "goToSelectAvatar 1", "wait 1", "onAvatarSelected 10", "wait 1", "goToSelectAvatar 0", "wait 1", "onAvatarSelected 10", "wait 1");
        Assert.Equal("EnterName", Screen);
        Assert.Equal(10, mainScript.chosenAvatar[0]);

        Start("setModeType 2", "switchScreen EnterNameSolo", "wait 1", "goToSelectAvatar 0", "wait 1");
        // In solo mode, player 1 may pick the avatar already held by player 2.
        Do("onAvatarSelected " + mainScript.chosenAvatar[1], "wait 1");
        Assert.Equal("EnterNameSolo", Screen);
        Assert.Equal(mainScript.chosenAvatar[1], mainScript.chosenAvatar[0]);
    }

    [Fact]
    public void DefaultNameFollowsTheNewAvatarButATypedOneStays()
    {
        Start("setModeType 1", "switchScreen EnterName", "wait 1");
        // Picks the first avatar from 0 to 9 that neither player holds; the list of default names
        // is indexed by that avatar.
        int free = Enumerable.Range(0, 10).First(a => a != mainScript.chosenAvatar[0] && a != mainScript.chosenAvatar[1]);
        Do("goToSelectAvatar 0", "wait 1", "onAvatarSelected " + free, "wait 1");
        Assert.Equal(new[] { "Alice", "Jack", "Emily", "David", "Anna", "James", "Ashley", "Will", "Jennifer", "Adam" }[free], Find("Canvas/EnterName/NamePlayer1").GetComponent<UnityEngine.UI.InputField>().text);
        // Once a name is typed, a later avatar change keeps it, and the solo name field shows the
        // same text.
        Do("type Canvas/EnterName/NamePlayer1 Zoe", "goToSelectAvatar 0", "wait 1", "onAvatarSelected 10", "wait 1");
        Assert.Equal("Zoe", Find("Canvas/EnterName/NamePlayer1").GetComponent<UnityEngine.UI.InputField>().text);
        Assert.Equal("Zoe", Find("Canvas/EnterNameSolo/BG/Group/NamePlayer1").GetComponent<UnityEngine.UI.InputField>().text);
    }

    [Theory]
    [InlineData("onSensitivitySliderValueChange 1.08", "sensitivityValue")]
    [InlineData("onSensitivitySliderValueChange 0.92", "sensitivityValue")]
    [InlineData("onPowderAmountSliderValueChange 0.0016", "powderAmountVal")]
    [InlineData("onPowderAmountSliderValueChange -0.0016", "powderAmountVal")]
    public void SliderAtTheEdgeOfItsSnapKeepsItsValue(string slider, string savedKey)
    {
        Start("goToSettings", "wait 1", slider, "key Escape");
        // Parsing with the invariant culture reads the decimal point the same way under any
        // locale; the fallback of 0f would only show up if the key were never saved.
        Assert.Equal(float.Parse(slider.Split(' ')[1], System.Globalization.CultureInfo.InvariantCulture), PlayerPrefs.GetFloat(savedKey, 0f));
    }

    [Fact]
    public void PowerFlickFiresOnTheWayBackNotWhenReleasedAtItsPeak()
    {
        StartFirstMatchWithControl(1);
        Assert.True(Find("Canvas/InGame/PowerMeters/Parent/PowerFlick").activeSelf);
        Assert.False(Find("Canvas/InGame/PowerMeters/Parent/SetPower").activeSelf);
        // The power rises to 0.8 and is released at its peak, which must not fire the striker.
        Do("powerFlickOnPointerDown", "setStrikePowerVal_PowerFlick 0.8", "powerFlickOnPointerUp");
        Assert.Equal(0f, StrikerVelocity.magnitude);
        // Dropping from 0.8 to 0.3 before release fires the striker at a speed of 72, checked to
        // two decimals.
        Do("powerFlickOnPointerDown", "setStrikePowerVal_PowerFlick 0.8", "setStrikePowerVal_PowerFlick 0.3", "powerFlickOnPointerUp");
        Assert.Equal(72f, StrikerVelocity.magnitude, 2);
    }

    [Fact]
    public void HitWithCueFiresOnTheWayBackNotWhenReleasedAtItsPeak()
    {
        StartFirstMatchWithControl(2);
        // Pulling the cue back and releasing it must not fire the striker.
        Do("press cueParent/cueObj", "move 0 -60", "release");
        Assert.Equal(0f, StrikerVelocity.magnitude);
        // Pulling back and then pushing forward fires the striker within 0.1 degrees of the cue's
        // forward direction.
        Do("press cueParent/cueObj", "move 0 -60", "move 0 60");
        Assert.True(StrikerVelocity.magnitude > 0f);
        Assert.True(Vector3.Angle(Find("cueParent").transform.forward, StrikerVelocity) < 0.1f);
    }

    [Fact]
    public void LeftHandedPlayerGetsTheMetersOnTheLeft()
    {
        // Hand mode 0 is chosen in settings before the match starts.
        Start("goToSettings", "wait 1", "onClickHandModeSelect 0", "key Escape", "wait 1", "setGameMode 0", "setModeType 1", "switchScreen EnterName", "wait 1");
        Play("startNewGame");
        // The power meters are anchored to the left edge at about x 130.
        Assert.Equal(130f, Find("Canvas/InGame/PowerMeters").GetComponent<RectTransform>().anchoredPosition.x, 1);
        Assert.Equal(0f, Find("Canvas/InGame/PowerMeters").GetComponent<RectTransform>().anchorMin.x);
    }
}

public class MenuRuleTests : GameTest
{
    [Fact]
    public void MessageBoxCancelReturnsToTheScreenBefore()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("totalGamesPlayed", 4);
        // Escape cancels the reset prompt, so the count of 4 stays both saved and shown.
        Restart("switchScreen Stats", "wait 1", "askResetStats", "wait 1", "key Escape", "wait 1");
        Assert.Equal("Stats", Screen);
        Assert.Equal(4, PlayerPrefs.GetInt("totalGamesPlayed"));
        Assert.Equal("4", TextOf("Canvas/Stats/GamesPlayed"));
    }

    [Theory]
    [InlineData("switchScreen About", "MainMenu")]
    [InlineData("switchScreen Rules", "MainMenu")]
    [InlineData("goToChallengeSelect", "MainMenu")]
    [InlineData("setModeType 2;switchScreen EnterNameSolo", "MainMenu")]
    [InlineData("setModeType 1;switchScreen EnterName;wait 1;goToIndivisualControlSelection", "EnterName")]
    [InlineData("setModeType 2;switchScreen EnterNameSolo;wait 1;goToSelectAvatar 0", "EnterNameSolo")]
    [InlineData("setModeType 1;switchScreen EnterName;wait 1;goToStrikerSelect", "EnterName")]
    public void BackKeyGoesWhereTheScreenLeadsBack(string open, string back)
    {
        // The open string is split on semicolons into separate commands, so one InlineData row can
        // hold a whole route.
        Start(open.Split(';'));
        Do("wait 1", "key Escape", "wait 1");
        Assert.Equal(back, Screen);
    }
}
