// Stand-in for Syncfusion Blazor's CardClickEventArgs (not served here)
namespace Syncfusion.Blazor.Kanban
{
    public class CardClickEventArgs<TValue>
    {
        public TValue Data { get; set; }

        public bool Cancel { get; set; }
    }
}
