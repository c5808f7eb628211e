/*
 * Runs the game headless from lines of text. Execute splits a line into a command and its argument
 * and hands it to one handler, which sets Input and Physics state and runs frames, presses a
 * button, or calls a mainScript method by reflection. Each frame run through RunFrames, and each
 * command, ends in Report. Report compares mainScript's static screen, the notification text, the
 * opened addresses and the quit flag with what it last printed, and writes only the changes. The
 * constructor builds the scene before any command can run, and once the game quits, Closed stops
 * further frames and commands.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Does the engine's part for the game: loads the scene the scripts expect, runs its frames, turns
// typed commands into what a player does and prints what the game shows.
public class PlayHost
{
    readonly TextWriter output;
    /// <summary>
    /// Name of the screen Report printed last; null at start, so the first Report prints the
    /// current screen.
    /// </summary>
    string shownScreen;
    /// <summary>
    /// Starts empty, so nothing is printed until the game sets a non-empty notification.
    /// </summary>
    string shownNotification = string.Empty;
    /// <summary>
    /// How many entries of Application.openedURLs are already printed; Report prints from this
    /// index on, so each address prints once.
    /// </summary>
    int shownUrls;
    /// <summary>
    /// The finger's screen position, carried from press through move to release.
    /// </summary>
    Vector2 finger;

    public PlayHost(TextWriter output)
    {
        this.output = output;
        Game = LoadScene();
        // Runs the first frame, and its Report prints the opening screen.
        RunFrames(1);
    }

    public mainScript Game { get; }
    public bool Closed { get; private set; }

    // Stands in for loading the scene, which is not written: the striker with its components, blank
    // placeholders for the missing art, and the scripts that mainScript does not look up itself.
    // PlayerPrefs are those saved in the working folder.
    public static mainScript LoadScene()
    {
        Engine.Reset();
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        GameObject.Find("camera").AddComponent<Camera>();
        GameObject.Find("camera").AddComponent<BlurOptimized>();

        GameObject striker = new GameObject("striker", typeof(Rigidbody), typeof(Collider), typeof(AudioSource));
        mainScript game = striker.AddComponent<mainScript>();
        // Placeholders named controls/0 to controls/2; the guide sprites below become guides/0 to
        // guides/3.
        game.controlsTexArray = Placeholders<Sprite>("controls", 3);
        game.guideSelectionTex = Placeholders<Sprite>("guides", 4);
        game.buttonClickSound = new AudioClip { name = "buttonClick" };
        game.gameWinSound = new AudioClip { name = "gameWin" };
        game.cueballHitSounds = Placeholders<AudioClip>("cueballHit", 1);
        game.ballPocketSounds = Placeholders<AudioClip>("ballPocket", 1);

        GameObject.Find("Canvas/MessageBox").AddComponent<messageBoxScript>();
        GameObject.Find("Canvas/InGame/PowerMeters").AddComponent<uiAnimatorPowerMeter>();
        GameObject.Find("Canvas/Pause").AddComponent<pauseStatsScript>();
        GameObject.Find("Canvas/Stats").AddComponent<statsScreenScript>();
        GameObject moreGames = GameObject.Find("Canvas/MoreGames");
        moreGames.AddComponent<newGamePromo>();
        // The promo starts hidden; the MoreGamesBtn listener below shows it again.
        moreGames.SetActive(false);
        GameObject.Find("Canvas/MainMenu/MoreGamesBtn").AddComponent<Button>().onClick.AddListener(() => moreGames.SetActive(true));
        return game;
    }

    static T[] Placeholders<T>(string name, int count) where T : UnityEngine.Object, new()
    {
        // Each placeholder is a new object named name/index: ("cueballHit", 1) gives one clip
        // named cueballHit/0.
        return Enumerable.Range(0, count).Select(i => new T { name = name + "/" + i }).ToArray();
    }

    public void Execute(string line)
    {
        // Splits at the first space only: "swipe 40 -120" gives command swipe and argument "40
        // -120", and type keeps its path and text together in one argument.
        string[] words = line.Trim().Split(' ', 2);
        string command = words[0];
        string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
        // Blank lines, and every line after the game quit, are dropped without output, not even a
        // Report.
        if (command.Length == 0 || Closed)
        {
            return;
        }
        // Each case parses first and, through &&, acts only if parsing succeeds; false means the
        // line could not be read. A handler that finds its target hidden prints its own line and
        // still returns true. Any other word is tried as a mainScript method.
        bool understood = command switch
        {
            "wait" => TryFloat(argument, out float seconds) && Wait(seconds),
            "key" => Enum.TryParse(argument, out KeyCode key) && Key(key),
            "tap" => Tap(),
            "swipe" => TryFloats(argument, 2, out float[] swipe) && Swipe(swipe[0], swipe[1]),
            "press" => argument.Length > 0 && FingerDown(argument),
            "move" => TryFloats(argument, 2, out float[] move) && FingerMove(move[0], move[1]),
            "release" => FingerUp(),
            "pinch" => TryFloat(argument, out float spread) && Pinch(spread),
            "type" => Type(argument),
            "level" => int.TryParse(argument, out int level) && Level(level),
            "click" => argument.Length > 0 && Press(argument),
            "pot" => int.TryParse(argument, out int coin) && Pot(coin),
            "foul" => TouchStriker("OnTriggerEnter", Pocket()),
            "overlap" => TouchStriker("OnTriggerEnter", CoinOnBoard()),
            "clear" => TouchStriker("OnTriggerExit", CoinOnBoard()),
            "show" => argument.Length > 0 && Show(argument),
            _ => CallGame(command, argument)
        };
        if (!understood)
        {
            output.WriteLine("can't read: " + line.Trim());
        }
        // Commands that run no frame, such as click or pot, rely on this Report to print what they
        // changed.
        Report();
    }

    public void RunFrames(int count)
    {
        // Each frame gets its own Report, so changes print in the frame they happen; after a quit
        // no further frame runs.
        for (int i = 0; i < count && !Closed; i++)
        {
            Engine.RunFrames(1);
            Report();
        }
    }

    bool Wait(float seconds)
    {
        // Rounds to whole frames: at a frame time of 0.02, "wait 1" runs 50 frames; a wait under
        // half a frame, or a negative one, runs none.
        RunFrames((int)Math.Round(seconds / Engine.FrameTime));
        return true;
    }

    bool Key(KeyCode key)
    {
        // The key counts as released in the one frame that follows.
        Input.SetKeyUp(key);
        RunFrames(1);
        return true;
    }

    /// <summary>
    /// With the 960 by 540 screen this is (480, 270).
    /// </summary>
    static Vector2 Centre => new Vector2(Screen.width / 2f, Screen.height / 2f);

    bool Tap()
    {
        // A mouse press at the centre, held for one frame and released in the next, with no touch.
        Input.mousePosition = Centre;
        Input.SetMouseButton(true, false);
        RunFrames(1);
        Input.SetMouseButton(false, true);
        RunFrames(1);
        return true;
    }

    // One finger: down, eight moves of an eighth of the drag each, up.
    bool Swipe(float dx, float dy)
    {
        // Starts from the centre whatever came before: "swipe 40 -120" steps by (5, -15) and ends
        // at (520, 150), ten frames in all. Unlike press, it sets no mouse button and no pointer
        // target.
        finger = Centre;
        Finger(TouchPhase.Began, Vector2.zero);
        FingerMove(dx, dy);
        Finger(TouchPhase.Ended, Vector2.zero);
        return true;
    }

    // One finger as a touch screen reports it: a touch, and the same press, position and release
    // to the mouse calls. It comes down on the object at the path, whose collider the pointer's ray
    // hits in that frame.
    bool FingerDown(string path)
    {
        // Later moves are relative to the centre, and the press holds until release.
        finger = Centre;
        Physics.SetUnderPointer(GameObject.Find(path).GetComponent<Collider>());
        Input.SetMouseButton(true, false);
        Finger(TouchPhase.Began, Vector2.zero);
        return true;
    }

    bool FingerMove(float dx, float dy)
    {
        // The drag is cut into eight equal one-frame steps: "move 80 0" moves by (10, 0) a frame,
        // and each touch reports that step as its delta.
        Vector2 step = new Vector2(dx / 8f, dy / 8f);
        for (int frame = 0; frame < 8; frame++)
        {
            finger = finger + step;
            Finger(TouchPhase.Moved, step);
        }
        return true;
    }

    bool FingerUp()
    {
        Input.SetMouseButton(false, true);
        Finger(TouchPhase.Ended, Vector2.zero);
        return true;
    }

    void Finger(TouchPhase phase, Vector2 delta)
    {
        // The touch keeps the default finger id and lasts one frame time; the mouse position
        // follows the finger, so code reading either sees the same point.
        Input.SetTouches(new Touch { position = finger, deltaPosition = delta, deltaTime = Engine.FrameTime, phase = phase });
        Input.mousePosition = finger;
        RunFrames(1);
    }

    // Two fingers on a horizontal line, moving apart by spread pixels (together when negative).
    bool Pinch(float spread)
    {
        // The start gap is 300 plus the spread's size, so the end gap never drops below 300:
        // spread 100 goes from 400 to 500 apart, fingers ending at x 230 and 730; spread -100 goes
        // from 400 to 300, ending at 330 and 630.
        float before = 300f + Math.Abs(spread);
        float after = before + spread;
        Vector2 move = new Vector2(spread / 2f, 0f);
        // Both fingers are sent only as Moved, for one frame, with no Began or Ended phase.
        Input.SetTouches(
            new Touch { fingerId = 0, position = Centre - new Vector2(after / 2f, 0f), deltaPosition = Vector2.zero - move, deltaTime = Engine.FrameTime, phase = TouchPhase.Moved },
            new Touch { fingerId = 1, position = Centre + new Vector2(after / 2f, 0f), deltaPosition = move, deltaTime = Engine.FrameTime, phase = TouchPhase.Moved });
        RunFrames(1);
        return true;
    }

    bool Type(string argument)
    {
        // The first word is the field's path and the rest its new text; with no rest, the field is
        // emptied.
        string[] words = argument.Split(' ', 2);
        GameObject field = GameObject.Find(words[0]);
        if (!field.TryGetComponent(out InputField input))
        {
            return false;
        }
        // A hidden field keeps its text, but the line still counts as read.
        if (Shown(field, words[0]))
        {
            input.text = words.Length > 1 ? words[1] : string.Empty;
        }
        return true;
    }

    // The level buttons, numbered on screen from 1, in the order the game lays them out.
    bool Level(int number)
    {
        Transform content = GameObject.Find("Canvas/SelectChallenge/BG/Group/Content").transform;
        // "level 1" presses the first child; 0, or a number past the last child, is rejected.
        if (number < 1 || number > content.childCount)
        {
            return false;
        }
        return Press(content.GetChild(number - 1).gameObject, "level " + number);
    }

    bool Press(string path) => Press(GameObject.Find(path), path);

    bool Press(GameObject target, string description)
    {
        // Objects without a Button are rejected; the click runs the onClick listeners directly.
        if (!target.TryGetComponent(out Button button))
        {
            return false;
        }
        if (Shown(target, description))
        {
            button.onClick.Invoke();
        }
        return true;
    }

    bool Shown(GameObject target, string description)
    {
        // False also when any parent is inactive, so a button on a hidden screen counts as not
        // shown.
        if (!target.activeInHierarchy)
        {
            output.WriteLine("not shown: " + description);
        }
        return target.activeInHierarchy;
    }

    // What the pocket's trigger reports when a coin drops in.
    bool Pot(int coin)
    {
        // Coins 1 to 19 are children of ballsParent, and a coin's own active flag decides whether
        // it is on the board. The pot calls holesTriggerOnEnter directly, without a physics
        // contact.
        if (coin < 1 || coin > 19)
        {
            return false;
        }
        if (!GameObject.Find("ballsParent/" + coin).activeSelf)
        {
            output.WriteLine("not on the board: coin " + coin);
            return true;
        }
        Game.holesTriggerOnEnter(coin);
        return true;
    }

    static Collider Pocket()
    {
        Collider pocket = GameObject.Find("holesTrigger").GetComponent<Collider>();
        // Made a trigger on each call; the change stays on the pocket object.
        pocket.isTrigger = true;
        return pocket;
    }

    static Collider CoinOnBoard()
    {
        Transform coins = GameObject.Find("ballsParent").transform;
        for (int i = 0; i < coins.childCount; i++)
        {
            // The first active coin in child order is tagged ballTag, which stays set; with no
            // coin on the board the result is null and the command is rejected.
            if (coins.GetChild(i).gameObject.activeSelf)
            {
                coins.GetChild(i).gameObject.tag = "ballTag";
                return coins.GetChild(i).GetComponent<Collider>();
            }
        }
        return null;
    }

    bool TouchStriker(string message, Collider other)
    {
        if (other != null)
        {
            // Calls the named handler on the striker's scripts with the collider, as a contact
            // would.
            Game.SendMessage(message, other);
        }
        return other != null;
    }

    bool Show(string path)
    {
        GameObject target = GameObject.Find(path);
        // Shown means active in the hierarchy and, if the object has a Renderer, that renderer is
        // enabled.
        bool seen = target.activeInHierarchy && (!target.TryGetComponent(out Renderer renderer) || renderer.enabled);
        string line = path + ": " + (seen ? "shown" : "hidden");
        if (target.TryGetComponent(out Text text))
        {
            line += " text \"" + Escape(text.text) + "\"";
        }
        if (target.TryGetComponent(out InputField input))
        {
            line += " text \"" + Escape(input.text) + "\"";
        }
        if (target.TryGetComponent(out Slider slider))
        {
            // Invariant culture keeps the decimal mark a point; a volume of 0.5 prints as 0.50.
            line += " value " + slider.value.ToString(CultureInfo.InvariantCulture);
        }
        line += " position " + target.transform.position + " rotation " + target.transform.eulerAngles;
        if (target.TryGetComponent(out Rigidbody body))
        {
            line += " velocity " + body.velocity;
        }
        if (target.TryGetComponent(out AudioSource audio))
        {
            line += " volume " + audio.volume.ToString("0.00", CultureInfo.InvariantCulture);
            if (audio.lastPlayedClip != null)
            {
                line += " clip " + audio.lastPlayedClip.name;
            }
        }
        output.WriteLine(line);
        return true;
    }

    // A public method of mainScript, as the scene's buttons, sliders and toggles call them.
    bool CallGame(string name, string argument)
    {
        // Only public instance methods declared on mainScript itself, matched by name and by
        // parameter count: none without an argument, one with one. Of several matches, the first
        // returned wins.
        MethodInfo method = typeof(mainScript).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (argument.Length > 0 ? 1 : 0));
        if (method == null)
        {
            return false;
        }
        object[] arguments = null;
        if (argument.Length > 0)
        {
            Type type = method.GetParameters()[0].ParameterType;
            try
            {
                // Strings pass as they are, and other types are converted in the invariant
                // culture, so "0.5" reads as a half on any machine; a FormatException makes the
                // line unreadable.
                arguments = new[] { type == typeof(string) ? argument : Convert.ChangeType(argument, type, CultureInfo.InvariantCulture) };
            }
            catch (FormatException)
            {
                return false;
            }
        }
        try
        {
            // An exception from the game method is printed as failed with its message, and the
            // line still counts as read.
            method.Invoke(Game, arguments);
        }
        catch (TargetInvocationException e)
        {
            output.WriteLine("failed: " + name + " " + argument + ": " + e.InnerException.Message);
        }
        return true;
    }

    void Report()
    {
        // Only a change of screen prints it, with every visible text under Canvas/<screen>.
        if (mainScript.curScreen != shownScreen)
        {
            shownScreen = mainScript.curScreen;
            output.WriteLine("screen: " + shownScreen);
            PrintTexts(GameObject.Find("Canvas/" + shownScreen).transform, "Canvas/" + shownScreen);
        }
        // A change back to empty prints nothing.
        if (notificationScript.notifText != shownNotification)
        {
            shownNotification = notificationScript.notifText;
            if (shownNotification.Length > 0)
            {
                output.WriteLine("notification: " + Escape(shownNotification));
            }
        }
        while (shownUrls < Application.openedURLs.Count)
        {
            output.WriteLine("url: " + Application.openedURLs[shownUrls++]);
        }
        // Closed is set once; Execute and RunFrames then stop, and Program's read loop ends.
        if (Application.quitRequested && !Closed)
        {
            Closed = true;
            output.WriteLine("quit");
        }
    }

    void PrintTexts(Transform shown, string path)
    {
        // An inactive object hides its whole subtree, so none of its children are visited.
        if (!shown.gameObject.activeInHierarchy)
        {
            return;
        }
        // Depth first in child order; disabled or empty texts print nothing.
        if (shown.TryGetComponent(out Text text) && text.enabled && text.text.Length > 0)
        {
            output.WriteLine(path + ": " + Escape(text.text));
        }
        if (shown.TryGetComponent(out InputField input) && input.text.Length > 0)
        {
            output.WriteLine(path + ": " + Escape(input.text));
        }
        for (int i = 0; i < shown.childCount; i++)
        {
            PrintTexts(shown.GetChild(i), path + "/" + shown.GetChild(i).name);
        }
    }

    /// <summary>
    /// Keeps each printed value on one output line.
    /// </summary>
    static string Escape(string text) => text.Replace("\n", "\\n");

    static bool TryFloat(string text, out float value)
    {
        // Invariant culture parses "0.5" on any system locale; a sign and an exponent are
        // accepted.
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    static bool TryFloats(string text, int count, out float[] values)
    {
        // Needs exactly count numbers, so "swipe 10" and "swipe 1 2 3" fail; repeated spaces are
        // dropped.
        string[] parts = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        values = new float[count];
        for (int i = 0; i < count; i++)
        {
            if (parts.Length != count || !TryFloat(parts[i], out values[i]))
            {
                return false;
            }
        }
        return true;
    }
}
