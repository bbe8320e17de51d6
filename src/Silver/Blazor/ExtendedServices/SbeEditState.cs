/*
 * Holds one entity with its controller and card for a page, plus a random StateId and an OnRefresh
 * event. RequestRefresh raises the event so that every subscribed component can re-render.
 * UserActions reads the controller's configured actions on each access rather than copying them.
 */
using Silver.BusinessControllers;
using Silver.BusinessEntities;
using Silver.Core;
using Silver.Models.Actions;
using Silver.Models.Template;

namespace Silver.Blazor.ExtendedServices
{
    /// <summary>
    /// The state of one business entity shown or edited on a page, shared by the components below it
    /// </summary>
    public class SbeEditState
    {
        public SbeEditState(SilverSolution solution, SilverBusinessController controller, SilverBusinessEntity sbe, BusinessEntityCard card, IServiceProvider serviceProvider)
        {
            Controller = controller;
            Sbe = sbe;
            Card = card;
        }

        public SilverBusinessController Controller { get; }

        public SilverBusinessEntity Sbe { get; }

        public BusinessEntityCard Card { get; }

        public List<UserAction> UserActions => Controller.Configuration.UserActions;

        /// <summary>
        /// A new GUID for each instance, so two states for the same entity still get distinct ids.
        /// </summary>
        public string StateId { get; } = Guid.NewGuid().ToString();

        public bool ShowAsActionForm { get; set; }

        public event Action OnRefresh;

        public void RequestRefresh()
        {
            // With no subscribers the null-conditional call does nothing.
            OnRefresh?.Invoke();
        }
    }
}
