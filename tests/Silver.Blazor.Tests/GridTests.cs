/*
 * Renders the Products controller as a card grid and checks what each card shows, how "Load more"
 * adds cards in place of a pager, where a card click navigates, and that selection mode draws a
 * table instead of cards.
 */
using Bunit;
using Silver.Blazor.Components.BusinessController;
using Silver.Blazor.Models;
using Xunit;

namespace Silver.Blazor.Tests;

public class GridTests : SilverTestContext
{
    /// <summary>
    /// Each card becomes one string of its template fields joined by "; ". Splitting on a null
    /// separator array splits on any whitespace, so the markup's line breaks and indents collapse
    /// to single spaces, e.g. "Name:\n   Headset" reads as "Name: Headset".
    /// </summary>
    private static List<string> Cards(IRenderedComponent<SilverController> page) =>
        page.FindAll(".product-grid .card-inner-container").Select(card => string.Join("; ", card.QuerySelectorAll(".be-template-field")
            .Select(x => string.Join(" ", x.TextContent.Split(default(char[]), StringSplitOptions.RemoveEmptyEntries))))).ToList();

    [Fact]
    public void The_grid_shows_a_card_per_entity_and_Load_more_adds_the_next_cards()
    {
        var page = RenderController("Products");

        page.WaitForAssertion(() => Assert.Equal(new[] { "Name: Docking station; Price: 159", "Name: Headset; Price: 89", "Name: Keyboard; Price: 49.9", "Name: Monitor; Price: 229" }, Cards(page)));
        // The first batch is four cards, and the grid renders no pager.
        Assert.Empty(page.FindAll(".sf-pager"));

        // One click appends three more cards, so the count goes from four to seven with Webcam
        // last, and the button stops rendering afterwards.
        Button(page, "Load more");
        page.WaitForAssertion(() => Assert.Equal(7, Cards(page).Count));
        Assert.Equal("Name: Webcam; Price: 69", Cards(page)[6]);
        Assert.DoesNotContain(page.FindAll("button"), x => x.TextContent == "Load more");
    }

    [Fact]
    public void A_card_opens_its_entity_and_the_selector_shows_the_table()
    {
        var page = RenderController("Products");

        Element(page, ".card-inner-container[id='6']").Click();
        // The entity address carries a returnurl back to the list.
        page.WaitForAssertion(() => Assert.EndsWith("/Products/6?returnurl=/Products", Navigation.Uri));

        // In single selection mode the same controller renders four table rows and no cards.
        var selector = Render<SilverController>(parameters => parameters.Add(x => x.ControllerName, "Products").Add(x => x.IsSelectionMode, TableSelectionMode.Single));
        Assert.Empty(selector.FindAll(".card-inner-container"));
        Assert.Equal(4, selector.FindAll("tbody tr").Count);
    }
}
