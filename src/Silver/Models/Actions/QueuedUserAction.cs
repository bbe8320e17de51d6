/*
 * Pairs a user action with its entity and controller name while it stands in the action queue.
 */
using Silver.BusinessEntities;

namespace Silver.Models.Actions
{
    public class QueuedUserAction
    {
        public UserAction UserAction { get; set; }

        public IBusinessEntity BusinessEntity { get; set; }

        public string ControllerName { get; set; }
    }
}
