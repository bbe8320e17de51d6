/*
 * Contract for rendering a sub-controller's list, by default with 15 rows per page and with no
 * search button and no title.
 */
using Microsoft.AspNetCore.Components;
using Silver.Configuration;

namespace Silver.Blazor.ExtendedServices
{
    public interface ISubControllerRenderer
    {
        RenderFragment Render(BusinessSubController controller, string title = null, int initialPageSize = 15, bool showSearchBtn = false, bool showTitle = false);
    }
}
