// Stand-in for Syncfusion Blazor's SfDialogService (not served here): injected, no member called
namespace Syncfusion.Blazor.Popups
{
    public class SfDialogService
    {
    }
}
