/*
 * Settings of one entity list: its name, lazy loading and list property mappings.
 */
namespace Silver.Configuration
{
    public class BusinessEntityListConfiguration
    {
        public string Name { get; set; }

        public bool UseLazyLoad { get; set; }

        public BusinessEntityListBaseConfiguration Base { get; set; } = new();
    }
}
