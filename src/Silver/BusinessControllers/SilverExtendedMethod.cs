/*
 * Wraps one extended method configuration for a controller and exposes its name; the configuration
 * decides when and how the method runs.
 */
using Silver.Configuration;

namespace Silver.BusinessControllers
{
    public class SilverExtendedMethod
    {
        public SilverExtendedMethod(ExtendedMethodConfiguration configuration)
        {
            Configuration = configuration;
        }

        public ExtendedMethodConfiguration Configuration { get; }

        public string Name => Configuration.Name;
    }
}
