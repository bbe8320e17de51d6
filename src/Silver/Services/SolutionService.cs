/*
 * Hands back the solution's own configuration object; a null solution throws
 * NullReferenceException.
 */
using Silver.Configuration;
using Silver.Core;

namespace Silver.Services
{
    public class SolutionService : ISolutionService
    {
        public SolutionConfiguration GetSolutionConfigurations(SilverSolution solution)
        {
            return solution.Configuration;
        }
    }
}
