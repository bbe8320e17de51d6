// Stand-in for Syncfusion Blazor's Kanban DragEventArgs (not served here)
namespace Syncfusion.Blazor.Kanban
{
    public class DragEventArgs<TValue>
    {
    }
}
