// Stand-in for Syncfusion Blazor's SfComboBox (not served here)
namespace Syncfusion.Blazor.DropDowns
{
    public class SfComboBox<TValue, TItem> : SfDropDownBase<TValue, TItem>
    {
    }
}
