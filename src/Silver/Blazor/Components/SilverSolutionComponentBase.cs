/*
 * Base for Blazor components that need the SilverSolution, which dependency injection sets through
 * the Solution property.
 */
using Microsoft.AspNetCore.Components;
using Silver.Core;

namespace Silver.Blazor.Components
{
    public class SilverSolutionComponentBase : ComponentBase
    {
        [Inject]
        public SilverSolution Solution { get; set; }
    }
}
