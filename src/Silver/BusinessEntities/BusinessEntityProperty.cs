/*
 * Holds one property of a business entity: its mapping, the current Value and lookup text, and a
 * BaseEntityProperty built from the mapping's base part, with a SilverLookUp when a lookup
 * configuration is given. The name accessors read straight through the mapping.
 */
using Silver.Configuration;

namespace Silver.BusinessEntities
{
    public class BusinessEntityProperty
    {
        public BusinessEntityProperty(BusinessEntityPropertyMapping mapping, LookupConfiguration lookup)
        {
            Mapping = mapping;
            // A null lookup leaves InputLookUp null instead of wrapping null.
            Base = new BaseEntityProperty(mapping.Base, lookup == null ? null : new SilverLookUp(lookup));
        }

        public BusinessEntityPropertyMapping Mapping { get; }

        public BaseEntityProperty Base { get; }

        /// <summary>
        /// Name and MappingPropertyName return the same mapping field.
        /// </summary>
        public string Name => Mapping.PropertyName;

        public string MappingPropertyName => Mapping.PropertyName;

        public string BaseMappingBaseEntityPropertyName => Mapping.Base.BaseEntityPropertyName;

        public string BaseMappingFullName => Mapping.Base.FullBasePropertyName;

        public bool HideFromUI => Mapping.HideFromUI;

        public bool ListColumnField => Mapping.List.ListColumnField;

        public object Value { get; set; }

        /// <summary>
        /// Null when Value is null, and otherwise the value's own ToString.
        /// </summary>
        public string ValueToString => Value?.ToString();

        /// <summary>
        /// The lookup's text for the value, else null
        /// </summary>
        public object LookUpValue { get; set; }
    }
}
