/*
 * Settings of one business controller: its name, icon and entity, its entity lists, main list
 * settings, an optional Kanban board, sub-controllers, user actions and default search fields. The
 * collections and main list settings are created empty, while Kanban starts null.
 */
using Silver.Models;
using Silver.Models.Actions;
using Silver.Models.EditModel.Controller;

namespace Silver.Configuration
{
    public class BusinessControllerConfiguration
    {
        public string Name { get; set; }

        public string Icon { get; set; }

        public string BusinessEntity { get; set; }

        public List<BusinessEntityListConfiguration> BusinessEntityLists { get; set; } = new();

        public MainListConfiguration MainListConfiguration { get; set; } = new();

        public KanbanModel Kanban { get; set; }

        public List<BusinessSubController> SubControllers { get; set; } = new();

        public List<UserAction> UserActions { get; set; } = new();

        public List<SearchFieldModel> DefaultSearchFields { get; set; } = new();
    }
}
