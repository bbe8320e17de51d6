/*
 * Holds an entity's property mappings, starting with an empty list.
 */
namespace Silver.Configuration
{
    public class BusinessEntityBaseConfiguration
    {
        public List<BusinessEntityPropertyMapping> PropertyMappings { get; set; } = new();
    }
}
