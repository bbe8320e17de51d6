/*
 * Decides whether a user action is visible and enabled for an entity, and runs it. The visibility
 * and enable checks wrap the synchronous SilverMethod results in completed tasks and treat a
 * missing method as true. RunUserAction applies the action's extended method to the entity, saves
 * the entity through the controller service, and turns any result other than Done into an
 * exception.
 */
using Silver.BusinessEntities;
using Silver.Core;
using Silver.Models.Actions;

namespace Silver.Services
{
    public class ActionService : IActionService
    {
        private readonly IControllerService controllerService;

        public ActionService(IControllerService controllerService)
        {
            this.controllerService = controllerService;
        }

        public Task<bool> EvaluateUserActionVisibility(SilverSolution solution, UserAction action, IBusinessEntity entity)
        {
            return Task.FromResult(action.VisibilityMethod?.Holds(entity) ?? true);
        }

        public Task<bool> EvaluateUserActionEnable(SilverSolution solution, UserAction action, IBusinessEntity entity)
        {
            return Task.FromResult(action.EnableMethod?.Holds(entity) ?? true);
        }

        /// <summary>
        /// Runs the action's extended method on the entity and saves it; throws where the method's condition no longer holds
        /// </summary>
        public async Task RunUserAction(SilverSolution solution, UserAction action, IBusinessEntity entity, string stateId)
        {
            // First throws when no extended method in the entity's configuration has the action's
            // name. Run throws when its condition fails, before anything is saved.
            entity.Configuration.ExtendedMethods.First(x => x.Name == action.ExtendedMethod).Run(entity);

            var result = await controllerService.UpdateSbeAsync(entity);
            if (result.Result != SilverActionResult.SilverActionsResults.Done)
            {
                // The message joins the controller service's error messages with commas, so two
                // errors A and B give "A, B".
                throw new InvalidOperationException(string.Join(", ", controllerService.Errors.Select(x => x.Message)));
            }
        }
    }
}
