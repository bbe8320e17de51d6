/*
 * Turns a controller's configured default search fields into search models.
 */
using Silver.BusinessControllers;
using Silver.Models;

namespace Silver.Services
{
    public class SearchService : ISearchService
    {
        public List<SearchFieldModel> GetControllerDefaultSearchFields(SilverBusinessController controller)
        {
            // Value is turned into text and a null Value stays null; ValueEnd is copied unchanged,
            // and each call returns a new list.
            return controller.Configuration.DefaultSearchFields
                .Select(x => new SearchFieldModel { PropertyName = x.PropertyName, Operator = x.Operator, Value = x.Value?.ToString(), ValueEnd = x.ValueEnd })
                .ToList();
        }
    }
}
