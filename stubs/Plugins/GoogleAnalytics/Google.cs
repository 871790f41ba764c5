// Stands in for the Google Analytics plugin's Google entry point: only what the game's scripts call.
/// <summary>
/// Holds the analytics tracker the game logs to.
/// </summary>
public static class Google
{
    public static GoogleAnalytics analytics = new GoogleAnalytics();
}
