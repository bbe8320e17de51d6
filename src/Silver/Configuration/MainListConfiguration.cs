/*
 * Main list display settings: 15 rows per page and the List view mode by default, plus an optional
 * grid template and container class.
 */
namespace Silver.Configuration
{
    public class MainListConfiguration
    {
        public int PageSize { get; set; } = 15;

        public string ListViewMode { get; set; } = "List";

        public string GridTemplate { get; set; }

        public string GridContainerClass { get; set; }

        public MainListBaseConfiguration Base { get; set; } = new();
    }
}
