/*
 * Adds nothing to its base, so components deriving from it get the injected solution.
 */
namespace Silver.Blazor.Components
{
    public class DraroMexComponentBase : SilverSolutionComponentBase
    {
    }
}
