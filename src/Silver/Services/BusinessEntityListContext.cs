/*
 * Gives method evaluation the Data of each item of an entity list as the entities it tests.
 */
using Silver.BusinessEntities;

namespace Silver.Services
{
    public class BusinessEntityListContext : IMethodEvaluatorContext
    {
        public BusinessEntityListContext(SilverBusinessEntityList sbel)
        {
            BusinessEntities = sbel.Select(x => x.Data);
        }

        public IEnumerable<IBusinessEntity> BusinessEntities { get; }
    }
}
