/*
 * List column settings of a property: whether it is a column, whether it is sortable, its width,
 * and a method.
 */
namespace Silver.Configuration
{
    public class PropertyListMapping
    {
        public bool ListColumnField { get; set; }

        public bool AllowSorting { get; set; }

        public string ColumnWidth { get; set; }

        public SilverMethod ListColumnFieldMethod { get; set; }
    }
}
