/*
 * Wraps a business entity card in a render fragment that, when rendered, places one BeTemplateView
 * component with the card as its Card parameter.
 */
using Microsoft.AspNetCore.Components;
using Silver.Blazor.Components.BusinessEntity.BeViewComponents;
using Silver.Models.Template;

namespace Silver.Blazor.ExtendedServices
{
    public class CardViewRenderer : ICardViewRenderer
    {
        public RenderFragment Render(BusinessEntityCard card)
        {
            return builder =>
            {
                // The sequence numbers are constants so that Blazor's diff can match the same
                // component across renders.
                builder.OpenComponent<BeTemplateView>(0);
                builder.AddComponentParameter(1, nameof(BeTemplateView.Card), card);
                builder.CloseComponent();
            };
        }
    }
}
