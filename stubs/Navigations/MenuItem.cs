// Stand-in for Syncfusion Blazor's MenuItem (not served here)
namespace Syncfusion.Blazor.Navigations
{
    public class MenuItem
    {
        public string Id { get; set; }

        public string Text { get; set; }

        public string IconCss { get; set; }
    }
}
