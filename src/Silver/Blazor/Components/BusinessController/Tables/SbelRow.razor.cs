/*
 * Renders one table row for a business entity, with an optional check cell in multi-select mode
 * and one cell per visible property in mapping order, followed by a context menu for that entity.
 * A row click does one of three things, depending on TableSelectionMode and the cascaded
 * SelectInPage flag: it toggles selection, raises OnSelection or navigates to the entity's page.
 */
using Silver.BusinessEntities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Threading.Tasks;
using Silver.Blazor.Models;
using Silver.Blazor.ExtendedServices;
using Silver.Blazor.Components.BusinessEntity.Property;
using System.Collections.Generic;
using System.Linq;

namespace Silver.Blazor.Components.BusinessController.Tables;

public class SbelRow : SilverSolutionComponentBase
{
    [Parameter]
    public SilverBusinessEntity SilverBusinessEntity { get; set; }
    [Parameter]
    public TableSelectionMode TableSelectionMode { get; set; }
    [CascadingParameter(Name = "SelectInPage")]
    public bool SelectInPage { get; set; }
    [Parameter]
    public List<string> VisibleColumns { get; set; } = new List<string>();

    [Parameter]
    public EventCallback<SilverBusinessEntity> OnSelection { get; set; }
    [Inject]
    private NavigationManager navManager { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "tr");
        // A selected row in multi-select mode gets "cursor-pointer multi-select  selected"; the
        // extra spaces from empty parts do no harm in a class list.
        builder.AddAttribute(1, "class", "cursor-pointer " + (TableSelectionMode == TableSelectionMode.MultiSelect ? "multi-select" : "") + "  " + (SilverBusinessEntity.IsSelected ? "selected" : ""));
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectItem(SilverBusinessEntity)));
        // The row id is the entity's key value as text, so each row can be found per entity.
        builder.AddAttribute(3, "id", SilverBusinessEntity.Data.KeyProperty.ValueToString);
        if (TableSelectionMode == TableSelectionMode.MultiSelect)
        {
            builder.OpenElement(4, "td");
            builder.AddAttribute(5, "width", "10px");
            builder.AddAttribute(6, "style", "vertical-align:middle; text-align:center;");
            if (SilverBusinessEntity.IsSelected)
            {
                builder.AddMarkupContent(7, "<i class=\"fas fa-check fa-lg text-success\"></i>");
            }
            builder.CloseElement();
        }

        // Only properties whose BaseMappingFullName is listed in VisibleColumns are rendered,
        // ordered by their mapping position; an empty list leaves only the check cell, if any.
        var columns = SilverBusinessEntity.Data.Properties
            .Where(x => VisibleColumns.Contains(x.BaseMappingFullName))
            .OrderBy(x => x.Mapping.OrdinalPosition);
        foreach (var column in columns)
        {
            // Every cell reuses sequence numbers 8 to 13, which Blazor's diff allows inside loops;
            // cells carry no key and are matched by position.
            builder.OpenElement(8, "td");
            builder.AddAttribute(9, "class", "align-middle pl-2");
            // A ColumnWidth of 120 gives "width:120px"; a null width leaves the style empty.
            builder.AddAttribute(10, "style", column.Mapping.List.ColumnWidth != null ? "width:" + column.Mapping.List.ColumnWidth + "px" : "");
            builder.OpenComponent<SbepValueViewer>(11);
            builder.AddComponentParameter(12, "Sbep", column);
            builder.AddComponentParameter(13, "BusinessEntity", SilverBusinessEntity.Data);
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.AddMarkupContent(14, "\n\n");
        builder.OpenComponent<SilverContextMenu>(15);
        builder.AddComponentParameter(16, "Sbe", SilverBusinessEntity);
        // The selected key is ignored: every menu choice goes to the entity's URL, with returnurl
        // set to "/" plus the controller name, for example "?returnurl=/Orders".
        builder.AddComponentParameter(17, "OnItemSelection", new Action<string>(key => navManager.NavigateTo(SilverBusinessEntity.GetSbeURl() + "?returnurl=/" + SilverBusinessEntity.Configuration.BusinessControllerName)));
        builder.SetKey(SilverBusinessEntity);
        builder.CloseComponent();
    }

    private async Task SelectItem(SilverBusinessEntity sbe)
    {
        // Multi-select only flips IsSelected on the row and raises no event; the re-render after
        // the click shows or hides the check mark.
        if (TableSelectionMode == TableSelectionMode.MultiSelect)
        {
            SilverBusinessEntity.IsSelected = !SilverBusinessEntity.IsSelected;
        }
        else if (SelectInPage || TableSelectionMode != TableSelectionMode.NotSelectable)
        {
            // In-page selection or any selectable mode hands the entity to the parent; only
            // NotSelectable rows outside in-page selection navigate away.
            await OnSelection.InvokeAsync(sbe);
        }
        else
        {
            navManager.NavigateTo(sbe.GetSbeURl() + "?returnurl=/" + sbe.Configuration.BusinessControllerName, forceLoad: false);
        }
    }
}
