/*
 * Declares the checks of whether a user action on an entity of a solution is shown and enabled,
 * and running it under a given state id.
 */
using Silver.BusinessEntities;
using Silver.Core;
using Silver.Models.Actions;

namespace Silver.Services
{
    public interface IActionService
    {
        Task<bool> EvaluateUserActionVisibility(SilverSolution solution, UserAction action, IBusinessEntity entity);

        Task<bool> EvaluateUserActionEnable(SilverSolution solution, UserAction action, IBusinessEntity entity);

        Task RunUserAction(SilverSolution solution, UserAction action, IBusinessEntity entity, string stateId);
    }
}
