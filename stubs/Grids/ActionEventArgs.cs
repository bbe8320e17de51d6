// Stand-in for Syncfusion Blazor's grid ActionEventArgs (not served here)
namespace Syncfusion.Blazor.Grids
{
    public class ActionEventArgs<TValue>
    {
        public Action RequestType { get; set; }
    }
}
