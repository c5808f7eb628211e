using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The script keeps its state in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game through the host, as a player types it.
public abstract class GameTest
{
    readonly StringWriter output = new StringWriter();
    protected PlayHost host;

    // Clears the saved values, then starts the game.
    protected void Start(params string[] commands)
    {
        PlayerPrefs.DeleteAll();
        Restart(commands);
    }

    // Starts the game again with what the last run saved.
    protected void Restart(params string[] commands)
    {
        host = new PlayHost(output);
        Do(commands);
    }

    protected void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            host.Execute(command);
        }
    }

    protected string Output => output.ToString();

    protected static string Screen => mainScript.curScreen;
    protected static GameObject Find(string path) => GameObject.Find(path);
    protected static string TextOf(string path) => Find(path).GetComponent<Text>().text;
    protected static Vector2 Flat(Vector3 position) => new Vector2(position.x, position.z);

    // The object of that name below the root, wherever the game has moved it.
    protected static Transform FindUnder(string root, string name)
    {
        Transform[] level = { Find(root).transform };
        while (level.Length > 0)
        {
            Transform found = level.FirstOrDefault(t => t.name == name);
            if (found != null)
            {
                return found;
            }
            level = level.SelectMany(t => Enumerable.Range(0, t.childCount).Select(t.GetChild)).ToArray();
        }
        return null;
    }

    protected static Vector3 StrikerVelocity => Find("striker").GetComponent<Rigidbody>().velocity;

    // Ann and Bob, against each other (modeType 1) or Bob as the CPU (modeType 0), until Ann is to
    // break with the power meter shown.
    protected void StartClassic(int modeType = 1)
    {
        Start("setGameMode 0", "setModeType " + modeType, "switchScreen EnterName", "wait 1",
            "type Canvas/EnterName/NamePlayer1 Ann", "type Canvas/EnterName/NamePlayer2 Bob");
        Play("startNewGame");
    }

    // Time trial (mode 2) or practice (mode 3) for Ann.
    protected void StartSolo(int gameMode)
    {
        Start("setGameMode " + gameMode, "setModeType 2", "switchScreen EnterNameSolo", "wait 1",
            "type Canvas/EnterNameSolo/BG/Group/NamePlayer1 Ann");
        Play("startNewGame");
    }

    // Past the control choice of a first match, Help and the toss.
    protected void Play(string command)
    {
        Do(command, "wait 1");
        if (Screen == "SelectControl")
        {
            Do("onClickSelControlContinue", "wait 1");
        }
        if (Screen == "Help")
        {
            Do("tap");
        }
        Do("wait 7");
    }

    // A full-power shot, the coins that drop during it, and the wait until every piece stops.
    protected void Shoot(params int[] coins)
    {
        Do("setStrikePowerVal_SetPower 1", "setPowerOnStrikeBtn");
        Do(coins.Select(coin => "pot " + coin).ToArray());
        Do("wait 6");
    }

    // Runs frames until the condition holds, at most for the given game time.
    protected void WaitFor(Func<bool> condition, float seconds)
    {
        for (int frame = 0; frame < seconds * 60 && !condition(); frame++)
        {
            host.RunFrames(1);
        }
        Assert.True(condition());
    }
}
