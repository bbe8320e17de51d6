using System.Collections.Concurrent;
using Silver.Models.Actions;

namespace Silver.Services
{
    public interface IActionQueueService
    {
        /// <summary>
        /// The queued action runs in progress, by solution
        /// </summary>
        ConcurrentDictionary<string, List<QueuedUserAction>> InQueueActions { get; }

        /// <summary>
        /// The message of the last run of an action on an entity, where that run failed
        /// </summary>
        ConcurrentDictionary<(string ActionId, string EntityKey), string> FailedActions { get; }
    }
}
