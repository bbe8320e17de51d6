/*
 * Renders a business entity list as an HTML table whose columns are the properties listed in
 * VisibleColumns. OnParametersSetAsync rebuilds that list whenever parameters are set, taking it
 * either from the list configuration's property mappings or from the main entity's list-column
 * mappings, and running a configured method where one is active. Sortable header cells show sort
 * and group icons plus a context menu. Clicking one computes a new sort field and reports it
 * through OnSortFieldChanged without touching the cascaded SortField. Rows are SbelRow components,
 * either flat or grouped by the GroupBy property with a header row per group, all wrapped in a
 * cascading bool named DisableNavigationWrapper.
 */
using Silver.Models;
using Silver.Configuration;
using Silver.BusinessControllers;
using Silver.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.BusinessEntities;
using Silver.Blazor.Models;
using Silver.Blazor.Components.BusinessEntity.Property;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Silver.Blazor.Components.BusinessController.Tables
{
  public class BaseTable : SilverSolutionComponentBase
  {
    /// <summary>
    /// Set to true when the first row is rendered; it decides whether the placeholder row is
    /// written.
    /// </summary>
    private bool hasItems;

    [Inject] private IMethodEvaluator methodEvaluator { get; set; }

    /// <summary>
    /// Holds FullBasePropertyName values; the header matches them against BaseMappingFullName, and
    /// every SbelRow receives this same list.
    /// </summary>
    private List<string> VisibleColumns { get; set; } = new ();
#pragma warning disable CS8618
    [Parameter] public SilverBusinessEntityList Sbel { get; set; }
    [Parameter] public EventCallback<SilverBusinessEntity> OnSelection { get; set; }
    [Parameter] public EventCallback OnGroupChange { get; set; }
    [Parameter] public EventCallback<SortFieldsModel> OnSortFieldChanged { get; set; }

    [Parameter] public SilverBusinessEntityList SelectedItems { get; set; }
    [Parameter] public EventCallback<SilverBusinessEntityList> SelectedItemsChanged { get; set; }
    [Parameter] public TableSelectionMode SelectionMode { get; set; } = TableSelectionMode.Single;

    [CascadingParameter(Name = "SilverBC")] public SilverBusinessController SilverBC { get; set; }
    [CascadingParameter(Name = "SortField")] public SortFieldsModel SortField { get; set; }
    [CascadingParameter(Name = "GroupBy")] public SortFieldsModel GroupBy { get; set; }

    [Parameter] public SilverBusinessEntity Sbe { get; set; }
#pragma warning restore CS8618

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
      if (Sbel is not null)
      {
        // The cascaded flag is true in every selection mode other than Single.
        __builder.OpenComponent<CascadingValue<bool>>(0);
        __builder.AddComponentParameter(1, "Value", SelectionMode != TableSelectionMode.Single);
        __builder.AddComponentParameter(2, "Name", "DisableNavigationWrapper");
        __builder.AddComponentParameter(3, "ChildContent", (RenderFragment)((__builder2) =>
        {
          __builder2.OpenElement(4, "table");
          __builder2.AddAttribute(5, "class", "table table-hover table-sm");
          // Header and body are written only when the list has entries, so an empty list yields an
          // empty table element.
          if (Sbel.Count > 0)
          {
            __builder2.OpenElement(6, "thead");
            __builder2.OpenElement(7, "tr");
            // Only MultiSelect adds an empty leading header cell.
            if (SelectionMode == TableSelectionMode.MultiSelect)
            {
              __builder2.AddMarkupContent(8, "<th></th>");
            }
            // Columns are taken from the controller's main entity, not from Sbel, and are ordered
            // by OrdinalPosition rather than by their order in VisibleColumns.
            foreach (BusinessEntityProperty field in SilverBC.MainBusinessEntity.Data.Properties.Where(x => VisibleColumns.Contains(x.BaseMappingFullName)).OrderBy(x => x.Mapping.OrdinalPosition))
            {
              if (field.Mapping.List.AllowSorting)
              {
                __builder2.OpenElement(9, "th");
                __builder2.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Sort(field)));
                __builder2.AddAttribute(11, "id", "HeaderMenu" + field.MappingPropertyName);
                __builder2.AddAttribute(12, "class", "cursor-pointer pl-2");
                // A ColumnWidth of "120px" gives "width:120px; white-space: nowrap;"; a blank
                // width gives only the nowrap rule.
                __builder2.AddAttribute(13, "style", string.IsNullOrWhiteSpace(field.Mapping.List.ColumnWidth) ? "white-space: nowrap;" : "width:" + field.Mapping.List.ColumnWidth + "; white-space: nowrap;");
                __builder2.OpenComponent<SbepLabelViewer>(14);
                __builder2.AddComponentParameter(15, "Sbep", field);
                __builder2.CloseComponent();
                // Only the column named in SortField shows an arrow: fa-arrow-down for "ascending"
                // and fa-arrow-up for any other direction.
                if (SortField != null && SortField.Name == field.MappingPropertyName)
                {
                  __builder2.OpenElement(16, "i");
                  __builder2.AddAttribute(17, "class", "ml-2 fas " + (SortField.Direction == "ascending" ? "fa-arrow-down" : "fa-arrow-up"));
                  __builder2.CloseElement();
                }
                if (GroupBy != null && GroupBy.Name == field.MappingPropertyName)
                {
                  __builder2.AddMarkupContent(18, "<i class=\"ml-2 fas fa-object-group\"></i>");
                }
                __builder2.OpenComponent<HeaderContextMenu>(19);
                __builder2.AddComponentParameter(20, "Property", field);
                // A group change made in the context menu is passed on through this component's
                // OnGroupChange.
                __builder2.AddComponentParameter(21, "OnGroupChange", EventCallback.Factory.Create(this, () => OnGroupChange.InvokeAsync()));
                __builder2.CloseComponent();
                __builder2.CloseElement();
              }
              else
              {
                __builder2.OpenElement(22, "th");
                __builder2.AddAttribute(23, "class", "pl-2");
                __builder2.AddAttribute(24, "style", string.IsNullOrWhiteSpace(field.Mapping.List.ColumnWidth) ? "white-space: nowrap;" : "width:" + field.Mapping.List.ColumnWidth + "; white-space: nowrap;");
                __builder2.OpenComponent<SbepLabelViewer>(25);
                __builder2.AddComponentParameter(26, "Sbep", field);
                __builder2.CloseComponent();
                __builder2.CloseElement();
              }
            }
            __builder2.CloseElement();
            __builder2.CloseElement();

            __builder2.OpenElement(27, "tbody");
            // Here a null GroupBy is treated the same as an empty grouping, which the header code
            // above also allows.
            if (GroupBy == null || GroupBy.Name == null)
            {
              foreach (SilverBusinessEntity sbe in Sbel)
              {
                if (!hasItems)
                {
                  hasItems = true;
                }
                __builder2.OpenComponent<SbelRow>(28);
                __builder2.AddComponentParameter(29, "VisibleColumns", VisibleColumns);
                __builder2.AddComponentParameter(30, "TableSelectionMode", SelectionMode);
                __builder2.AddComponentParameter(31, "SilverBusinessEntity", sbe);
                __builder2.AddComponentParameter(32, "OnSelection", EventCallback.Factory.Create<SilverBusinessEntity>(this, (SilverBusinessEntity selected) => OnSelection.InvokeAsync(selected)));
                __builder2.CloseComponent();
              }
            }
            else
            {
              // Groups follow the order in which each value first appears, and rows keep their
              // list order within a group.
              foreach (var group in
                      from x in Sbel
                      group x by x.Data.Property(GroupBy.Name).ValueToString)
              {
                foreach (var sbe in group)
                {
                  // The group's first entity triggers the group header row before its own data
                  // row.
                  if (sbe == group.First())
                  {
                    BusinessEntityProperty groupProperty = sbe.Data.Property(GroupBy.Name);
                    // The header's colspan is the number of the entity's properties flagged
                    // ListColumnField.
                    int colSpan = sbe.Data.Properties.Where(x => x.ListColumnField).Count();
                    __builder2.OpenElement(33, "tr");
                    __builder2.AddAttribute(34, "class", "group-row");
                    __builder2.OpenElement(35, "th");
                    __builder2.AddAttribute(36, "class", "group-row-th");
                    __builder2.AddAttribute(37, "colspan", colSpan);
                    __builder2.OpenElement(38, "div");
                    __builder2.AddAttribute(39, "class", "group-wrapper");
                    // The group heading shows the grouped property through SbepValueViewer, using
                    // the first entity's data.
                    __builder2.OpenComponent<SbepValueViewer>(40);
                    __builder2.AddComponentParameter(41, "Sbep", groupProperty);
                    __builder2.AddComponentParameter(42, "BusinessEntity", sbe.Data);
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                  }
                  if (!hasItems)
                  {
                    hasItems = true;
                  }
                  __builder2.OpenComponent<SbelRow>(43);
                  __builder2.AddComponentParameter(44, "VisibleColumns", VisibleColumns);
                  __builder2.AddComponentParameter(45, "TableSelectionMode", SelectionMode);
                  __builder2.AddComponentParameter(46, "SilverBusinessEntity", sbe);
                  __builder2.AddComponentParameter(47, "OnSelection", EventCallback.Factory.Create<SilverBusinessEntity>(this, (SilverBusinessEntity selected) => OnSelection.InvokeAsync(selected)));
                  __builder2.CloseComponent();
                }
              }
            }

            // When no row has been rendered, a single-cell message row takes the place of the data
            // rows.
            if (!hasItems)
            {
              __builder2.AddMarkupContent(48, "<tr><td>\n                                No column is configured to be visible as list\n                            </td></tr>");
            }
            __builder2.CloseElement();
          }
          __builder2.CloseElement();
        }));
        __builder.CloseComponent();
      }
    }

    /// <summary>
    /// Works on a copy of the cascaded sort field, so only the parent decides whether to apply the
    /// change. Clicking a new column gives ascending, clicking it again gives descending, and a
    /// third click sets Name to "" to clear sorting. If SortField is null, the copy has a null
    /// Name, so the clicked column starts ascending.
    /// </summary>
    private void Sort(BusinessEntityProperty sbep)
    {

            SortFieldsModel sortField = new SortFieldsModel()
            {
                Name=this.SortField?.Name,
                Direction=this.SortField?.Direction
            };

      if (sortField.Name == sbep.MappingPropertyName)
            {
                if (sortField.Direction == "ascending")
                {
                    sortField.Direction = "descending";

                }
                else
                {
                    sortField.Name = "";
                }
            }
            else
            {
                sortField.Name = sbep.MappingPropertyName;
                sortField.Direction = "ascending";
            }

            // The parent receives the computed copy through OnSortFieldChanged.
            this.OnSortFieldChanged.InvokeAsync(sortField);

  }


    /// <summary>
    /// The list is recreated on every parameter set, so a null Sbel leaves no visible columns.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
            VisibleColumns = new List<string>();

      if (this.Sbel is null)
      {
        return;
      }

      // Mappings from the list configuration take precedence whenever there is at least one;
      // otherwise the main entity's properties whose list mapping has ListColumnField set are
      // used.
      if (this.Sbel.Configuration.Base.ListPropertyMappings.Count > 0)
      {
        foreach (var property in this.Sbel.Configuration.Base.ListPropertyMappings)
        {
          // Each evaluation is awaited in turn, so columns are added in mapping order.
          await this.EvaluateProperty(property);
        }
      }
       else
      {
        foreach (var property in this.SilverBC.MainBusinessEntity.Data.Properties.Where(x => x.Mapping.List.ListColumnField))
        {
          await EvaluateProperty(property.Mapping);
        }
      }
    }

    /// <summary>
    /// A mapping with no ListColumnFieldMethod, or with one that is not active, is always visible.
    /// Otherwise the method evaluator runs the method against a BusinessEntityListContext wrapping
    /// Sbel, and the column is added only when the result is true.
    /// </summary>
    private async Task EvaluateProperty(BusinessEntityPropertyMapping propertyMapping)
    {
      if (propertyMapping.List.ListColumnFieldMethod is null || !propertyMapping.List.ListColumnFieldMethod.IsActive)
      {
        VisibleColumns.Add(propertyMapping.Base.FullBasePropertyName);
      }
      else
      {
        bool isListed = await methodEvaluator.RunMethodCaller<bool>(new BusinessEntityListContext(Sbel), propertyMapping.List.ListColumnFieldMethod, "ListColumnFieldMethod");

        if (isListed)
        {
          VisibleColumns.Add(propertyMapping.Base.FullBasePropertyName);
        }
      }
    }

    private async Task OnSelectedItemsChange(SilverBusinessEntityList updatedList)
    {
      if (updatedList != SelectedItems)
      {
        SelectedItems = updatedList;
        await SelectedItemsChanged.InvokeAsync(SelectedItems);
      }
    }

  }
}
