/*
 * Wraps one entity as a single-item context, so a method evaluated against it tests just that
 * entity.
 */
using Silver.BusinessEntities;

namespace Silver.Services
{
    public class BusinessEntityMethodEvaluatorContext : IMethodEvaluatorContext
    {
        public BusinessEntityMethodEvaluatorContext(IBusinessEntity businessEntity)
        {
            BusinessEntities = new[] { businessEntity };
        }

        public IEnumerable<IBusinessEntity> BusinessEntities { get; }
    }
}
