/*
 * Holds the property mappings of a list, starting with an empty list.
 */
namespace Silver.Configuration
{
    public class BusinessEntityListBaseConfiguration
    {
        public List<BusinessEntityPropertyMapping> ListPropertyMappings { get; set; } = new();
    }
}
