/*
 * Renders a list of business entities as clickable cards inside one container div, either in list
 * order or grouped by the string value of the property named by the cascading GroupBy model. Each
 * card is wrapped in a cascading SbeEditState built from the solution, the controller, the entity
 * and a card template that is looked up in the solution configuration by the main list's
 * GridTemplate id. Clicking a card navigates to that entity's URL, with a returnurl pointing back
 * to the controller. Nothing is rendered while Sbel is null.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.ExtendedServices;
using Silver.Blazor.Models;
using Silver.BusinessControllers;
using Silver.BusinessEntities;
using Silver.Configuration;
using Silver.Models;
using Silver.Models.Template;
using Silver.Services;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Silver.Blazor.Components.BusinessController.Tables
{
  public class BaseGrid : SilverSolutionComponentBase
  {
#pragma warning disable CS8618
    [Parameter] public SilverBusinessEntityList Sbel { get; set; }
    [Parameter] public EventCallback<SilverBusinessEntity> OnSelection { get; set; }
    [Parameter] public EventCallback OnGroupChange { get; set; }

    /// <summary>
    /// These come from ancestors by name; GroupBy must be non-null whenever Sbel is set, because
    /// rendering reads GroupBy.Name without a null check.
    /// </summary>
    [CascadingParameter(Name = "SilverBC")] public SilverBusinessController SilverBC { get; set; }
    [CascadingParameter(Name = "SortField")] public SortFieldsModel SortField { get; set; }
    [CascadingParameter(Name = "GroupBy")] public SortFieldsModel GroupBy { get; set; }

    [Parameter] public SilverBusinessEntity Sbe { get; set; }

    [Parameter] public Action<string, string> OnSorting { get; set; }
    [Inject] private IServiceProvider serviceProvider { get; set; }
    [Inject] private NavigationManager navManager { get; set; }
    [Inject] private ISolutionService solutionService { get; set; }
    [Inject] private ICardViewRenderer CardViewRenderer { get; set; }
#pragma warning restore CS8618

    private void Sort(BusinessEntityProperty sbep)
    {
      if (SortField.Name == sbep.MappingPropertyName)
      {
        if (SortField.Direction == "ascending")
        {
          SortField.Direction = "descending";
        }
        else
        {
          SortField.Name = "";
        }
      }
      else
      {
        SortField.Name = sbep.MappingPropertyName;
        SortField.Direction = "ascending";
      }
      SortField.PropertyChange();
    }

  protected override void BuildRenderTree(RenderTreeBuilder __builder)
  {
    if (Sbel is not null)
    {
      // MainListConfiguration supplies both the GridTemplate id used to pick the card template and
      // the container's CSS class.
      var mainListConfig = SilverBC.Configuration.MainListConfiguration!;

      var solutionConfig = this.solutionService.GetSolutionConfigurations(this.Solution);

            // The match compares the string form of ControlId with GridTemplate; when nothing
            // matches, beCardTemplate is null and is handed to every SbeEditState as is.
            var beCardTemplate = solutionConfig!.BusinessEntityCards!.FirstOrDefault(x => x.ControlId.ToString() == mainListConfig.GridTemplate);

            __builder.OpenElement(156, "div");
        // A GridContainerClass of "cards" and a configuration Name of "Orders" give class="cards
        // Orders".
        __builder.AddAttribute(157, "class", (SilverBC.Configuration.MainListConfiguration.GridContainerClass + " " + SilverBC.Configuration.Name));

        // A null GroupBy.Name means no grouping, so cards appear in Sbel's own order.
        if (GroupBy.Name == null)
        {
          foreach (var sbe in this.Sbel)
          {
            // A fresh SbeEditState is built for each entity on every render.
            var sbeEditState = new SbeEditState(this.Solution, SilverBC,sbe, beCardTemplate!, this.serviceProvider);

            // It is cascaded under the name "SbeEditState" so that components inside the card can
            // receive it by that name.
            __builder.OpenComponent<CascadingValue<SbeEditState>>(158);
            __builder.AddComponentParameter(159, "Name", "SbeEditState");
            __builder.AddComponentParameter(160, "Value", sbeEditState);
            __builder.AddComponentParameter(161, "ChildContent", (RenderFragment)((__builder2) => {
              __builder2.OpenElement(163, "div");
              __builder2.AddAttribute(164, "class", "cursor-pointer card-inner-container");
              // Each foreach iteration has its own sbe variable, so each card's handler navigates
              // to its own entity.
              __builder2.AddAttribute(165, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, async () => await SelectItem(sbe)));
              // The element id is the entity's key value as a string.
              __builder2.AddAttribute(166, "id", sbe.Data.KeyProperty.ValueToString);
              __builder2.OpenComponent<Silver.Blazor.Components.BusinessEntity.BeViewComponents.BeTemplateView>(167);
              __builder2.CloseComponent();
              __builder2.CloseElement();
            }));
            __builder.CloseComponent();
          }
        }
        else
        {
          // LINQ grouping keeps groups in order of first appearance and keeps the original order
          // inside each group: the values A, B, A give group A (items 1 and 3) followed by group B
          // (item 2).
          foreach (var group in
            from x in Sbel
            group x by x.Data.Property(GroupBy.Name).ValueToString)
          {
            // The heading text comes from the group's first entity, whose property value is the
            // group key.
            var firstSbe = group.First();
            var groupProperty = firstSbe.Data.Property(GroupBy.Name);

            __builder.OpenElement(168, "div");
            __builder.AddAttribute(169, "class", "group-container");

            __builder.OpenElement(170, "h1");
            __builder.AddContent(171, groupProperty.ValueToString);
            __builder.CloseElement();

            foreach (var sbe in group)
            {
              var sbeEditState = new SbeEditState(this.Solution, SilverBC, sbe, beCardTemplate!, this.serviceProvider);

              __builder.OpenComponent<CascadingValue<SbeEditState>>(172);
              __builder.AddComponentParameter(173, "Name", "SbeEditState");
              __builder.AddComponentParameter(174, "Value", sbeEditState);
              __builder.AddComponentParameter(175, "ChildContent", (RenderFragment)((__builder2) => {
              __builder2.OpenElement(177, "div");
                __builder2.AddAttribute(178, "class", "cursor-pointer card-inner-container");
                __builder2.AddAttribute(179, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, async () => await SelectItem(sbe)));
                __builder2.AddAttribute(180, "id", sbe.Data.KeyProperty.ValueToString);
                // In grouped mode, the card body is the output of CardViewRenderer for the edit
                // state's Card rather than a BeTemplateView.
                __builder2.AddContent(181, CardViewRenderer.Render(sbeEditState.Card));
              __builder2.CloseElement();
              }));
              __builder.CloseComponent();
            }
          // This closes the group-container div opened for the current group.
          __builder.CloseElement();
          }
        }
      __builder.CloseElement();
    }
  }
  
  private async Task SelectItem(SilverBusinessEntity sbe)
  {
    // For a controller named "Orders", the query string becomes "?returnurl=/Orders".
    this.navManager.NavigateTo($"{sbe.GetSbeURl()}?returnurl=/{sbe.Configuration.BusinessControllerName}");
  }
  }

}
