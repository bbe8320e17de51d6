/*
 * Wraps a business subcontroller and its display options in a Blazor render fragment that, when
 * rendered, emits one SubControllerPage with those values as its parameters.
 */
using Microsoft.AspNetCore.Components;
using Silver.Blazor.Components.BusinessController;
using Silver.Configuration;

namespace Silver.Blazor.ExtendedServices;

/// <summary>
/// Implementación del servicio de renderizado de subcontroladores
/// </summary>
public sealed class SubControllerRenderer : ISubControllerRenderer
{
    /// <summary>
    /// Genera un fragmento de renderizado para un subcontrolador
    /// </summary>
    public RenderFragment Render(
        BusinessSubController controller,
        string? title = null,
        int initialPageSize = 15,
        bool showSearchBtn = false,
        bool showTitle = false)
    {
        // The lambda only captures the arguments; no component exists until Blazor invokes it
        // during a render.
        return builder =>
        {
            // Sequence numbers stay literal and ascending so Blazor's diff can match frames across
            // renders.
            builder.OpenComponent<SubControllerPage>(0);
            builder.AddAttribute(1, nameof(SubControllerPage.BusinessSubController), controller);
            builder.AddAttribute(2, nameof(SubControllerPage.Title), title);
            builder.AddAttribute(3, nameof(SubControllerPage.InitialPageSize), initialPageSize);
            builder.AddAttribute(4, nameof(SubControllerPage.ShowSearchBtn), showSearchBtn);
            builder.AddAttribute(5, nameof(SubControllerPage.ShowTitle), showTitle);
            // Closes the component opened above.
            builder.CloseComponent();
        };
    }
}
