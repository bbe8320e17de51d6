// Stand-in for Syncfusion Blazor's SelectEventArgs (not served here)
namespace Syncfusion.Blazor.DropDowns
{
    public class SelectEventArgs<TItem>
    {
        public TItem ItemData { get; set; }
    }
}
