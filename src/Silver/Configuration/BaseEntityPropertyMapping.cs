/*
 * Maps a property to a base entity property, with DataType defaulting to "string". For example,
 * entity Customer and property Name give the full name Customer.Name.
 */
namespace Silver.Configuration
{
    public class BaseEntityPropertyMapping
    {
        public string BaseEntity { get; set; }

        public string BaseEntityPropertyName { get; set; }

        public string DataType { get; set; } = "string";

        public bool TreatAsBoolean { get; set; }

        public string LookUp { get; set; }

        public string FullBasePropertyName => $"{BaseEntity}.{BaseEntityPropertyName}";
    }
}
