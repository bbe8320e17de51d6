/*
 * Switches for the main list: whether search is allowed and whether the title is shown.
 */
namespace Silver.Configuration
{
    public class MainListBaseConfiguration
    {
        public bool AllowSearch { get; set; }

        public bool ShowTitle { get; set; }
    }
}
