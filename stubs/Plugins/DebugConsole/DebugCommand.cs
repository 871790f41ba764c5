// Stands in for the DebugConsole library's DebugCommand delegate: only what the game's scripts call.
/// <summary>
/// A console command; args holds the typed words, the command's own name first (args[0]).
/// </summary>
public delegate object DebugCommand(params string[] args);
