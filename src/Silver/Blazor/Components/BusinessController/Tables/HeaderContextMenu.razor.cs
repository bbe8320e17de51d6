/*
 * Builds a right-click menu for a table column header and writes the chosen action back into the
 * sort and grouping state shared through cascading parameters. Each time parameters are set, the
 * item list is rebuilt from four inputs: the header's property, the controller's group-by fields,
 * and the current SortField and GroupBy. Rendering attaches the menu to an element id derived from
 * the property and sends selections to HandleMenuItemSelection. Sort choices change the shared
 * SortField and announce it through PropertyChange. Group choices change GroupBy and raise
 * OnGroupChange so the parent can react.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Silver.BusinessControllers;
using Silver.BusinessEntities;
using Silver.Services;
using Silver.Models;
using Syncfusion.Blazor.Navigations;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace Silver.Blazor.Components.BusinessController.Tables;

public class HeaderContextMenu : SilverSolutionComponentBase
{
    [CascadingParameter(Name = "SortField")]
    public SortFieldsModel SortField { get; set; }
    [CascadingParameter(Name = "GroupBy")]
    public SortFieldsModel GroupBy { get; set; }

    public List<MenuItem> MenuItems { get; set; } = new List<MenuItem>();
    public string TargetId { get; set; }
    [Parameter]
    public BusinessEntityProperty Property { get; set; }
    [Parameter]
    public EventCallback OnGroupChange { get; set; }

    [Inject]
    private IControllerService controllerService { get; set; }
    [CascadingParameter(Name = "SilverBC")]
    public SilverBusinessController SilverBC { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfContextMenu<MenuItem>>(0);
        // Target is the CSS selector built in OnParametersSetAsync, so the menu only opens on an
        // element whose id is "HeaderMenu" followed by the property's mapping name.
        builder.AddComponentParameter(1, "Target", TargetId);
        builder.AddComponentParameter(2, "Items", MenuItems);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(menuBuilder =>
        {
            menuBuilder.OpenComponent<MenuEvents<MenuItem>>(4);
            menuBuilder.AddComponentParameter(5, "ItemSelected", EventCallback.Factory.Create<MenuEventArgs<MenuItem>>(this, HandleMenuItemSelection));
            menuBuilder.CloseComponent();
        }));
        // Keying the menu by Property makes a header bound to a different property get a new menu
        // instance rather than an updated one.
        builder.SetKey(Property);
        builder.CloseComponent();
    }

    protected override async Task OnParametersSetAsync()
    {
        await InvokeAsync(() =>
        {
            // For example, a property mapped as "Amount" gives "#HeaderMenuAmount"; the list is
            // replaced rather than cleared so items never pile up across parameter updates.
            TargetId = "#HeaderMenu" + this.Property.MappingPropertyName;
            MenuItems = new List<MenuItem>();

            // Group items are offered only when this property is listed in the main entity's
            // GroupByFields and a GroupBy model is cascaded.
            var groupable = this.SilverBC.MainBusinessEntity.Data.GroupByFields.Any(x => x.MappingPropertyName == Property.MappingPropertyName);
            if (groupable && GroupBy != null)
            {
                // Grouping holds a single name, so choosing "Group" on another column replaces the
                // current group instead of adding to it.
                if (GroupBy.Name == Property.MappingPropertyName)
                {
                    MenuItems.Add(new MenuItem { Id = "ungroup", Text = "Remove Group", IconCss = "far fa-object-ungroup" });
                }
                else
                {
                    MenuItems.Add(new MenuItem { Id = "groupBy", Text = "Group", IconCss = "fas fa-object-group" });
                }
            }

            if (SortField is not null)
            {
                // The sorted column offers the opposite direction plus removal, and any Direction
                // other than "ascending" counts as descending; other columns offer both
                // directions.
                if (SortField.Name == Property.MappingPropertyName)
                {
                    if (SortField.Direction == "ascending")
                    {
                        MenuItems.Add(new MenuItem { Id = "sortDesc", Text = "Sort Desc", IconCss = "fas fa-sort-alpha-up" });
                    }
                    else
                    {
                        MenuItems.Add(new MenuItem { Id = "sortAsc", Text = "Sort Asc", IconCss = "fas fa-sort-alpha-down-alt" });
                    }
                    MenuItems.Add(new MenuItem { Id = "sortNone", Text = "Remove Sort" });
                }
                else
                {
                    MenuItems.Add(new MenuItem { Id = "sortAsc", Text = "Sort Asc", IconCss = "fas fa-sort-alpha-down-alt" });
                    MenuItems.Add(new MenuItem { Id = "sortDesc", Text = "Sort Desc", IconCss = "fas fa-sort-alpha-up" });
                }
            }

            // Queues a re-render so the menu shows the rebuilt items; it is not awaited.
            InvokeAsync(StateHasChanged);
        });
    }

    public async Task HandleMenuItemSelection(MenuEventArgs<MenuItem> args)
    {
        // Sort items exist only when SortField is non-null, so it can be dereferenced here;
        // "sortNone" clears only the name and leaves Direction as it was.
        if (args.Item.Id.StartsWith("sort"))
        {
            if (args.Item.Id == "sortAsc")
            {
                SortField.Name = Property.MappingPropertyName;
                SortField.Direction = "ascending";
            }
            else if (args.Item.Id == "sortDesc")
            {
                SortField.Name = Property.MappingPropertyName;
                SortField.Direction = "descending";
            }
            else if (args.Item.Id == "sortNone")
            {
                SortField.Name = "";
            }
            SortField.PropertyChange();
        }

        if (args.Item.Id == "groupBy")
        {
            this.GroupBy.Name = Property.MappingPropertyName;
            await OnGroupChange.InvokeAsync();
        }
        else if (args.Item.Id == "ungroup")
        {
            // Ungrouping sets the name to null, while removing a sort uses an empty string.
            this.GroupBy.Name = null;
            await OnGroupChange.InvokeAsync();
        }
    }
}
