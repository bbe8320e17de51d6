/*
 * A list of business entities that also carries its list configuration, a Base object holding the
 * total match count, and an Errors collection.
 */
using Silver.Configuration;
using Silver.Core;

namespace Silver.BusinessEntities
{
    public class SilverBusinessEntityList : List<SilverBusinessEntity>
    {
        /// <summary>
        /// Leaves Configuration null.
        /// </summary>
        public SilverBusinessEntityList()
        {
        }

        public SilverBusinessEntityList(BusinessEntityListConfiguration configuration)
        {
            Configuration = configuration;
        }

        public BusinessEntityListConfiguration Configuration { get; }

        public SilverBusinessEntityListBase Base { get; } = new();

        public Errors Errors { get; } = new();
    }
}
