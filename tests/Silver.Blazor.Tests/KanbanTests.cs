/*
 * Renders the Orders controller as a Kanban board with two swimlanes of three status columns each.
 * Every assertion goes through AssertCards, which reads the cards column by column in page order,
 * so a full board is a list of six strings and an empty column is "". The tests then edit records
 * or the controller configuration and check what changes after a render, a refresh, a search, an
 * updateCard action or a save from the entity dialog.
 */
using Bunit;
using Silver.Blazor.Components.BusinessController;
using Silver.Blazor.Components.BusinessController.Kanban;
using Syncfusion.Blazor.Kanban;
using Xunit;
using KanbanTaskModel = Silver.Blazor.Components.BusinessController.Kanban.SilverKanbanComponent.KanbanTaskModel;

namespace Silver.Blazor.Tests;

public class KanbanTests : SilverTestContext
{
    /// <summary>
    /// The cards' contents, column by column of each swimlane
    /// </summary>
    private static void AssertCards(IRenderedComponent<SilverController> page, params string[] cards) =>
        page.WaitForAssertion(() => Assert.Equal(cards, page.FindAll(".sf-kanban-column").Select(column =>
            string.Join(",", column.QuerySelectorAll(".sf-kanban-card").Select(x => x.LastChild.TextContent.Trim())))));

    [Fact]
    public void The_board_shows_the_configured_columns_swimlanes_and_cards()
    {
        var page = RenderController("Orders");

        // The six entries are North Open, In progress and Closed, then the same three for South,
        // so the South In progress column is the empty one.
        AssertCards(page, "Laptops", "Printer paper,Desk lamps", "Cables", "Office chairs,Server rack", "", "Monitors");
        // The column headers repeat once for each swimlane.
        Assert.Equal(new[] { "Open", "In progress", "Closed", "Open", "In progress", "Closed" }, page.FindAll(".header-text").Select(x => x.TextContent));
        Assert.Equal(new[] { "North", "South" }, page.FindAll(".sf-kanban-swimlane").Select(x => x.TextContent));
        Assert.Equal("1", page.Find(".sf-kanban-card-header").TextContent);
        Assert.StartsWith("7;", page.Find(".business-controller > div:not(.actionToolbar)").TextContent);
    }

    [Fact]
    public void A_card_without_a_status_and_a_column_value_without_a_lookup_item_leave_the_board_loading()
    {
        // With a blank status the Laptops card drops out of North Open, and the other cards keep
        // their columns.
        Record("Order", "1")["Status"] = "";
        AssertCards(RenderController("Orders"), "", "Printer paper,Desk lamps", "Cables", "Office chairs,Server rack", "", "Monitors");

        Record("Order", "1")["Status"] = "1";
        // The configuration returned here is the one the next render reads, so adding "9" to the
        // first column's selected values reaches the board. The cards still come out as before.
        ControllerService.GetController("Orders", null).Configuration.Kanban.KanbanColumns.Columns[0].SelectedValues.Add("9");
        AssertCards(RenderController("Orders"), "Laptops", "Printer paper,Desk lamps", "Cables", "Office chairs,Server rack", "", "Monitors");
    }

    [Fact]
    public void Refresh_and_a_search_reload_the_board()
    {
        var page = RenderController("Orders");
        AssertCards(page, "Laptops", "Printer paper,Desk lamps", "Cables", "Office chairs,Server rack", "", "Monitors");
        // The record is edited in the data store only, so the board keeps showing Laptops until it
        // reloads.
        Record("Order", "1")["Title"] = "Tablets";

        Element(page, "#refreshBtn").Click();
        AssertCards(page, "Tablets", "Printer paper,Desk lamps", "Cables", "Office chairs,Server rack", "", "Monitors");

        Element(page, ".search-btn").Click();
        Element(page, ".sf-dialog .form-group input").Change("desk");
        Button(page, "Search");
        // Only one swimlane holds a match for "desk", so the board reduces to three columns with
        // Desk lamps in In progress.
        AssertCards(page, "", "Desk lamps", "");
    }

    [Fact]
    public async Task An_updateCard_action_gives_the_entity_the_new_status()
    {
        var page = RenderController("Orders");
        AssertCards(page, "Laptops", "Printer paper,Desk lamps", "Cables", "Office chairs,Server rack", "", "Monitors");

        // The ActionBegin callback is invoked directly with the request type and changed records
        // of a card move, so no drag has to be simulated.
        var events = page.FindComponent<KanbanEvents<KanbanTaskModel>>();
        // The status is passed as the column's text.
        var moved = new KanbanTaskModel { Id = "1", Status = "In progress" };
        await page.InvokeAsync(() => events.Instance.ActionBegin.InvokeAsync(new ActionEventArgs<KanbanTaskModel> { RequestType = "updateCard", ChangedRecords = new() { moved } }));

        // The stored status becomes the key "2", and after the reload the card is first in North
        // In progress.
        Assert.Equal("2", Record("Order", "1")["Status"]);
        AssertCards(page, "", "Laptops,Printer paper,Desk lamps", "Cables", "Office chairs,Server rack", "", "Monitors");
    }

    [Fact]
    public void A_double_click_opens_the_entity_whose_save_reloads_the_board()
    {
        var page = RenderController("Orders");

        // A double click opens the first card, Laptops, in a dialog. Saving it closes the dialog
        // and reloads the board with the new title.
        Element(page, ".sf-kanban-card").DoubleClick();
        Element(page, ".sf-dialog #fieldTitle input").Change("Tablets");
        Button(page, "Save");

        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".sf-dialog")));
        AssertCards(page, "Tablets", "Printer paper,Desk lamps", "Cables", "Office chairs,Server rack", "", "Monitors");
    }
}
