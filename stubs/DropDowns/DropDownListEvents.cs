// Stand-in for Syncfusion Blazor's DropDownListEvents (not served here)
namespace Syncfusion.Blazor.DropDowns
{
    public class DropDownListEvents<TValue, TItem> : DropDownEvents<TValue, TItem>
    {
    }
}
