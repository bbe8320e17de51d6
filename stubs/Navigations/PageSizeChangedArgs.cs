// Stand-in for Syncfusion Blazor's PageSizeChangedArgs (not served here)
namespace Syncfusion.Blazor.Navigations
{
    public class PageSizeChangedArgs
    {
        public int CurrentPageSize { get; set; }
    }
}
