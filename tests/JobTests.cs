/*
 * Checks the game job by job by driving it through the host with the text commands that stand for
 * a player's input, then reading back the current screen, the texts and sprites of named objects,
 * the saved PlayerPrefs values and the lines the host writes to its output. Every test opens with
 * Start, a helper built on it, or an explicit PlayerPrefs.DeleteAll, so no test sees values
 * another one saved. Restart is used wherever a check needs saved values to survive a new launch.
 * The waits between commands let screen transitions and animations finish before a check.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test for each job of the game.
public class JobTests : GameTest
{
    /// <summary>
    /// Every screen under Canvas whose active flag is checked at launch. MoreGames and RateGameMsg
    /// are not among them, because they open over a screen without changing it.
    /// </summary>
    static readonly string[] screens = { "MainMenu", "ModeTypeSelect", "EnterName", "EnterNameSolo", "SelectChallenge", "SelectAvatar", "SelectStriker", "SelectCue", "About", "Settings", "SelectControl", "Stats", "InGame", "Pause", "GameOver", "GameOverSolo", "MessageBox", "Help", "Rules" };
    /// <summary>
    /// Indexed by chosenAvatar, so the launch check also fails if a default avatar index is 10 or
    /// more, although avatar 10 can be chosen later.
    /// </summary>
    static readonly string[] avatarNames = { "Alice", "Jack", "Emily", "David", "Anna", "James", "Ashley", "Will", "Jennifer", "Adam" };

    [Fact]
    public void LaunchToTheMainMenu()
    {
        Start();
        Assert.StartsWith("screen: MainMenu", Output);
        Assert.Equal(new[] { "MainMenu" }, screens.Where(s => Find("Canvas/" + s).activeSelf));
        // On the first launch after DeleteAll the counter goes from missing to 1; Restart below
        // expects 2.
        Assert.Equal(1, PlayerPrefs.GetInt("startupCounter"));
        Assert.NotEqual(mainScript.chosenAvatar[0], mainScript.chosenAvatar[1]);
        Assert.Equal(avatarNames[mainScript.chosenAvatar[0]], Find("Canvas/EnterName/NamePlayer1").GetComponent<InputField>().text);
        Assert.Equal(avatarNames[mainScript.chosenAvatar[1]], Find("Canvas/EnterName/NamePlayer2").GetComponent<InputField>().text);

        // Changes one value of each kind (name, avatar 10, cue 2 of player 0, striker 7, guide
        // type), then leaves each screen with Escape, so that everything is written to PlayerPrefs
        // before the Restart reads it back.
        Do("setModeType 1", "switchScreen EnterName", "wait 1", "type Canvas/EnterName/NamePlayer1 Ann", "goToSelectAvatar 0", "wait 1", "onAvatarSelected 10", "wait 1",
            "goToSelectCue 0", "onCueSelected 2", "goToStrikerSelect", "onStrikerSelected 7", "goToSelectAvatar 1", "wait 1", "key Escape",
            "goToSettings", "wait 1", "onClickGuideSelection", "key Escape");
        Restart();
        Assert.Equal(2, PlayerPrefs.GetInt("startupCounter"));
        Assert.Equal("Ann", Find("Canvas/EnterName/NamePlayer1").GetComponent<InputField>().text);
        Assert.Equal(10, mainScript.chosenAvatar[0]);
        Assert.Equal("Avatars/10", Find("Canvas/EnterName/AvatarPlayer1").GetComponent<Image>().sprite.name);
        Assert.True(Find("Canvas/EnterName/SelectStrikerBtn/Strikers/7").activeSelf);
        Do("goToSelectCue 0");
        Assert.Equal("2", FindUnder("Canvas/SelectCue", "Selected").parent.name);
        // A single click moves the guide from the default TYPE 1 to TYPE 2.
        Assert.Equal("TYPE 2", TextOf("Canvas/Settings/BG/Group0/GuideBtn/Text"));
    }

    [Fact]
    public void MenuNavigationAndTheBackKey()
    {
        Start("wait 1", "switchScreen Settings");
        // One frame after the switch the old screen is still current while the GUI animates; the
        // new one only takes over after the following wait.
        host.RunFrames(1);
        Assert.Equal("MainMenu", Screen);
        Assert.True(mainScript.bAnimateGui);
        Do("wait 1");
        Assert.Equal("Settings", Screen);
        Do("key Escape", "wait 1");
        Assert.Equal("MainMenu", Screen);
        Do("setModeType 1", "switchScreen EnterName", "wait 1", "key Escape", "wait 1");
        // Back from EnterName goes to ModeTypeSelect, not straight to MainMenu.
        Assert.Equal("ModeTypeSelect", Screen);

        // Two more backs: ModeTypeSelect to MainMenu, then MainMenu asks whether to close the
        // game.
        Do("key Escape", "wait 1", "key Escape", "wait 1");
        Assert.Equal("MessageBox", Screen);
        Assert.Contains("Canvas/MessageBox/Text: ARE YOU SURE YOU WANT TO CLOSE THE GAME?", Output);
        Do("messageBoxOnYes", "wait 1");
        // StringWriter ends lines with Environment.NewLine, so carriage returns are removed to
        // make the check hold on every platform.
        Assert.EndsWith("quit\n", Output.Replace("\r", ""));
        Assert.True(host.Closed);
    }

    [Fact]
    public void PlayerSetUp()
    {
        // Mode type 0 makes player 2 the CPU, whose avatar is picked at launch.
        Start("setModeType 0", "switchScreen EnterName", "wait 1", "type Canvas/EnterName/NamePlayer1 Ann", "goToSelectAvatar 0", "wait 1");
        Assert.Equal("Choose Avatar [ Ann ]", TextOf("Canvas/SelectAvatar/Title"));
        int opponentAvatar = mainScript.chosenAvatar[1];
        Do("onAvatarSelected " + opponentAvatar, "wait 1");
        Assert.Equal("MessageBox", Screen);
        Assert.Equal("This Avatar is already chosen by your opponent. Please choose another one.", TextOf("Canvas/MessageBox/Text"));
        // Wraps within 0–9 and always differs from the opponent's index; an opponent avatar of 9
        // gives 0.
        int freeAvatar = (opponentAvatar + 1) % 10;
        Do("key Escape", "wait 1", "onAvatarSelected " + freeAvatar, "wait 1");
        Assert.Equal("EnterName", Screen);
        Assert.Equal("Avatars/" + freeAvatar, Find("Canvas/EnterName/AvatarPlayer1").GetComponent<Image>().sprite.name);

        Do("onAiLevelSelected 2");
        Assert.Equal("Ai2", FindUnder("Canvas/EnterName", "AiSelected").parent.name);
        Do("goToSelectCue 0", "wait 1");
        Assert.Equal("Select Cue [ Ann ]", TextOf("Canvas/SelectCue/Title"));
        // Cue 3 is chosen, then the cue screen is opened again and left with Escape, so the check
        // below shows that leaving without choosing keeps the earlier choice.
        Do("onCueSelected 3", "wait 1", "goToSelectCue 0", "wait 1", "key Escape", "goToStrikerSelect", "wait 1", "onStrikerSelected 4");
        Assert.Equal("3", FindUnder("Canvas/SelectCue", "Selected").parent.name);
        Assert.Equal(3, PlayerPrefs.GetInt("selectedCue0"));
        Assert.Equal(4, PlayerPrefs.GetInt("selectedStriker"));
        Assert.True(Find("Canvas/EnterName/SelectStrikerBtn/Strikers/4").activeSelf);
        // Only the chosen striker's icon is shown on the name screen.
        Assert.False(Find("Canvas/EnterName/SelectStrikerBtn/Strikers/0").activeSelf);

        Do("key Escape", "wait 1", "goToSelectAvatar 0", "wait 1", "key Escape", "wait 1");
        // The null and -1 defaults make these checks fail if the keys were never written.
        Assert.Equal("Ann", PlayerPrefs.GetString("playerNames0", null));
        Assert.Equal(freeAvatar, PlayerPrefs.GetInt("chosenAvatar0", -1));
    }

    [Fact]
    public void SettingsAndControlChoice()
    {
        Start("goToSettings", "wait 1");
        string control = "Canvas/Settings/BG/Group1/ControlBtn1/Text";
        // Each click moves to the next control: SET POWER, POWER FLICK, HIT WITH CUE. The saved
        // controlMode0 values checked below (2 here, 1 after the first-match choice) place them at
        // indexes 0, 1 and 2.
        Assert.Equal("SET POWER", TextOf(control));
        Do("onClickControlSelection 0");
        Assert.Equal("POWER FLICK", TextOf(control));
        Do("onClickControlSelection 0");
        Assert.Equal("HIT WITH CUE", TextOf(control));
        Assert.Equal("Right Handed", TextOf("Canvas/Settings/BG/Group1/HandModeBtn1/Text"));
        Do("onClickHandModeSelect 0");
        Assert.Equal("Left Handed", TextOf("Canvas/Settings/BG/Group1/HandModeBtn1/Text"));
        // Left-handed mode mirrors the control icon by flipping its x scale to -1.
        Assert.Equal(-1f, Find("Canvas/Settings/BG/Group1/ControlBtn1/Image").transform.localScale.x);
        string guide = "Canvas/Settings/BG/Group0/GuideBtn/Text";
        // Guide types cycle TYPE 1, TYPE 2, TYPE 3, NO GUIDE; three clicks from the default reach
        // NO GUIDE, which uses sprite guides/0.
        Assert.Equal("TYPE 1", TextOf(guide));
        Do("onClickGuideSelection", "onClickGuideSelection");
        Assert.Equal("TYPE 3", TextOf(guide));
        Do("onClickGuideSelection");
        Assert.Equal("NO GUIDE", TextOf(guide));
        Assert.Equal("guides/0", Find("Canvas/Settings/BG/Group0/GuideBtn/Image").GetComponent<Image>().sprite.name);
        // Both 1.3 and the later 1.05 are expected to leave the slider at 1. A powder amount of
        // 0.001 is expected to give 0, while 0.01 is kept, as the check after the restart shows.
        Do("onSensitivitySliderValueChange 1.3", "onSensitivitySliderValueChange 1.05", "onPowderAmountSliderValueChange 0.001");
        Assert.Equal(1f, Find("Canvas/Settings/BG/Group0/SensitivitySlider").GetComponent<Slider>().value);
        Assert.Equal(0f, mainScript.powderAmountVal);
        Do("onPowderAmountSliderValueChange 0.01");
        Do("switchSettingsGroup 1");
        Assert.False(Find("Canvas/Settings/BG/Group0").activeSelf);
        Assert.True(Find("Canvas/Settings/BG/Group1").activeSelf);
        Do("switchRulesGroup 2");
        Assert.True(Find("Canvas/Rules/BG/Group2").activeSelf);
        Assert.Equal("TabBtn2", FindUnder("Canvas/Rules", "SelectedArrow").parent.name);
        // Escape out of Settings is the step that writes the values checked next.
        Do("key Escape", "wait 1");
        Assert.Equal(2, PlayerPrefs.GetInt("controlMode0"));
        Assert.Equal(1f, PlayerPrefs.GetFloat("sensitivityValue", 0f));

        Restart("goToSettings", "wait 1");
        Assert.Equal("HIT WITH CUE", TextOf(control));
        Assert.Equal("Left Handed", TextOf("Canvas/Settings/BG/Group1/HandModeBtn1/Text"));
        Assert.Equal("NO GUIDE", TextOf(guide));
        Assert.Equal(0.01f, Find("Canvas/Settings/BG/Group0/PowderAmountSlider").GetComponent<Slider>().value);

        // A player who has never chosen a control is asked before the first match.
        PlayerPrefs.DeleteAll();
        // After DeleteAll no control choice is saved, so starting a match opens SelectControl
        // before Help.
        Restart("setGameMode 0", "setModeType 1", "switchScreen EnterName", "wait 1", "startNewGame", "wait 1");
        Assert.Equal("SelectControl", Screen);
        Assert.Equal(0f, mainScript.powderAmountVal);
        // Control button 1 gives POWER FLICK, saved as 1, and marks the choice as done so that
        // later matches skip this screen.
        Do("onClickSelControlBtns 1", "onClickSelControlContinue", "wait 1");
        Assert.Equal("Help", Screen);
        Assert.Equal("POWER FLICK", TextOf(control));
        Assert.Equal(1, PlayerPrefs.GetInt("controlMode0"));
        Assert.True(PlayerPrefs.HasKey("userSelControlDone"));
    }

    [Fact]
    public void StartAClassicMatch()
    {
        // Typing an empty name makes startNewGame show a message box instead of starting.
        Start("setGameMode 0", "setModeType 0", "switchScreen EnterName", "wait 1", "type Canvas/EnterName/NamePlayer1 ", "startNewGame", "wait 1");
        Assert.Equal("MessageBox", Screen);
        Assert.Contains("Canvas/MessageBox/Text: Please enter the player names.", Output);
        Do("key Escape", "wait 1", "type Canvas/EnterName/NamePlayer1 Ann", "type Canvas/EnterName/NamePlayer2 Bob", "startNewGame", "wait 1", "onClickSelControlContinue", "wait 1");
        Assert.Equal("Help", Screen);
        Do("tap", "wait 2");
        Assert.Equal("InGame", Screen);
        Assert.Contains("notification: Ann will break first.", Output);
        // Right after the toss the power meter's animation target is 1; four game seconds later it
        // is 0 and the meter panel sits at x = -130, compared to one decimal place.
        Assert.Equal(1f, uiAnimatorPowerMeter.animTarget);
        Do("wait 4");
        Assert.Equal(0f, uiAnimatorPowerMeter.animTarget);
        Assert.Equal(-130f, Find("Canvas/InGame/PowerMeters").GetComponent<RectTransform>().anchoredPosition.x, 1);

        // The match is restarted and left; in mode type 0 the cue screen of player 1 labels Bob as
        // the CPU.
        Do("askRestartGame", "wait 1", "messageBoxOnYes", "wait 3", "goToSelectCue 1");
        Assert.Equal("Select Cue [ Bob [ CPU ] ]", TextOf("Canvas/SelectCue/Title"));
    }

    [Fact]
    public void AimAndShoot()
    {
        StartClassic();
        // Exactly one of the six cue stick models is shown.
        Assert.Single(Enumerable.Range(0, 6), i => Find("cueParent/cueObj/group/setPos/stick" + i).activeSelf);
        Assert.True(Find("cueParent/cueShadow/mesh").activeSelf);
        Transform aim = Find("cueParent").transform;
        float before = aim.eulerAngles.y;
        Do("swipe 200 0", "wait 1");
        // DeltaAngle measures the turn across the 0/360 wrap, so a swipe of 200 pixels must turn
        // the aim by more than 10 degrees either way.
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(before, aim.eulerAngles.y)) > 10f);
        Do("setStrikePowerVal_SetPower 0.5");
        Assert.Equal("50%", TextOf("Canvas/InGame/PowerValDisplay/Text"));
        Do("setPowerOnStrikeBtn");
        // At half power the striker is expected to leave at speed 63, to two decimals, within 0.1
        // degree of the cue's forward direction.
        Assert.Equal(63f, StrikerVelocity.magnitude, 2);
        Assert.True(Vector3.Angle(aim.forward, StrikerVelocity) < 0.1f);
        Assert.Equal("cueballHit/0", Find("striker").GetComponent<AudioSource>().lastPlayedClip.name);
    }

    [Fact]
    public void TurnRulesOfAClassicMatch()
    {
        StartClassic();
        // A shot that pots nothing passes the turn from Ann to Bob.
        Shoot();
        Assert.Contains("notification: Bob to Play", Output);
        // On Bob's turn he pots the queen (19) and every coin from 10 to 18 in one shot; the queen
        // is covered, the match ends, and the winner marker sits under entry 1, Bob's.
        Shoot(19, 10, 11, 12, 13, 14, 15, 16, 17, 18);
        Assert.Contains("notification: Queen needs cover.", Output);
        Assert.Contains("notification: Queen covered by Bob", Output);
        Assert.Contains("notification: Game Completed", Output);
        Do("wait 3");
        Assert.Equal("GameOver", Screen);
        Assert.Equal("Ann", TextOf("Canvas/GameOver/Bg/Group/0/Text"));
        Assert.Equal("Bob", TextOf("Canvas/GameOver/Bg/Group/1/Text"));
        Assert.Equal("1", FindUnder("Canvas/GameOver", "WinnerParent").parent.name);
    }

    [Fact]
    public void TheCpuOpponent()
    {
        StartClassic(0);
        Shoot();
        // After Ann's empty shot the CPU's turn shows a blinking Thinking... text.
        Assert.Equal("Thinking...", TextOf("Canvas/InGame/BottomBlinkingText"));
        Assert.True(Find("Canvas/InGame/BottomBlinkingText").activeSelf);
        float drawnBack = 0f;
        // Runs up to 15 game seconds until the CPU shoots, keeping the largest pull-back of the
        // cue group (negative local z) seen on the way, so the check below shows the draw-back was
        // animated before the hit.
        WaitFor(() =>
        {
            drawnBack = Mathf.Max(drawnBack, -Find("cueParent/cueObj/group").transform.localPosition.z);
            return StrikerVelocity.magnitude > 0f;
        }, 15f);
        Vector3 striker = Find("striker").transform.position;
        // The CPU shoots from the far baseline at z = 9.5, opposite Ann's -9.5, within the same x
        // limits of ±8.4.
        Assert.Equal(9.5f, striker.z);
        Assert.InRange(striker.x, -8.4f, 8.4f);
        Assert.True(drawnBack > 3f);
        Assert.True(Vector3.Angle(Find("cueParent").transform.forward, StrikerVelocity) < 0.1f);
        Do("wait 6");
        Assert.Contains("notification: Ann to Play", Output);
    }

    [Fact]
    public void Challenges()
    {
        Start("goToChallengeSelect", "wait 1");
        // Thirty level entries are listed; for a new player, level 2 is locked and choosing it
        // leaves the screen unchanged.
        Assert.Equal(30, Find("Canvas/SelectChallenge/BG/Group/Content").transform.childCount);
        Do("level 2", "wait 1");
        Assert.Equal("SelectChallenge", Screen);
        Play("level 1");
        Assert.Contains("notification: Pocket the Black Coins", Output);
        Vector2[] blacks = challengeArrays.normalPos[0];
        // Only as many coins are active as level 1 has black positions, and coin 10 stands on the
        // first of them; Flat drops the height before comparing.
        Assert.Equal(blacks.Length, Enumerable.Range(1, 19).Count(coin => Find("ballsParent/" + coin).activeSelf));
        Assert.Equal(blacks[0], Flat(Find("ballsParent/10").transform.position));
        // Pots coins 10, 11 and so on, one for each black position, which completes the level.
        Do(Enumerable.Range(10, blacks.Length).Select(coin => "pot " + coin).ToArray());
        Do("wait 1");
        Assert.Equal("GameOverSolo", Screen);
        Assert.Equal("LEVEL COMPLETED", TextOf("Canvas/GameOverSolo/Bg/Group/ScoreText"));
        Assert.Equal(1, PlayerPrefs.GetInt("curChallengeLevel"));
        Do("key Escape", "wait 1", "goToChallengeSelect", "wait 1");
        // Child indexes start at 0, so after level 1 is done the second entry is unlocked and the
        // third is still locked.
        Assert.False(Find("Canvas/SelectChallenge/BG/Group/Content").transform.GetChild(1).Find("Lock").gameObject.activeSelf);
        Assert.True(Find("Canvas/SelectChallenge/BG/Group/Content").transform.GetChild(2).Find("Lock").gameObject.activeSelf);
    }

    [Fact]
    public void TimeTrial()
    {
        StartSolo(2);
        Assert.Contains("notification: Time Trial Start", Output);
        // The clock must read 3:5x, somewhere between 3:50 and 3:59, when Ann can first shoot.
        Assert.Equal("3:5", TextOf("Canvas/InGame/RightSideText").Substring(0, 3));
        // One potted coin scores 250.
        Do("setPowerOnStrikeBtn", "pot 1");
        Assert.Equal("250", TextOf("Canvas/InGame/GuiScoreDisplay"));
        // Seven fouls and a second must take the clock from at least 3:50 to under a minute, so on
        // average each foul costs more than 24 seconds.
        for (int i = 0; i < 7; i++)
        {
            Do("foul");
        }
        Do("wait 1");
        Assert.Equal("0:", TextOf("Canvas/InGame/RightSideText").Substring(0, 2));
        // The timer then runs out within 45 game seconds, and the score of 250 is kept as a new
        // best.
        WaitFor(() => Screen == "GameOverSolo", 45f);
        Assert.Contains("notification: Time's Up!", Output);
        Assert.Equal("250", TextOf("Canvas/GameOverSolo/Bg/Group/ScoreText"));
        Assert.Equal("<color=#f90>NEW</color> BEST SCORE: 250", TextOf("Canvas/GameOverSolo/Bg/Group/ScoreBestText"));
        Assert.Equal(250, PlayerPrefs.GetInt("ttBestScore"));
    }

    [Fact]
    public void Practice()
    {
        StartSolo(3);
        Assert.Contains("notification: Practice (Free Play Mode)", Output);
        // Potting all 19 coins in one shot completes the rack.
        Shoot(Enumerable.Range(1, 19).ToArray());
        Do("wait 1");
        Assert.Equal("MessageBox", Screen);
        // The expected text holds a backslash followed by n, not a line break.
        Assert.Contains("Canvas/MessageBox/Text: YOU COMPLETED THE PRACTICE RACK.\\nDO YOU WANT TO PLAY AGAIN?", Output);
        Do("messageBoxOnYes", "wait 1");
        Assert.Equal("InGame", Screen);
        // Answering yes puts all 19 coins back on the board.
        Assert.True(Enumerable.Range(1, 19).All(coin => Find("ballsParent/" + coin).activeSelf));
        Shoot(Enumerable.Range(1, 19).ToArray());
        // The second time, Escape on the prompt leaves for the main menu.
        Do("wait 1", "key Escape", "wait 1");
        Assert.Equal("MainMenu", Screen);
    }

    [Fact]
    public void PauseResumeRestartQuit()
    {
        StartClassic();
        Do("key Escape", "wait 1");
        Assert.Equal("Pause", Screen);
        Assert.Equal("Player:  Ann\nTarget Coins:  White", TextOf("Canvas/Pause/StatsText"));
        // Time.time must not move during two seconds of pause and must move again after resuming.
        float pausedAt = Time.time;
        Do("wait 2");
        Assert.Equal(pausedAt, Time.time);
        Do("key Escape", "wait 1");
        Assert.Equal("InGame", Screen);
        Assert.True(Time.time > pausedAt);

        Do("askRestartGame", "wait 1");
        Assert.Equal("Are you sure you want to restart the game? Game progress will be lost.", TextOf("Canvas/MessageBox/Text"));
        Do("messageBoxOnYes", "wait 6");
        // Splitting on a phrase gives one more part than it has occurrences, so 2 means the
        // restart announced the break a second time.
        Assert.Equal(2, Output.Split("notification: Ann will break first.").Length - 1);
        Do("askQuitGame", "wait 1", "messageBoxOnYes", "wait 1");
        Assert.Equal("MainMenu", Screen);
        // Quitting to the menu hides the coins.
        Assert.False(Find("ballsParent/1").activeSelf);
    }

    [Fact]
    public void GameOverScreens()
    {
        StartClassic(0);
        // Ann, breaking against the CPU, pots the queen and coins 1 to 9 and wins; the win counts
        // in the single-player total.
        Shoot(19, 1, 2, 3, 4, 5, 6, 7, 8, 9);
        Do("wait 3");
        Assert.Equal("GameOver", Screen);
        Assert.Equal("0", FindUnder("Canvas/GameOver", "WinnerParent").parent.name);
        Assert.Equal(1, PlayerPrefs.GetInt("totalGamesWonSinglePlayer"));
        Do("onClickPlayAgainBtn", "wait 6");
        Assert.Equal("InGame", Screen);
        Assert.Equal(2, Output.Split("notification: Ann will break first.").Length - 1);
        Shoot(19, 1, 2, 3, 4, 5, 6, 7, 8, 9);
        Do("wait 3", "key Escape", "wait 1");
        Assert.Equal("MainMenu", Screen);
        // Ten coins in each of the two matches make 20 pocketed.
        Assert.Equal(20, PlayerPrefs.GetInt("totalBallsPocketed"));
        Assert.True(PlayerPrefs.GetInt("totalTimePlayed") > 20);
        Assert.True(Find("Canvas/RateGameMsg").activeSelf);
    }

    [Fact]
    public void Stats()
    {
        PlayerPrefs.DeleteAll();
        // Values are written before Restart, so the Stats screen reads them at launch.
        PlayerPrefs.SetInt("totalGamesPlayed", 3);
        PlayerPrefs.SetInt("totalGamesWonSinglePlayer", 2);
        PlayerPrefs.SetInt("totalBallsPocketed", 40);
        PlayerPrefs.SetInt("totalTimePlayed", 3605);
        PlayerPrefs.SetInt("ttBestScore", 5000);
        Restart("switchScreen Stats", "wait 1");
        // 3605 seconds is one hour and five seconds, shown as 1h 5s with the zero minutes left
        // out; after a reset, zero time shows as "- -".
        Assert.Equal(new[] { "3", "2", "40", "1h 5s", "5000" }, new[] { "GamesPlayed", "GamesWon", "CoinsPocketed", "TimePlayed", "BestScore" }.Select(t => TextOf("Canvas/Stats/" + t)));
        Do("askResetStats", "wait 1", "messageBoxOnYes", "wait 1");
        Assert.Equal("Stats", Screen);
        Assert.Equal(new[] { "0", "0", "0", "- -", "0" }, new[] { "GamesPlayed", "GamesWon", "CoinsPocketed", "TimePlayed", "BestScore" }.Select(t => TextOf("Canvas/Stats/" + t)));
        // Resetting the game removes every saved key, including the startup counter.
        Do("askResetGame", "wait 1", "messageBoxOnYes", "wait 1");
        Assert.False(PlayerPrefs.HasKey("startupCounter"));
    }

    [Fact]
    public void StrikerPlacement()
    {
        StartClassic();
        Transform striker = Find("striker").transform;
        float startX = striker.position.x;
        // Dragging the striker moves it only along Ann's baseline: x changes, z stays at -9.5.
        Do("press golaTouchTrigger", "move 20 40");
        Assert.NotEqual(startX, striker.position.x);
        Assert.InRange(striker.position.x, -8.4f, 8.4f);
        Assert.Equal(-9.5f, striker.position.z);
        // A drag far to the left stops the striker at the x limit of -8.4.
        Do("move -3000 0", "release");
        Assert.Equal(new Vector2(-8.4f, -9.5f), Flat(striker.position));
        Transform rack = Find("ballsParent").transform;
        // Before the first shot a drag on the rack trigger turns the coins.
        Do("press rackRotateTouchTrigger", "move 150 0", "release");
        float turned = rack.eulerAngles.y;
        Assert.NotEqual(0f, turned);
        // A striker over a coin shows a warning and an error marker and sets the power meter's
        // target back to 1; clearing the overlap undoes all three.
        Do("overlap");
        Assert.Equal("Don't Touch The Coins", TextOf("Canvas/InGame/BottomBlinkingText"));
        Assert.True(Find("gola/golaErrorObj").activeSelf);
        Assert.Equal(1f, uiAnimatorPowerMeter.animTarget);
        Do("clear");
        Assert.False(Find("Canvas/InGame/BottomBlinkingText").activeSelf);
        Assert.False(Find("gola/golaErrorObj").activeSelf);
        Assert.Equal(0f, uiAnimatorPowerMeter.animTarget);
        Shoot();
        // After Ann's empty shot Bob's striker is reset to the centre of the far baseline.
        Assert.Equal(new Vector2(0f, 9.5f), Flat(striker.position));
        Do("press rackRotateTouchTrigger", "move 150 0", "release");
        // Once the first shot is played, the rack can no longer be turned.
        Assert.Equal(turned, rack.eulerAngles.y);
    }

    [Fact]
    public void AimingGuide()
    {
        StartClassic();
        // With the default TYPE 1 guide, the full line shows and the main line's mesh is hidden.
        Assert.True(Find("guideFullLine").activeSelf);
        Assert.False(Find("guideMainLine/mesh").GetComponent<Renderer>().enabled);
        // Pause, open Settings, click the guide twice to reach TYPE 3, then Escape back through
        // Pause into the game.
        Do("key Escape", "wait 1", "goToSettings", "wait 1", "onClickGuideSelection", "onClickGuideSelection", "key Escape", "wait 1", "key Escape", "wait 1");
        Assert.Equal("InGame", Screen);
        Assert.False(Find("guideFullLine").activeSelf);
        Assert.True(Find("guideMainLine/mesh").GetComponent<Renderer>().enabled);
        Assert.True(Find("guideColRing/mesh").GetComponent<Renderer>().enabled);
        Assert.True(Find("guideDirStriker/scaler/mesh").activeSelf);
        Do("swipe -150 0", "wait 1");
        // The main guide line follows the aim angle to three decimals.
        Assert.Equal(Find("cueParent").transform.eulerAngles.y, Find("guideMainLine").transform.eulerAngles.y, 3);
        Do("setPowerOnStrikeBtn");
        // Once shot, the main line and the striker direction marker are hidden.
        Assert.False(Find("guideMainLine/mesh").GetComponent<Renderer>().enabled);
        Assert.False(Find("guideDirStriker/scaler/mesh").activeSelf);
    }

    [Fact]
    public void Camera()
    {
        Start("wait 3");
        Transform cam = Find("camera").transform;
        Assert.Equal("cameraMainMenuParent", cam.parent.name);
        // On the menu the camera sits near its parent's origin.
        Assert.True(cam.localPosition.magnitude < 1f);
        // StartClassic calls Start, so saved values are cleared again here.
        StartClassic();
        cam = Find("camera").transform;
        Assert.Equal("cameraInGameParent", cam.parent.name);
        Do("pinch 2000", "wait 3");
        // Full zoom in puts the camera at z = -(10 + 50/3.4), about -24.7, and full zoom out at
        // -(35 + 50/3.4), about -49.7, each to one decimal.
        Assert.Equal(-(10f + 50f / 3.4f), cam.localPosition.z, 1);
        Do("pinch -2000", "wait 3");
        Assert.Equal(-(35f + 50f / 3.4f), cam.localPosition.z, 1);
    }

    [Fact]
    public void SoundAndMusic()
    {
        Start("onMusicSliderValueChange 0.5", "onSoundEnabledToggle false", "playButtonClickSound");
        AudioSource music = Find("music").GetComponent<AudioSource>();
        AudioSource effects = Find("striker").GetComponent<AudioSource>();
        Assert.Equal(0.5f, music.volume);
        // While sound is off, a button click plays nothing on the effects source.
        Assert.Null(effects.lastPlayedClip);
        Do("onSoundEnabledToggle true", "playButtonClickSound");
        Assert.Equal("buttonClick", effects.lastPlayedClip.name);
        Do("setGameMode 0", "setModeType 1", "switchScreen EnterName", "wait 1");
        Play("startNewGame");
        // In game the music volume is expected to be 0.3, not the 0.5 set on the menu.
        Assert.Equal(0.3f, music.volume, 4);
    }

    [Fact]
    public void CheatSwitch()
    {
        Start();
        // Nine clicks change nothing; the tenth opens the cheat message and shows the frame
        // counter.
        for (int i = 0; i < 9; i++)
        {
            Do("onClickCheatBtn");
        }
        Do("wait 1");
        Assert.Equal("MainMenu", Screen);
        Do("onClickCheatBtn", "wait 1");
        Assert.Equal("MessageBox", Screen);
        Assert.Equal("CHEAT ENABLED!", TextOf("Canvas/MessageBox/Text"));
        Assert.Equal("60 FPS", TextOf("Canvas/fps"));
    }

    [Fact]
    public void LinksAndPrompts()
    {
        Start("goToTorvevanGamesSite", "goToFacebook", "goToTwitter", "goToYouTube", "onClickBuyAdFreeGame");
        // Each of the five link commands logs one url line, in the order the commands were given.
        Assert.Contains("url: http://www.studio.example/\nurl: fb://page/100000000000\nurl: http://twitter.com/examplestudio\nurl: http://www.youtube.com/examplestudio\nurl: market://details?id=com.example.Carrom3D\n", Output.Replace("\r", ""));
        Assert.False(Find("Canvas/RateGameMsg").activeSelf);
        StartClassic();
        // Closing the rating prompt opens no store link, which is checked by the absence of the
        // free edition's id from the output.
        Do("askQuitGame", "wait 1", "messageBoxOnYes", "wait 1", "click Canvas/RateGameMsg/CloseBtn");
        Assert.False(Find("Canvas/RateGameMsg").activeSelf);
        Assert.DoesNotContain("Carrom3DFree", Output);
        Do("switchScreen EnterName", "wait 1");
        Play("startNewGame");
        Do("askQuitGame", "wait 1", "messageBoxOnYes", "wait 1");
        // After a second match is quit the rating prompt is shown, and rating opens the store page
        // and closes it.
        Assert.True(Find("Canvas/RateGameMsg").activeSelf);
        Do("click Canvas/RateGameMsg/RateBtn");
        Assert.EndsWith("url: market://details?id=com.example.Carrom3DFree\n", Output.Replace("\r", ""));
        Assert.False(Find("Canvas/RateGameMsg").activeSelf);

        Do("click Canvas/MainMenu/MoreGamesBtn");
        // MoreGames opens over the menu and closes on Escape, while the current screen stays
        // MainMenu.
        Assert.True(Find("Canvas/MoreGames").activeSelf);
        Do("key Escape", "wait 1");
        Assert.False(Find("Canvas/MoreGames").activeSelf);
        Assert.Equal("MainMenu", Screen);
    }
}
