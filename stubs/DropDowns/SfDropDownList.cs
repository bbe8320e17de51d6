// Stand-in for Syncfusion Blazor's SfDropDownList (not served here)
namespace Syncfusion.Blazor.DropDowns
{
    public class SfDropDownList<TValue, TItem> : SfDropDownBase<TValue, TItem>
    {
    }
}
