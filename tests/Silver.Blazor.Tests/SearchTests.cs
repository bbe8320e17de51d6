/*
 * Drives the search dialog of the Customers list and of the Orders board. Each test checks the
 * rows that remain, the chips on the action toolbar and the address written through
 * history.replaceState. It also checks that an address alone reproduces a search, that deleting
 * chips removes their fields, and that Cancel changes nothing. Field picks the index-th form group
 * of the open dialog in the Customers field order, and Chips reads each chip's first child.
 */
using AngleSharp.Dom;
using Bunit;
using Silver.Blazor.Components.BusinessController;
using Xunit;

namespace Silver.Blazor.Tests;

public class SearchTests : SilverTestContext
{
    /// <summary>
    /// The search dialog's input of the n-th search field (Customers: Name, City, Country, IsActive, Credit, Since)
    /// </summary>
    private static IElement Field(IRenderedComponent<SilverController> page, int index) => Element(page, ".sf-dialog .form-group", index);


    /// <summary>
    /// The chip's first child holds its label, so the delete icon's text stays out of the result.
    /// </summary>
    private static List<string> Chips(IRenderedComponent<SilverController> page) =>
        page.FindAll(".actionToolbar .sf-chip").Select(x => x.FirstChild.TextContent.Trim()).ToList();

    [Fact]
    public void A_search_filters_the_list_shows_a_chip_and_writes_the_address()
    {
        var page = RenderController("Customers");

        Element(page, ".search-btn").Click();
        Field(page, 0).QuerySelector("input").Change("ca");
        Button(page, "Search");

        // Name defaults to Contains and ignores case: "ca" matches Carla Cruz through "Ca".
        AssertNames(page, "Carla Cruz");
        Assert.Equal(new[] { "Name Contains ca" }, Chips(page));
        Assert.Empty(page.FindAll(".sf-dialog"));
        // Loose JS interop records every invocation, so the address is the third argument of the
        // last replaceState call.
        var address = JSInterop.Invocations.Last(x => x.Identifier == "history.replaceState").Arguments[2];
        Assert.Equal("/Customers?operatorName=Contains&Name=ca", address);
    }

    [Fact]
    public void Each_input_type_gives_its_search()
    {
        IRenderedComponent<SilverController> page = null;
        // Each search renders a fresh controller, so no earlier search or chip carries over. It
        // reassigns the page that the fill lambdas read.
        void Search(Action fill)
        {
            page = RenderController("Customers");
            Element(page, ".search-btn").Click();
            fill();
            Button(page, "Search");
        }

        Search(() =>
        {
            // The between operator shows two inputs, start and end.
            Field(page, 4).QuerySelector("select").Change("between");
            Field(page, 4).QuerySelectorAll("input")[0].Change("100");
            Field(page, 4).QuerySelectorAll("input")[1].Change("1000");
        });
        AssertNames(page, "Carla Cruz", "Ines Iglesias");
        Assert.Equal(new[] { "Credit between 100 and 1000" }, Chips(page));

        Search(() =>
        {
            Field(page, 1).QuerySelector("select").Change("In");
            Field(page, 1).QuerySelector("input").Change("Berlin");
            // Each change on the In input adds one value, so the chip lists both cities and the
            // address repeats City.
            Field(page, 1).QuerySelector("input").Change("Lyon");
        });
        AssertNames(page, "Alice Adams", "Emma Etoile", "Greta Graf", "Hugo Henri");
        Assert.Equal(new[] { "City Is any of Berlin ,Lyon" }, Chips(page));
        Assert.EndsWith("?operatorCity=In&City=Berlin&City=Lyon", JSInterop.Invocations.Last().Arguments[2].ToString());

        Search(() =>
        {
            Field(page, 1).QuerySelector("select").Change("NotIn");
            Field(page, 1).QuerySelector("input").Change("Berlin");
            Field(page, 1).QuerySelector("input").Change("Lyon");
        });
        // The five NotIn rows are exactly the nine customers minus the four In rows.
        AssertNames(page, "Bruno Blanc", "Carla Cruz", "Dieter Dorn", "Felipe Flores", "Ines Iglesias");
        Assert.Equal(new[] { "City Is none of Berlin ,Lyon" }, Chips(page));
        Assert.EndsWith("?operatorCity=NotIn&City=Berlin&City=Lyon", JSInterop.Invocations.Last().Arguments[2].ToString());

        // Unticking the IsActive box searches for the three inactive customers.
        Search(() => Field(page, 3).QuerySelector("input").Change(false));
        AssertNames(page, "Dieter Dorn", "Felipe Flores", "Hugo Henri");

        Search(() => Field(page, 2).QuerySelector("select").Change("2"));
        AssertNames(page, "Bruno Blanc", "Emma Etoile", "Hugo Henri");
        // The chip shows the selected value "2" rather than the country's text.
        Assert.Equal(new[] { "Country EQ 2" }, Chips(page));
    }

    [Fact]
    public void A_browser_lookup_is_chosen_in_the_selector_popup()
    {
        var page = RenderController("Orders");

        Element(page, ".search-btn").Click();
        // Select opens a nested selector dialog for the lookup field. Clicking row 3 there fills
        // the field with that customer's name.
        Button(page, "Select");
        Element(page, ".sf-dialog .sf-dialog tr[id='3']").Click();

        page.WaitForAssertion(() => Assert.Contains("Carla Cruz", Field(page, 1).TextContent));
        Button(page, "Search");
        // Only that customer's orders remain on the board.
        page.WaitForAssertion(() => Assert.Equal(new[] { "Monitors", "Desk lamps" }, page.FindAll(".sf-kanban-card").Select(x => x.LastChild.TextContent.Trim())));
    }

    [Fact]
    public void An_address_gives_the_same_search_and_one_without_search_fields_the_default_search()
    {
        // The between end value travels in the address as CreditEndValue.
        AssertNames(RenderController("Customers", "?operatorCredit=between&Credit=100&CreditEndValue=1000"), "Carla Cruz", "Ines Iglesias");
        AssertNames(RenderController("Customers", "?operatorCity=In&City=Berlin&City=Lyon"), "Alice Adams", "Emma Etoile", "Greta Graf", "Hugo Henri");
        AssertNames(RenderController("Customers", "?operatorCity=NotIn&City=Berlin&City=Lyon"), "Bruno Blanc", "Carla Cruz", "Dieter Dorn", "Felipe Flores", "Ines Iglesias");

        // An empty IsActive value with EQ reads back in the dialog as "Not set".
        var unsetYesNo = RenderController("Customers", "?operatorName=Contains&Name=e&operatorIsActive=EQ&IsActive=");
        Element(unsetYesNo, ".search-btn").Click();
        Assert.Contains("Not set", Field(unsetYesNo, 3).TextContent);

        // An address without search fields gets the default search IsActive EQ 1, which drops the
        // three inactive customers.
        var defaults = RenderController("Customers", "?invalidpage=true");
        AssertNames(defaults, "Alice Adams", "Bruno Blanc", "Carla Cruz", "Emma Etoile", "Greta Graf");
        Assert.Equal(new[] { "IsActive EQ 1" }, Chips(defaults));
    }

    [Fact]
    public void Deleting_a_chip_drops_its_field_and_the_last_chip_reloads_the_page()
    {
        var page = RenderController("Customers", "?operatorName=Contains&Name=a&operatorCity=EQ&City=Berlin");
        AssertNames(page, "Alice Adams", "Greta Graf");

        // Deleting the second chip removes the City field and reruns the search with Name Contains
        // a alone.
        Element(page, ".sf-chip-delete", 1).Click();
        AssertNames(page, "Alice Adams", "Bruno Blanc", "Carla Cruz", "Emma Etoile", "Greta Graf");
        Assert.Equal(new[] { "Name Contains a" }, Chips(page));

        // Deleting the last chip navigates to the bare Customers address instead of reloading in
        // place.
        Element(page, ".sf-chip-delete").Click();
        page.WaitForAssertion(() => Assert.EndsWith("/Customers", Navigation.Uri));
    }

    [Fact]
    public void Cancel_closes_the_dialog_and_changes_nothing()
    {
        var page = RenderController("Customers");

        Element(page, ".search-btn").Click();
        Field(page, 0).QuerySelector("input").Change("ca");
        // Cancel discards the typed value, so the list and the chips stay as they were.
        Button(page, "Cancel");

        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".sf-dialog")));
        Assert.Equal(5, Names(page).Count);
        Assert.Empty(Chips(page));
    }
}
