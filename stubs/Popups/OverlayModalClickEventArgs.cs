// Stand-in for Syncfusion Blazor's OverlayModalClickEventArgs (not served here)
namespace Syncfusion.Blazor.Popups
{
    public class OverlayModalClickEventArgs
    {
    }
}
