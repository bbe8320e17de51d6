/*
 * Shared state for user actions: in-queue actions listed by solution id, and failure messages
 * keyed by action id and entity key.
 */
using System.Collections.Concurrent;
using Silver.Models.Actions;

namespace Silver.Services
{
    public class ActionQueueService : IActionQueueService
    {
        public ConcurrentDictionary<string, List<QueuedUserAction>> InQueueActions { get; } = new();

        public ConcurrentDictionary<(string ActionId, string EntityKey), string> FailedActions { get; } = new();
    }
}
