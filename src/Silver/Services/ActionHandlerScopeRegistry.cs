/*
 * Runs a user action's work delegate while keeping the shared ActionQueueService state current.
 * Queue actions sit in the solution's in-queue list during the run, and the outcome updates the
 * failed-actions map, which is keyed by action id and entity key.
 */
using Silver.BusinessEntities;
using Silver.Models.Actions;

namespace Silver.Services
{
    public static class ActionHandlerScopeRegistry
    {
        /// <summary>
        /// Runs a user action on an entity; a Queue action stands in the queue while it runs, a failed run is recorded
        /// </summary>
        public static async Task RunUserAction(IActionQueueService actionQueueService, UserAction action, IBusinessEntity entity, string solutionId, string controllerName, string businessEntityName, Func<Task> run)
        {
            var queued = new QueuedUserAction { UserAction = action, BusinessEntity = entity, ControllerName = controllerName };
            // GetOrAdd creates one list for each solution, but the list itself is not thread-safe,
            // which is why Add and Remove are locked.
            var queue = actionQueueService.InQueueActions.GetOrAdd(solutionId, _ => new List<QueuedUserAction>());
            var failureKey = (action.ActionId, entity.KeyProperty.ValueToString);

            if (action.ActionRunType == ActionRunType.Queue)
            {
                lock (queue)
                {
                    queue.Add(queued);
                }
            }

            try
            {
                await run();
                // A successful run clears an earlier failure for the same action and entity, so
                // the map holds only failures still current.
                actionQueueService.FailedActions.TryRemove(failureKey, out _);
            }
            catch (Exception ex)
            {
                // Records the message and then rethrows, so callers still see the exception.
                actionQueueService.FailedActions[failureKey] = ex.Message;
                throw;
            }
            finally
            {
                // Runs on success and failure alike. For non-Queue actions the entry was never
                // added, and Remove just returns false.
                lock (queue)
                {
                    queue.Remove(queued);
                }
            }
        }
    }
}
