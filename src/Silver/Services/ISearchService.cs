/*
 * Declares building the search fields a controller starts with by default.
 */
using Silver.BusinessControllers;
using Silver.Models;

namespace Silver.Services
{
    public interface ISearchService
    {
        List<SearchFieldModel> GetControllerDefaultSearchFields(SilverBusinessController controller);
    }
}
