/*
 * Contract for turning a business entity card into renderable UI content.
 */
using Microsoft.AspNetCore.Components;
using Silver.Models.Template;

namespace Silver.Blazor.ExtendedServices
{
    public interface ICardViewRenderer
    {
        RenderFragment Render(BusinessEntityCard card);
    }
}
