using System.Collections.Generic;

/**
 * Game logger: messages go to every target added to LogFunc (the debug console, Debug.Log),
 * filtered by _level (0 = off, 10 = everything).
 */
public static class Logger
{
    public enum Level
    {
        Off,
        Error,
        Warning,
        Info,
        Debug,
        Verbose
    }

    public static Dictionary<Level, int> levelToInt = new Dictionary<Level, int>
    {
        { Level.Off, 0 },
        { Level.Error, 2 },
        { Level.Warning, 4 },
        { Level.Info, 6 },
        { Level.Debug, 8 },
        { Level.Verbose, 10 }
    };

    public static int _level = 10;

    public delegate void LogDelegate(object message);
    public static event LogDelegate LogFunc;

    public static void Log(string message)
    {
        if (_level >= levelToInt[Level.Info] && LogFunc != null)
        {
            LogFunc(message);
        }
    }
}
