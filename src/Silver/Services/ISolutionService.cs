/*
 * Declares reading the configuration of a loaded solution.
 */
using Silver.Configuration;
using Silver.Core;

namespace Silver.Services
{
    public interface ISolutionService
    {
        SolutionConfiguration GetSolutionConfigurations(SilverSolution solution);
    }
}
