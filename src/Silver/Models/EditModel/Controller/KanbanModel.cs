/*
 * Settings of a controller's Kanban board: whether it and its tooltips are on, the columns source,
 * the content, header and swimlane fields, a card template, and the columns.
 */
namespace Silver.Models.EditModel.Controller
{
    public class KanbanModel
    {
        public bool Enable { get; set; }

        public bool EnableTooltip { get; set; }

        public string ColumnsSource { get; set; }

        public string ContentField { get; set; }

        public bool ShowHeader { get; set; }

        public string HeaderField { get; set; }

        public string Swimlane { get; set; }

        public string CardTemplate { get; set; }

        public KanbanColumnsModel KanbanColumns { get; set; } = new();
    }
}
