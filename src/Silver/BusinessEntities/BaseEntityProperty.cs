/*
 * Pairs a base property mapping with its optional lookup and builds search fields and value
 * comparisons from the mapping's data type. GetSearchFieldModel picks Contains for strings and EQ
 * otherwise, and Compare parses both values by that type before comparing them.
 */
using System.Globalization;
using Silver.Configuration;
using Silver.Models;

namespace Silver.BusinessEntities
{
    public class BaseEntityProperty
    {
        public BaseEntityProperty(BaseEntityPropertyMapping mapping, SilverLookUp inputLookUp)
        {
            Mapping = mapping;
            InputLookUp = inputLookUp;
        }

        public BaseEntityPropertyMapping Mapping { get; }

        public SilverLookUp InputLookUp { get; }

        public SearchFieldModel GetSearchFieldModel()
        {
            return new SearchFieldModel
            {
                PropertyName = Mapping.BaseEntityPropertyName,
                Operator = Mapping.DataType == "string" ? "Contains" : "EQ"
            };
        }

        /// <summary>
        /// Compares two values by the data type of this property; null where one of them does not parse as that type
        /// </summary>
        public int? Compare(string left, string right)
        {
            switch (Mapping.DataType)
            {
                // Both int and float parse as double with the invariant culture, so "10" against
                // "9.5" gives 1, where text order would put "10" first.
                case "int":
                case "float":
                    return double.TryParse(left, NumberStyles.Float, CultureInfo.InvariantCulture, out double leftNumber)
                        && double.TryParse(right, NumberStyles.Float, CultureInfo.InvariantCulture, out double rightNumber)
                        ? leftNumber.CompareTo(rightNumber) : null;
                // Dates parse with the invariant culture, so the result does not depend on the
                // server's culture, and a value that fails to parse makes the result null.
                case "datetime":
                    return DateTime.TryParse(left, CultureInfo.InvariantCulture, out DateTime leftDate)
                        && DateTime.TryParse(right, CultureInfo.InvariantCulture, out DateTime rightDate)
                        ? leftDate.CompareTo(rightDate) : null;
                // Every other data type, including string and unknown ones, compares as text
                // ignoring case, and null on either side gives null rather than an order.
                default:
                    return left == null || right == null ? null : string.Compare(left, right, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
