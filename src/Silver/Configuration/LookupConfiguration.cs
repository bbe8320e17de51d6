/*
 * A named lookup tied to a business controller, whose items are combo box entries.
 */
using Silver.Models.ViewModels;

namespace Silver.Configuration
{
    public class LookupConfiguration
    {
        public string Name { get; set; }

        public string BusinessController { get; set; }

        public List<SilverComboBoxModel> Items { get; set; } = new();
    }
}
