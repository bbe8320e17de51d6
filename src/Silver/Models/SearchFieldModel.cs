/*
 * A search condition on one property, tested against an entity by Matches. The text operators
 * Contains, StartsWith and EndsWith work on the lookup text when there is one, and otherwise on
 * the raw value, ignoring case. The other operators compare the raw value through the property's
 * typed Compare.
 */
using Silver.BusinessEntities;

namespace Silver.Models
{
    public class SearchFieldModel
    {
        public string PropertyName { get; set; }

        public string Operator { get; set; }

        /// <summary>
        /// A string, or a List of strings for In and NotIn
        /// </summary>
        public object Value { get; set; }

        public string ValueEnd { get; set; }

        public bool DefaultOperator => Operator == "Contains" || Operator == "EQ";

        public bool Matches(IBusinessEntity entity)
        {
            var property = entity.Property(PropertyName);
            // A single Value becomes a one-item list and null becomes the empty string, so
            // values[0] exists for any non-list Value.
            var values = Value as List<string> ?? new List<string> { Value?.ToString() ?? "" };
            // Lookup text wins over the raw value, and null on both gives the empty string.
            var text = property.LookUpValue?.ToString() ?? property.ValueToString ?? "";

            // Lowercasing lets the configuration write an operator in any case, such as EQ or eq,
            // while an unknown operator matches nothing.
            switch (Operator.ToLower())
            {
                // An empty search value matches every entity, since any text contains the empty
                // string.
                case "contains":
                    return text.Contains(values[0], StringComparison.OrdinalIgnoreCase);
                case "startswith":
                    return text.StartsWith(values[0], StringComparison.OrdinalIgnoreCase);
                case "endswith":
                    return text.EndsWith(values[0], StringComparison.OrdinalIgnoreCase);
                case "eq":
                    // A value that fails to parse as the property's type makes Compare null, and
                    // null == 0 is false, so such an entity does not match.
                    return property.Base.Compare(property.ValueToString, values[0]) == 0;
                case "ne":
                    // The pattern needs a real result, so an unparsable value matches neither EQ
                    // nor NE.
                    return property.Base.Compare(property.ValueToString, values[0]) is int ne && ne != 0;
                case "in":
                    return values.Any(x => property.Base.Compare(property.ValueToString, x) == 0);
                case "notin":
                    // NotIn needs every listed value to parse and differ, so a single unparsable
                    // item excludes the entity.
                    return values.All(x => property.Base.Compare(property.ValueToString, x) is int notIn && notIn != 0);
                case "between":
                    // The range is inclusive: for an int property with value 5, Value "1" and
                    // ValueEnd "5" give 1 >= 0 and 0 <= 0, so it matches.
                    return property.Base.Compare(property.ValueToString, values[0]) >= 0 && property.Base.Compare(property.ValueToString, ValueEnd) <= 0;
                case "notbetween":
                    // Lifted comparisons with null are false, so an unparsable bound never makes
                    // NotBetween true by itself.
                    return property.Base.Compare(property.ValueToString, values[0]) < 0 || property.Base.Compare(property.ValueToString, ValueEnd) > 0;
                default:
                    return false;
            }
        }
    }
}
