/*
 * Declares the operations on business controllers and the data they return. They cover finding a
 * controller by name and list and loading pages of its entities with search, sort, grouping, start
 * and count. They also load a sub-controller's entities for a parent, create an empty list, fill
 * lookup combo boxes, and save or delete an entity, with Errors holding what the last operation
 * reported.
 */
using Silver.BusinessControllers;
using Silver.BusinessEntities;
using Silver.Configuration;
using Silver.Core;
using Silver.Models;
using Silver.Models.ViewModels;

namespace Silver.Services
{
    public interface IControllerService
    {
        /// <summary>
        /// The errors of the last operation
        /// </summary>
        Errors Errors { get; }

        SilverBusinessController GetController(string name, string listName);

        Task<SilverBusinessEntityList> GetSbelAsync(SilverBusinessController controller, List<SearchFieldModel> searchFields, SortFieldsModel sortField, string groupBy, int start, int count);

        /// <summary>
        /// Does the same load as the overload above, but the controller is given by name, with an
        /// optional list name.
        /// </summary>
        Task<SilverBusinessEntityList> GetSbelAsync(string controllerName, List<SearchFieldModel> searchFields, SortFieldsModel sortField, string groupBy, int start, int count, string listName = null);

        Task<SilverBusinessEntityList> GetSubController(SilverBusinessController subController, IBusinessEntity parent, BusinessSubController businessSubController, List<SearchFieldModel> searchFields = null);

        SilverBusinessEntityList GetNewSbel(string controllerName);

        Task<List<SilverComboBoxModel>> GetLookupComboBox(SilverSolution solution, string lookupName);

        Task<SilverActionResult> UpdateSbeAsync(IBusinessEntity entity, bool checkPermission = true, bool refreshLookUps = true);

        /// <summary>
        /// Deletes the entity's record; controller and reload are taken as SilverContextMenu passes them, the deletion needs neither
        /// </summary>
        Task<SilverActionResult> DeleteSbeAsync(IBusinessEntity entity, SilverBusinessController controller = null, bool checkPermission = true, bool reload = true);
    }
}
