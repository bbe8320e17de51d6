/*
 * Answers method and permission checks from entity data, each wrapped in an already completed
 * task.
 */
using Silver.BusinessControllers;
using Silver.BusinessEntities;
using Silver.Configuration;

namespace Silver.Services
{
    public class MethodEvaluator : IMethodEvaluator
    {
        public Task<T> RunMethodCaller<T>(IMethodEvaluatorContext context, SilverMethod method, string caller)
        {
            // Returns true when method.Holds is true for at least one entity and false for an
            // empty context; the cast through object means T must be bool, or an
            // InvalidCastException is thrown.
            return Task.FromResult((T)(object)context.BusinessEntities.Any(method.Holds));
        }

        /// <summary>
        /// Create and update come from the entity's configuration flags, and delete comes from the
        /// entity itself.
        /// </summary>
        public Task<bool> EvaluateCreate(SilverBusinessController controller, IBusinessEntity entity)
        {
            return Task.FromResult(entity.Configuration.AllowCreate);
        }

        public Task<bool> EvaluateUpdate(SilverBusinessController controller, IBusinessEntity entity)
        {
            return Task.FromResult(entity.Configuration.AllowUpdate);
        }

        public Task<bool> EvaluateDelete(SilverBusinessController controller, IBusinessEntity entity)
        {
            return Task.FromResult(entity.DeletePermission());
        }
    }
}
