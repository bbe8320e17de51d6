/*
 * One combo box item: display text, string value, CSS icon and a grouping key.
 */
namespace Silver.Models.ViewModels
{
    public class SilverComboBoxModel
    {
        public string Text { get; set; }

        public string StringValue { get; set; }

        public string CssIcon { get; set; }

        public string GroupBy { get; set; }
    }
}
