// Stands in for the SimpleAI library's path request: the straight line a NavigationAgentComponent follows.
namespace SimpleAI.Navigation
{
    internal sealed class StraightPathRequest : IPathRequestQuery
    {
    }
}
