/*
 * Declares evaluating a configured method against the entities of a context, and deciding whether
 * a controller lets an entity be created, updated or deleted.
 */
using Silver.BusinessControllers;
using Silver.BusinessEntities;
using Silver.Configuration;

namespace Silver.Services
{
    public interface IMethodEvaluator
    {
        /// <summary>
        /// Whether the method holds for an entity of the context
        /// </summary>
        Task<T> RunMethodCaller<T>(IMethodEvaluatorContext context, SilverMethod method, string caller);

        Task<bool> EvaluateCreate(SilverBusinessController controller, IBusinessEntity entity);

        Task<bool> EvaluateUpdate(SilverBusinessController controller, IBusinessEntity entity);

        Task<bool> EvaluateDelete(SilverBusinessController controller, IBusinessEntity entity);
    }
}
