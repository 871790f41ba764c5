// Stands in for the DebugConsole library (Unify-wiki in-game console): only what the game's scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registered commands, run by the host with Run(line). As in the console the scripts were written for, a
/// command gets every word of the line, its own name as args[0] (DebugConsoleScript reads its argument at args[1]).
/// </summary>
public static class DebugConsole
{
    private static readonly Dictionary<string, DebugCommand> _commands =
        new Dictionary<string, DebugCommand>(StringComparer.OrdinalIgnoreCase);

    public static bool IsOpen { get; set; }

    public static void RegisterCommand(string name, DebugCommand callback)
    {
        _commands[name] = callback;
    }

    public static void Log(object message)
    {
        Debug.Log("[DebugConsole] " + message);
    }

    /// <summary>
    /// Runs one typed line: the first word names the command. Logs and returns the command's result;
    /// an unknown name logs "Unknown command" and returns null, a command that throws logs the error and returns null.
    /// </summary>
    public static object Run(string line)
    {
        string[] words = (line ?? string.Empty).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return null;
        }

        DebugCommand command;
        if (!_commands.TryGetValue(words[0], out command))
        {
            Log("Unknown command: " + words[0]);
            return null;
        }

        object result;
        try
        {
            result = command(words);
        }
        catch (Exception e)
        {
            // as Unity logs an exception in a script's callback and goes on
            Debug.LogError(e.GetType().Name + ": " + e.Message + " in command " + words[0] + "\n" + e.StackTrace);
            return null;
        }
        Log(result);
        return result;
    }
}
