// Stand-in for Syncfusion Blazor's drop-down ChangeEventArgs (not served here)
namespace Syncfusion.Blazor.DropDowns
{
    public class ChangeEventArgs<TValue, TItem>
    {
        public TValue Value { get; set; }

        public TItem ItemData { get; set; }
    }
}
