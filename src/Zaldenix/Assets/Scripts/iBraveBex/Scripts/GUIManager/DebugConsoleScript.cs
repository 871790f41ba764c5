/*
 * Registers in-game debug console commands that change logging and clear saved preferences without
 * a rebuild. The first instance to wake registers four commands with DebugConsole. Each command is
 * a handler that takes the typed words and returns the text the console shows, with args[1] being
 * the word after the command. The log commands add or remove outputs on Logger's multicast LogFunc
 * delegate or set its static level.
 */
using UnityEngine;
using System;

/**
 * a class for registering in-game debug commands so that you don't have to redeploy the game every time you want to fix
 * something stupid.  Hopefully we'll be able to let the libras and testers use the debugger
 */
public class DebugConsoleScript : MonoBehaviour
{
    /// <summary>
    /// The first instance to Awake claims this, so the commands are registered once even if more
    /// instances wake later.
    /// </summary>
    static DebugConsoleScript _inst;
    public void toggleConsole()
    {
        DebugConsole.IsOpen = !DebugConsole.IsOpen;
    }

    /**
     * this is where you register a debug command.  The first parameter is how you activate the command, the second
     * is a function with the signature func(string[]args):object.
     */
    public void Awake()
    {
        if (_inst == null)
        {
            _inst = this;

            DebugConsole.RegisterCommand("log", AddLogTarget);
            DebugConsole.RegisterCommand("stoplog", RemoveLogTarget);
            DebugConsole.RegisterCommand("loglevel", SetLogLevel);
            DebugConsole.RegisterCommand("clearprefs", ClearPlayerPrefs);
        }

    }

    /// <summary>
    /// Clears all preferences first, then loads the scene named UIScene.
    /// </summary>
    public object LogOut(string[] args)
    {
        ClearPlayerPrefs(args);
        Application.LoadLevel("UIScene");
        return "logging out";
    }
    public object ClearPlayerPrefs(string[] args)
    {
        PlayerPrefs.DeleteAll();
        return "player prefs cleared";
    }
    public object SetLogLevel(string[] args)
    {
        if (args.Length > 1)
        {
            string level = args[1];
            int intLevel = 0;
            // A number is stored as the level directly; otherwise the text is matched to a
            // Logger.Level name ignoring case and mapped through levelToInt. An unknown name or a
            // missing argument falls through to the usage text.
            if (Int32.TryParse(level, out intLevel))
            {
                Logger._level = intLevel;
                return "log level set!";
            }
            else
            {
                Array enumvals = Enum.GetValues(typeof(Logger.Level));
                foreach (var val in enumvals)
                {
                    if (val.ToString().ToLower().Equals(level.ToLower()))
                    {
                        Logger._level = Logger.levelToInt[(Logger.Level)val];
                        return "log level set!";
                    }
                }
            }
        }
        return 
                "error in usage.  Correct usage:\n" +
                "loglevel *level*\n" +
                "Level can be 0-10 or any of the enums specified in the Logger.Level enum " +
                "The purpose of setting a log level "+
                " is to filter out spammy messages to see more critical ones, or turn the logger off"+
                " altogether if you don't want any messages to be logged.";
    }
    public object AddLogTarget(string[] args)
    {
        if (args.Length > 1)
        {
            // Echoes the target name through the outputs already attached, before the new one is
            // added.
            Logger.Log(args[1]);
            switch (args[1])
            {
                case "console":
                    // Adding the same target twice makes it receive every message twice; each
                    // stoplog removes one copy.
                    Logger.LogFunc += ConsoleLog;
                    return "console logging";
                case "debug":
                    Logger.LogFunc += UnityEngine.Debug.Log;
                    return "default logging";
            }
        }
        return "error in usage.  Correct usage:\n" +
                "log *target*\n" +
                "Starts logging on the targeted output."+
                "  Currently this supports console," +
                " which traces to the debug console itself, and debug which traces to " +
                "the Debug.Log function.  More than one function can be actively logging, and in fact " +
                "the same function can be logging multiple times, so be careful how you add targets to the logger.";
    }
    public object RemoveLogTarget(string[] args)
    {
        if (args.Length > 1)
        {
            Logger.Log(args[1]);
            switch (args[1])
            {
                case "console":
                    Logger.LogFunc -= ConsoleLog;
                    return "console logging removed";
                case "debug":
                    Logger.LogFunc -= UnityEngine.Debug.Log;
                    return "default logging removed";
            }
        }
        return "error in usage.  Correct usage:\n" +
                "stoplog *target*\n" +
                "Removes one instance of the passed log target (same options as log)";
    }

    /// <summary>
    /// A static method, so the delegate that stoplog builds compares equal to the one that log
    /// added, and -= can remove it.
    /// </summary>
    public static void ConsoleLog(object message)
    {
        DebugConsole.Log(message);
    }

}
