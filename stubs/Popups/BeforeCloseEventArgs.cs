// Stand-in for Syncfusion Blazor's BeforeCloseEventArgs (not served here)
namespace Syncfusion.Blazor.Popups
{
    public class BeforeCloseEventArgs
    {
    }
}
