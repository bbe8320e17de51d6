/*
 * How a user action runs; only Queue makes ActionHandlerScopeRegistry list the action in the queue
 * while it runs.
 */
namespace Silver.Models.Actions
{
    public enum ActionRunType
    {
        None,
        Direct,
        Queue
    }
}
