/*
 * A configurable condition on an entity: while inactive it always holds, and while active it holds
 * only where its search field matches.
 */
using Silver.BusinessEntities;
using Silver.Models;

namespace Silver.Configuration
{
    public class SilverMethod
    {
        public bool IsActive { get; set; }

        public SearchFieldModel Condition { get; set; }

        public bool Holds(IBusinessEntity entity)
        {
            return !IsActive || Condition.Matches(entity);
        }
    }
}
