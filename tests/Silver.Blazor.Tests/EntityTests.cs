/*
 * Renders controller and entity pages and checks navigation addresses and stored records: opening
 * a row and saving a change, adding a customer, the row menu's Edit and Delete per permission and
 * selection mode, and choosing an order's customer in a selector popup. Navigation only changes
 * the address, so each test renders the entity page itself with the same controller name and key.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Rapid.Blazor.Application.Pages;
using Silver.Blazor.Components.BusinessController;
using Silver.Blazor.Components.BusinessController.Tables;
using Silver.Blazor.Models;
using Syncfusion.Blazor.Navigations;
using Xunit;

namespace Silver.Blazor.Tests;

public class EntityTests : SilverTestContext
{
    /// <summary>
    /// The key "New" opens an empty form, as the second test shows.
    /// </summary>
    private IRenderedComponent<EntityPage> RenderEntity(string controllerName, string key) =>
        Render<EntityPage>(parameters => parameters.Add(x => x.ControllerName, controllerName).Add(x => x.Key, key));


    /// <summary>
    /// Runs the menu handler through the renderer's dispatcher, as bUnit needs for changes made
    /// from outside the component; Single throws if the menu does not offer the id.
    /// </summary>
    private static Task Select(IRenderedComponent<SilverContextMenu> menu, string id) =>
        menu.InvokeAsync(() => menu.Instance.HandleMenuItemSelection(new MenuEventArgs<MenuItem> { Item = menu.Instance.MenuItems.Single(x => x.Id == id) }));

    [Fact]
    public void A_row_opens_its_entity_whose_changes_are_saved()
    {
        var page = RenderController("Customers");
        Element(page, "tr[id='2']").Click();
        page.WaitForAssertion(() => Assert.EndsWith("/Customers/2?returnurl=/Customers", Navigation.Uri));

        var entity = RenderEntity("Customers", "2");
        Element(entity, "#fieldCity input").Change("Nice");
        Button(entity, "Save");

        entity.WaitForAssertion(() => Assert.Equal("Nice", Record("Customer", "2")["City"]));
        // After saving, the page returns to the address given as returnurl.
        entity.WaitForAssertion(() => Assert.EndsWith("/Customers", Navigation.Uri));
    }

    [Fact]
    public void Add_New_opens_an_empty_form_that_adds_the_entity()
    {
        var page = RenderController("Customers");
        Element(page, "#newBtn").Click();
        page.WaitForAssertion(() => Assert.EndsWith("/Customers/New", Navigation.Uri));

        var entity = RenderEntity("Customers", "New");
        // GetAttribute gives null where there is no value attribute, so a missing and an empty
        // value both pass.
        Assert.Equal("", Element(entity, "#fieldName input").GetAttribute("value") ?? "");
        Element(entity, "#fieldName input").Change("Zoe Zimmer");
        // The country field takes a lookup key, "1", not a display text.
        Element(entity, "#fieldCountry select").Change("1");
        Element(entity, "#fieldIsActive input").Change(true);
        Button(entity, "Save");

        AssertNames(RenderController("Customers", "?operatorName=Contains&Name=zoe"), "Zoe Zimmer");
        // Key 10 is the highest stored customer key plus one, as a new entity's save assigns it.
        Assert.Equal("1", Record("Customer", "10")["Country"]);
        Assert.Equal("1", Record("Customer", "10")["IsActive"]);
    }

    [Fact]
    public async Task The_row_menu_offers_Edit_and_Delete_as_permitted_and_Delete_removes_the_row()
    {
        var page = RenderController("Customers");
        var menu = page.FindComponents<SilverContextMenu>().Single(x => x.Instance.Sbe.Data.EntityIdentifier == "2");
        Assert.Equal(new[] { "Edit", "Delete" }, menu.Instance.MenuItems.Select(x => x.Id));

        await Select(menu, "Edit");
        page.WaitForAssertion(() => Assert.EndsWith("/Customers/2?returnurl=/Customers", Navigation.Uri));

        // The same menu instance is reused for Delete after Edit changed the address.
        await Select(menu, "Delete");
        page.WaitForAssertion(() => Assert.DoesNotContain("Bruno Blanc", Names(page)));
        Assert.DoesNotContain(Services.GetRequiredService<Silver.Core.SilverSolution>().Records["Customer"], x => x["Id"] == "2");

        // In Single selection mode every Products row offers Edit only.
        var products = Render<SilverController>(parameters => parameters.Add(x => x.ControllerName, "Products").Add(x => x.IsSelectionMode, TableSelectionMode.Single));
        Assert.All(products.FindComponents<SilverContextMenu>(), x => Assert.Equal(new[] { "Edit" }, x.Instance.MenuItems.Select(item => item.Id)));
    }

    [Fact]
    public void An_orders_customer_is_chosen_in_the_selector_popup()
    {
        var order = RenderEntity("Orders", "3");
        // The customer field shows the customer's name rather than the stored key.
        Assert.Contains("Bruno Blanc", Element(order, "#fieldCustomerId").TextContent);

        Button(order, "Select");
        // Clicking a row in the selector chooses customer 4 and closes the dialog.
        Element(order, ".sf-dialog tr[id='4']").Click();

        order.WaitForAssertion(() => Assert.Empty(order.FindAll(".sf-dialog")));
        order.WaitForAssertion(() => Assert.Contains("Dieter Dorn", Element(order, "#fieldCustomerId").TextContent));
        Button(order, "Save");
        // The stored field takes the chosen customer's key, not its name.
        order.WaitForAssertion(() => Assert.Equal("4", Record("Order", "3")["CustomerId"]));
    }
}
