/*
 * Supplies the entities that a method is evaluated against.
 */
using Silver.BusinessEntities;

namespace Silver.Services
{
    public interface IMethodEvaluatorContext
    {
        IEnumerable<IBusinessEntity> BusinessEntities { get; }
    }
}
