/*
 * Wraps one lookup configuration for use as a property's input lookup.
 */
using Silver.Configuration;

namespace Silver.BusinessEntities
{
    public class SilverLookUp
    {
        public SilverLookUp(LookupConfiguration configuration)
        {
            Configuration = configuration;
        }

        public LookupConfiguration Configuration { get; }
    }
}
