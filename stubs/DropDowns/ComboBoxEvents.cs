// Stand-in for Syncfusion Blazor's ComboBoxEvents (not served here)
namespace Syncfusion.Blazor.DropDowns
{
    public class ComboBoxEvents<TValue, TItem> : DropDownEvents<TValue, TItem>
    {
    }
}
