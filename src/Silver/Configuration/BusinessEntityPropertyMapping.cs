/*
 * Settings of one entity property: its name and position, its visibility, search and group-by
 * flags, and its list, input, order and base mappings. Each nested mapping starts as a new object.
 */
namespace Silver.Configuration
{
    public class BusinessEntityPropertyMapping
    {
        public string PropertyName { get; set; }

        public int OrdinalPosition { get; set; }

        public bool HideFromUI { get; set; }

        public bool SearchField { get; set; }

        public bool GroupByField { get; set; }

        public PropertyListMapping List { get; set; } = new();

        public PropertyInputMapping Input { get; set; } = new();

        public PropertyOrderMapping Order { get; set; } = new();

        public BaseEntityPropertyMapping Base { get; set; } = new();
    }
}
