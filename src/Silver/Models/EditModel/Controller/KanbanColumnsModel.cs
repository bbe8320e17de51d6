/*
 * Holds the columns of a Kanban board, starting with none.
 */
namespace Silver.Models.EditModel.Controller
{
    public class KanbanColumnsModel
    {
        public List<KanbanColumnModel> Columns { get; set; } = new();
    }
}
