/*
 * Renders customer entity pages with their Orders sub-controller table. The tests check that the
 * table lists only that customer's orders and that it reloads after a context-menu delete, a
 * search and a chip delete. They also cover bulk close and bulk delete, and a ShowAsActionForm
 * edit state that opens an order in a dialog. Titles reads the second cell of each sub-controller
 * row, so every check compares order titles after waiting for the reload.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Rapid.Blazor.Application.Pages;
using Silver.Blazor.Components.BusinessController.Tables;
using Silver.Blazor.Components.BusinessEntity.BeViewComponents;
using Silver.Blazor.ExtendedServices;
using Silver.BusinessControllers;
using Silver.Core;
using Silver.Models;
using Syncfusion.Blazor.Navigations;
using Xunit;

namespace Silver.Blazor.Tests;

public class SubControllerTests : SilverTestContext
{
    private IRenderedComponent<EntityPage> RenderCustomer(string key) =>
        Render<EntityPage>(parameters => parameters.Add(x => x.ControllerName, "Customers").Add(x => x.Key, key));

    private static List<string> Titles(IRenderedComponent<EntityPage> page) =>
        page.FindAll(".sub-controller-table tbody tr td:nth-child(2)").Select(x => x.TextContent.Trim()).ToList();


    [Fact]
    public async Task A_customers_page_lists_only_its_orders_and_reloads_after_a_row_delete()
    {
        // Customer 4's page renders no Orders table at all.
        Assert.Empty(RenderCustomer("4").FindAll(".sub-controller-table"));

        var page = RenderCustomer("1");
        Assert.Equal(new[] { "Laptops", "Printer paper" }, Titles(page));
        Assert.Equal("Orders", Element(page, ".control-title h5").TextContent);

        // The row's context menu is found by its entity's identifier, and its Delete handler is
        // called directly through the dispatcher.
        var menu = page.FindComponents<SilverContextMenu>().Single(x => x.Instance.Sbe.Data.EntityIdentifier == "2");
        await menu.InvokeAsync(() => menu.Instance.HandleMenuItemSelection(new MenuEventArgs<MenuItem> { Item = menu.Instance.MenuItems.Single(x => x.Id == "Delete") }));
        page.WaitForAssertion(() => Assert.Equal(new[] { "Laptops" }, Titles(page)));
    }

    [Fact]
    public void A_search_within_the_orders_shows_a_chip_whose_delete_reloads()
    {
        var page = RenderCustomer("1");

        Element(page, ".search-btn").Click();
        Element(page, ".sf-dialog .form-group input").Change("lap");
        Button(page, "Search");

        page.WaitForAssertion(() => Assert.Equal(new[] { "Laptops" }, Titles(page)));
        // The sub-controller's chip quotes the searched value.
        Assert.Contains("Title Contains \"lap\"", Element(page, ".sf-chip").TextContent);

        Element(page, ".sf-chip-delete").Click();
        page.WaitForAssertion(() => Assert.Equal(new[] { "Laptops", "Printer paper" }, Titles(page)));
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".sf-chip")));
    }

    [Fact]
    public void Bulk_actions_delete_and_run_an_extended_method_on_the_ticked_orders()
    {
        // Customer 3 has two orders, Monitors and Desk lamps.
        var page = RenderCustomer("3");
        Element(page, "#bulkActionBtn").Click();

        Element(page, ".bulk-action select").Change("Close");
        // With Close chosen, the first row's title cell carries the opacity-2 class.
        Assert.Contains("opacity-2", Element(page, ".sf-dialog tbody tr:nth-child(1) td:nth-child(2)").ClassName);
        // Only the second row is ticked, and running Close sets order 5's stored status to "3".
        Element(page, ".sf-dialog tbody tr:nth-child(2) td div").Click();
        Button(page, "Run");
        page.WaitForAssertion(() => Assert.Equal("3", Record("Order", "5")["Status"]));

        Element(page, ".bulk-action select").Change("Delete");
        // Delete then runs on the ticked first row, leaving Desk lamps.
        Element(page, ".sf-dialog tbody tr:nth-child(1) td div").Click();
        Button(page, "Run");
        page.WaitForAssertion(() => Assert.Equal(new[] { "Desk lamps" }, Titles(page)));
    }

    [Fact]
    public void With_ShowAsActionForm_a_row_opens_its_entity_in_a_dialog_that_reloads_the_list_on_save()
    {
        var customers = ControllerService.GetController("Customers", null);
        // Result blocks until the async load finishes, since this test method is synchronous.
        var alice = ControllerService.GetSbelAsync(customers, new List<SearchFieldModel> { new() { PropertyName = "Id", Operator = "EQ", Value = "1" } }, null, null, 0, 1).Result[0];
        // ShowAsActionForm is set on the edit state, which is cascaded to BEView together with the
        // Customers controller.
        var state = new SbeEditState(Services.GetRequiredService<SilverSolution>(), customers, alice, null, Services) { ShowAsActionForm = true };
        var page = Render<BEView>(parameters => parameters.AddCascadingValue("SbeEditState", state).AddCascadingValue("SilverBc", customers));

        Element(page, ".sub-controller-table tr[id='1']").Click();
        // The innermost cascaded controller is now Orders, which shows the dialog edits the order
        // and not the customer.
        Assert.Equal("Orders", page.FindComponents<CascadingValue<SilverBusinessController>>().Last(x => x.Instance.Name == "SilverBc").Instance.Value.Name);
        Element(page, ".sf-dialog #fieldTitle input").Change("Tablets");
        Button(page, "Save");

        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".sf-dialog")));
        // After the save the dialog closes and the row's first cell shows the new title.
        Assert.Equal("Tablets", Element(page, ".sub-controller-table tr[id='1'] td").TextContent.Trim());
    }
}
