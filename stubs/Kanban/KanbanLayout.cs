// Part of the stand-in for Syncfusion Blazor's SfKanban (not served here): what the board's child settings hand it
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Kanban
{
    public class KanbanLayout
    {
        public List<KanbanColumn> Columns { get; } = new();

        public KanbanCardSettings Card { get; set; }

        public string SwimlaneKeyField { get; set; }

        public Action Changed { get; set; }
    }
}
