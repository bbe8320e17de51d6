// Stand-in for Syncfusion Blazor's Kanban ActionEventArgs (not served here)
namespace Syncfusion.Blazor.Kanban
{
    public class ActionEventArgs<TValue>
    {
        public string RequestType { get; set; }

        public List<TValue> ChangedRecords { get; set; }
    }
}
