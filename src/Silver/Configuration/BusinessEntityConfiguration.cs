/*
 * Settings of one business entity: its name and controller, the names of its key and display
 * properties, create, update and delete permissions, lazy loading, extended methods and base
 * property mappings.
 */
namespace Silver.Configuration
{
    public class BusinessEntityConfiguration
    {
        public string Name { get; set; }

        public string BusinessControllerName { get; set; }

        public string KeyProperty { get; set; }

        public string DisplayProperty { get; set; }

        public bool AllowCreate { get; set; }

        public bool AllowUpdate { get; set; }

        public bool AllowDelete { get; set; }

        public bool UseLazyLoad { get; set; }

        public List<ExtendedMethodConfiguration> ExtendedMethods { get; set; } = new();

        public BusinessEntityBaseConfiguration Base { get; set; } = new();
    }
}
