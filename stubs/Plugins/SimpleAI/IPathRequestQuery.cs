// Stands in for the SimpleAI library's IPathRequestQuery: only what the game's scripts call (a message argument).
// Declaring SimpleAI.Navigation also gives the namespace SimpleAI that Pet.cs imports; the agent components
// are in the global namespace (as in Unity), so both `using SimpleAI;` and `using SimpleAI.Navigation;` reach them.
namespace SimpleAI.Navigation
{
    /// <summary>
    /// A path request, passed with the OnPathRequestSucceeded message.
    /// </summary>
    public interface IPathRequestQuery
    {
    }
}
