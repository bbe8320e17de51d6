// Stand-in for Syncfusion Blazor's PagerItemClickEventArgs (not served here)
namespace Syncfusion.Blazor.Navigations
{
    public class PagerItemClickEventArgs
    {
        public int CurrentPage { get; set; }
    }
}
