/*
 * Runs the game from text on the console. Main fixes the culture, registers the built scenes,
 * starts one and prints its state. It then feeds each input line to Run and prints what Run
 * returns, then the engine log, then a State line. Run turns the words of a command into input
 * calls on Engine, each followed by a frame. It reports a command with missing words or an
 * unreadable number as a bad command. State adds the rider's figures only while the scene is sd2
 * and Scenes.Controller has its health in place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Plays the game in place of the engine. It builds the scenes, loads "menu" (or the scene named as
/// the argument), then reads commands, one a line, and after each prints what happened and a
/// state line.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // The invariant culture is set for both new threads and the current one. float.Parse and
        // ToString("0.00") then use a dot on any machine, so "tilt 0.5" parses and the output
        // stays the same.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Start(args.Length > 0 ? args[0] : "menu");
        // An empty list prints only the log of the start and the first state line, before any
        // command is read.
        Print(new List<string>());
        string line;
        // The loop ends at end of input or on a trimmed "quit". A blank line is skipped and prints
        // nothing.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length == 0) continue;
            Print(Run(line));
            // A command may make the engine ask to quit, so the loop stops without reading another
            // line.
            if (Engine.QuitRequested) break;
        }
        // Shutdown runs whether input ran out, "quit" was typed or the engine asked to quit.
        Engine.Shutdown();
        return 0;
    }

    static void Print(List<string> lines)
    {
        // The output order is the command's own lines, then the log taken since the last print,
        // then the state line.
        lines.AddRange(Engine.TakeLog());
        lines.Add(State());
        foreach (string l in lines) Console.WriteLine(l);
    }

    public static void Start(string scene)
    {
        // Registering comes first so that the builder of the named scene exists when Engine.Start
        // loads it.
        Scenes.Register();
        Engine.Start(scene);
    }

    /// <summary>Runs one command; returns the lines it prints before the log and the state line.</summary>
    public static List<string> Run(string command)
    {
        List<string> output = new List<string>();
        // RemoveEmptyEntries keeps repeated spaces from making empty words. A missing word then
        // shows up as an IndexOutOfRangeException, which the catch below reports.
        string[] w = command.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w[0])
            {
                case "frames":
                    // Runs N frames and stops early once quit is requested. N of zero or less runs
                    // none.
                    for (int i = int.Parse(w[1]); i > 0 && !Engine.QuitRequested; i--) Engine.Frame();
                    break;
                case "key":
                    // The key goes down for one frame and up for the next, so both edges are seen.
                    // Any word but left, right or escape throws FormatException and becomes a bad
                    // command.
                    KeyCode key = w[1] == "left" ? KeyCode.LeftArrow : w[1] == "right" ? KeyCode.RightArrow : w[1] == "escape" ? KeyCode.Escape : throw new FormatException("key left|right|escape");
                    Engine.Key(key, true);
                    Engine.Frame();
                    Engine.Key(key, false);
                    Engine.Frame();
                    break;
                case "tilt":
                    Engine.Tilt(float.Parse(w[1]));
                    Engine.Frame();
                    break;
                case "tap":
                case "swipe":
                    // A tap presses and releases at x. A swipe releases at x plus DX: "swipe 100
                    // 200 -50" presses at 100,200 and releases at 50,200.
                    float x = float.Parse(w[1]), y = float.Parse(w[2]);
                    Engine.Mouse(x, y, true);
                    Engine.Frame();
                    Engine.Mouse(w[0] == "swipe" ? x + float.Parse(w[3]) : x, y, false);
                    Engine.Frame();
                    break;
                case "click":
                    // The rest of the words are joined again, so names with spaces such as "Main
                    // Camera" can be clicked.
                    string name = string.Join(" ", w, 1, w.Length - 1);
                    GameObject target = GameObject.Find(name);
                    // GameObject.Find sees only active objects, so a hidden panel's buttons are
                    // reported here. A collider that exists but is disabled blocks the click.
                    if (target == null) output.Add("no active object " + name);
                    else if (target.GetComponent<Collider>() != null && !target.GetComponent<Collider>().enabled) output.Add(name + " cannot be clicked now");
                    else
                    {
                        // SendMessage calls OnClick on the target's components directly, with no
                        // hit test, and one frame then runs.
                        target.SendMessage("OnClick");
                        Engine.Frame();
                    }
                    break;
                case "button":
                    // The label is joined from the remaining words, as for click.
                    Engine.PressButton(string.Join(" ", w, 1, w.Length - 1));
                    Engine.Frame();
                    break;
                // Prints nothing but the log and the state line.
                case "state":
                    break;
                default:
                    output.Add("commands: frames N, key left|right|escape, tilt X, tap X Y, swipe X Y DX, click NAME, button LABEL, state, quit");
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            // Only missing words, such as "tap 1", and unparsable numbers are caught. Any other
            // exception passes on to Main.
            output.Add("bad command: " + command);
        }
        return output;
    }

    /// <summary>scene, phase, distance, speed, lane, cell type, cells held, score, run's coins and kills, health, hits left, dead, game over shown, paused, and the stored C_KEY, C_COINS and C_HIGHSCORE.</summary>
    public static string State()
    {
        string s = "scene=" + Engine.Scene;
        CharacterScript2 c = Scenes.Controller;
        // Every figure below needs the sd2 scene, a built controller and its health reference. In
        // the menu only the scene, pause and stored values show.
        if (Engine.Scene == "sd2" && c != null && c._TempRef != null)
        {
            Motor m = c.motor;
            CharacterHealth h = c._TempRef;
            // Distance and speed print with two decimals, so 12.345 shows as 12.35.
            s += " phase=" + c.nCurPhase + " distance=" + m.fCDistance.ToString("0.00") + " speed=" + m.SpeedFwd.ToString("0.00")
                + " lane=" + m.nDirIdx + " cell=" + m.curPlatform.type + " cells=" + c.aCells.Count
                + " score=" + GameScore.CalculateScore() + " coins=" + GameScore.coinsCollected + " kills=" + GameScore.zombieKilled
                + " health=" + h.health + " hits=" + DeathByCollision.nHitLimit + " dead=" + h.dead + " gameover=" + Scenes.GameOverRoot.activeSelf;
        }
        // PlayerPrefs.GetInt returns 0 for a key that was never stored.
        return s + " paused=" + GamePause.isPaused + " C_KEY=" + PlayerPrefs.GetInt("C_KEY", 0)
            + " C_COINS=" + PlayerPrefs.GetInt("C_COINS", 0) + " C_HIGHSCORE=" + PlayerPrefs.GetInt("C_HIGHSCORE", 0);
    }
}
