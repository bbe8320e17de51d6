// Stand-in for Syncfusion Blazor's RecordDoubleClickEventArgs (not served here)
namespace Syncfusion.Blazor.Grids
{
    public class RecordDoubleClickEventArgs<TValue>
    {
        public TValue RowData { get; set; }
    }
}
