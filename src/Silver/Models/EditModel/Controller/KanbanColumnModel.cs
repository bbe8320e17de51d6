/*
 * One Kanban column: its title and icon, whether cards can be added and the column toggled,
 * expanded by default, with selected and transition value lists that both start empty.
 */
namespace Silver.Models.EditModel.Controller
{
    public class KanbanColumnModel
    {
        public string Title { get; set; }

        public string Icon { get; set; }

        public bool AllowAdd { get; set; }

        public bool AllowToggle { get; set; }

        public bool IsExpanded { get; set; } = true;

        public List<string> SelectedValues { get; set; } = new();

        public List<string> TransitionValues { get; set; } = new();
    }
}
