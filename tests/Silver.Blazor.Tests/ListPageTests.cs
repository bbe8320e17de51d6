/*
 * Renders the Customers controller as a paged table of nine customers, five to a page. It checks
 * the rows and columns, column visibility decided by a list method, the pager, the sort box and
 * page size, header-click sorting, grouping through the header menu, refresh, and an unknown
 * controller name. Rows are read with the shared Names helper and columns with Headers, so each
 * assertion waits for the reload it expects.
 */
using Bunit;
using Silver.Blazor.Components.BusinessController.Tables;
using Syncfusion.Blazor.Navigations;
using Xunit;

namespace Silver.Blazor.Tests;

public class ListPageTests : SilverTestContext
{
    /// <summary>
    /// Header cells with no caption are dropped, so the list names only the captioned columns.
    /// </summary>
    private static List<string> Headers(IRenderedComponent<Silver.Blazor.Components.BusinessController.SilverController> page) =>
        page.FindAll("thead th").Select(x => x.TextContent.Trim()).Where(x => x.Length > 0).ToList();

    [Fact]
    public void The_first_page_shows_its_rows_and_the_visible_columns()
    {
        var page = RenderController("Customers");

        AssertNames(page, "Alice Adams", "Bruno Blanc", "Carla Cruz", "Dieter Dorn", "Emma Etoile");
        Assert.Equal(new[] { "Name", "City", "Country", "IsActive", "Credit", "Since" }, Headers(page));
        // The count covers every header cell, captionless ones included, and each one has a cell
        // in the first row.
        Assert.Equal(page.FindAll("thead th").Count, page.FindAll("tbody tr:first-child td").Count);
        // The third column shows the country's text, not its stored value.
        Assert.Equal("Germany", Element(page, "tbody tr td:nth-child(3)").TextContent.Trim());
        Assert.Equal("Customers", Element(page, ".control-title").TextContent);
        // Nine customers at five a page make two pager pages.
        Assert.Equal(new[] { "1", "2" }, page.FindAll(".sf-pager-page").Select(x => x.TextContent));
        // A table given no list renders no markup at all.
        Assert.Empty(Render<BaseTable>(parameters => parameters.Add(x => x.Sbel, null)).Markup);
    }

    [Fact]
    public void A_column_with_a_list_method_shows_only_where_it_holds_and_a_list_gives_its_own_columns()
    {
        // Credit's list method is false for the two Lyon customers, so the column is left out for
        // that search.
        Assert.DoesNotContain("Credit", Headers(RenderController("Customers", "?City=Lyon&operatorCity=EQ")));
        // A named list sets the columns on its own.
        Assert.Equal(new[] { "Name", "City" }, Headers(RenderController("Customers", "?listname=CustomerShortList")));
    }

    [Fact]
    public void Pager_sort_box_and_page_size_reload_the_list()
    {
        var page = RenderController("Customers");

        Element(page, ".sf-pager-page", 1).Click();
        // The second page holds the remaining four customers.
        AssertNames(page, "Felipe Flores", "Greta Graf", "Hugo Henri", "Ines Iglesias");

        Element(page, ".sbel-table-pager select.sf-dropdown").Change("City descending");
        AssertNames(page, "Ines Iglesias", "Bruno Blanc", "Dieter Dorn", "Carla Cruz", "Felipe Flores");

        Element(page, ".sf-pager-size").Change("10");
        // With ten a page all nine customers fit on one page.
        page.WaitForAssertion(() => Assert.Equal(9, Names(page).Count));
    }

    [Fact]
    public void A_header_click_sorts_ascending_then_descending_then_by_the_default_order()
    {
        var page = RenderController("Customers");

        // Header clicks cycle ascending, descending and back to the default order. The third click
        // therefore puts Alice Adams first again.
        Element(page, "th#HeaderMenuCity").Click();
        AssertNames(page, "Alice Adams", "Greta Graf", "Emma Etoile", "Hugo Henri", "Carla Cruz");

        Element(page, "th#HeaderMenuCity").Click();
        AssertNames(page, "Ines Iglesias", "Bruno Blanc", "Dieter Dorn", "Carla Cruz", "Felipe Flores");

        Element(page, "th#HeaderMenuCity").Click();
        page.WaitForAssertion(() => Assert.Equal("Alice Adams", Names(page)[0]));
    }

    [Fact]
    public void The_header_menu_groups_sorts_and_ungroups()
    {
        var page = RenderController("Customers");
        // Waits until the property's header menu lists the item, because the menu fills its items
        // only on a later render. It then calls the selection handler through the renderer's
        // dispatcher.
        Task Select(string property, string itemId)
        {
            var menu = page.FindComponents<HeaderContextMenu>().Single(x => x.Instance.Property.Name == property);
            page.WaitForAssertion(() => Assert.Contains(menu.Instance.MenuItems, x => x.Id == itemId));
            var item = menu.Instance.MenuItems.Single(x => x.Id == itemId);
            return page.InvokeAsync(() => menu.Instance.HandleMenuItemSelection(new MenuEventArgs<MenuItem> { Item = item }));
        }

        Select("Country", "groupBy");
        // Grouping by Country orders the rows by group first. The first page's five rows fall
        // under Germany and France.
        page.WaitForAssertion(() => Assert.Equal(new[] { "Germany", "France" }, page.FindAll("tr.group-row").Select(x => x.TextContent.Trim())));
        AssertNames(page, "Alice Adams", "Dieter Dorn", "Greta Graf", "Bruno Blanc", "Emma Etoile");

        Select("City", "sortDesc");
        // A descending City sort reorders rows only within each country group, so Dieter Dorn
        // moves ahead of Alice Adams.
        page.WaitForAssertion(() => Assert.Equal(new[] { "Dieter Dorn", "Alice Adams", "Greta Graf", "Bruno Blanc", "Emma Etoile" }, Names(page)));
        // Once sorted descending, the menu offers only the other two sort choices.
        page.WaitForAssertion(() => Assert.Equal(new[] { "sortAsc", "sortNone" }, page.FindComponents<HeaderContextMenu>()
            .Single(x => x.Instance.Property.Name == "City").Instance.MenuItems.Select(x => x.Id).Where(x => x.StartsWith("sort"))));

        Select("Country", "ungroup");
        page.WaitForAssertion(() => Assert.Empty(page.FindAll("tr.group-row")));
        // After ungrouping the City descending sort stays, so Ines Iglesias leads as with the sort
        // box.
        Assert.Equal("Ines Iglesias", Names(page)[0]);
    }

    [Fact]
    public void Refresh_reloads_and_an_unknown_controller_shows_an_error_and_goes_to_the_start_page()
    {
        var page = RenderController("Customers");
        Record("Customer", "1")["Name"] = "Aaron Adams";

        Element(page, "#refreshBtn").Click();
        // The record changed in the store shows only after the refresh button reloads the list.
        page.WaitForAssertion(() => Assert.Equal("Aaron Adams", Names(page)[0]));

        var unknown = RenderController("Nope", "?listname=CustomerShortList");
        Assert.Contains("Invalid Controller Name", unknown.Markup);
        // The unknown name renders the error and navigates to the Customers start page with
        // invalidpage=true.
        Assert.EndsWith("/Customers?invalidpage=true", Navigation.Uri);
        // The address no longer carries the listname, so the full six-column set comes back.
        unknown.Render(parameters => parameters.Add(x => x.ControllerName, "Customers"));
        unknown.WaitForAssertion(() => Assert.Equal(new[] { "Name", "City", "Country", "IsActive", "Credit", "Since" }, Headers(unknown)));
    }
}
