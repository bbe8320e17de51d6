/*
 * Calls the controller service and the method evaluator directly, without rendering. The tests
 * check filtering per operator and data type, and combined fields with grouping, sorting and
 * zero-based paging. They also cover controller, sub-controller and lookup resolution, inserts,
 * updates and deletes with their errors, reads running alongside inserts, and method and
 * permission evaluation. SignedOutTests passes no user to the shared context and checks that a
 * load is refused both through the service and on the controller page. Counts such as nine
 * customers and the next key 10 assume each test starts from the data file's records.
 */
using Blazored.Toast;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Rapid.Blazor.Application.Pages;
using Silver.BusinessEntities;
using Silver.Core;
using Silver.Models;
using Silver.Services;
using Xunit;

namespace Silver.Blazor.Tests;

public class ServiceRuleTests : SilverTestContext
{
    /// <summary>
    /// A row is identified by its key property's string value.
    /// </summary>
    private List<string> Keys(SilverBusinessEntityList sbel) => sbel.Select(x => x.Data.KeyProperty.ValueToString).ToList();

    /// <summary>
    /// No sort or group, page zero and room for 100 rows, so every matching customer is returned.
    /// </summary>
    private async Task<SilverBusinessEntityList> Customers(params SearchFieldModel[] searchFields) =>
        await ControllerService.GetSbelAsync("Customers", searchFields.ToList(), null, null, 0, 100);

    /// <summary>
    /// Operator names match in any case (Contains, STARTSWITH, eq), and text comparisons ignore
    /// case, so "berlin" finds the Berlin customers. Credit NotBetween 0 and 1000 leaves only key
    /// 1, whose credit is the 1200.5 matched by EQ. A value that is not stored, such as "yes" for
    /// IsActive, matches nothing.
    /// </summary>
    [Theory]
    [InlineData("Name", "Contains", "AN", null, "2")]
    [InlineData("Name", "STARTSWITH", "g", null, "7")]
    [InlineData("Name", "ENDSWITH", "CRUZ", null, "3")]
    [InlineData("City", "eq", "berlin", null, "1,7")]
    [InlineData("City", "NE", "Berlin", null, "2,3,4,5,6,8,9")]
    [InlineData("Country", "In", "1|3", null, "1,3,4,6,7,9")]
    [InlineData("Country", "NotIn", "2", null, "1,3,4,6,7,9")]
    [InlineData("Country", "Contains", "spa", null, "3,6,9")]
    [InlineData("Credit", "between", "100", "1000", "3,9")]
    [InlineData("Credit", "NotBetween", "0", "1000", "1")]
    [InlineData("Since", "between", "2020-01-01", "2021-12-31", "2,4,9")]
    [InlineData("Credit", "EQ", "1200.5", null, "1")]
    [InlineData("IsActive", "EQ", "yes", null, "")]
    public async Task GetSbelAsync_filters_by_operator_and_data_type(string property, string op, string value, string valueEnd, string expectedKeys)
    {
        // A "|" in the data turns into a list of values, the form the In operator takes, e.g.
        // "1|3" becomes ["1","3"].
        var sbel = await Customers(new SearchFieldModel
        {
            PropertyName = property,
            Operator = op,
            Value = value.Contains('|') ? value.Split('|').ToList() : value,
            ValueEnd = valueEnd
        });

        // Keys are sorted numerically, so the list's own order doesn't affect the result.
        Assert.Equal(expectedKeys, string.Join(",", Keys(sbel).OrderBy(int.Parse)));
    }

    [Fact]
    public async Task GetSbelAsync_combines_fields_orders_by_group_then_sort_and_pages()
    {
        var controller = ControllerService.GetController("Customers", null);
        var searchFields = new List<SearchFieldModel>
        {
            new() { PropertyName = "IsActive", Operator = "EQ", Value = "1" },
            new() { PropertyName = "Credit", Operator = "EQ", Value = "0" }
        };

        // Active customers with zero credit, grouped by Country and then sorted by Name
        // descending, come out as 7, 5, 2.
        var all = await ControllerService.GetSbelAsync(controller, searchFields, new SortFieldsModel { Name = "Name", Direction = "descending" }, "Country", 0, 10);
        // Page index 1 with size 1 is the second row, key 5, which shows that page numbers start
        // at zero.
        var page = await ControllerService.GetSbelAsync(controller, searchFields, new SortFieldsModel { Name = "Name", Direction = "descending" }, "Country", 1, 1);

        Assert.Equal(new[] { "7", "5", "2" }, Keys(all));
        Assert.Equal(new[] { "5" }, Keys(page));
        // SelectCount is the number of matches, three, not the size of the page.
        Assert.Equal(3, page.Base.SelectCount);
        Assert.Equal("France", page[0].Data.Property("Country").LookUpValue);
    }

    [Fact]
    public async Task Controllers_sub_controllers_and_lookups()
    {
        Assert.Null(ControllerService.GetController("Nope", null));
        // An unknown controller yields a list that carries the error instead of throwing.
        Assert.Equal("Invalid Controller Name", (await ControllerService.GetSbelAsync("Nope", null, null, null, 0, 5)).Errors.Single().Message);
        Assert.Equal("CustomerList", ControllerService.GetController("Customers", null).BusinessEntityListName);
        // Passing a list name selects that list in place of the controller's default one.
        Assert.Equal("CustomerShortList", ControllerService.GetController("Customers", "CustomerShortList").BusinessEntityListName);

        var customers = ControllerService.GetController("Customers", null);
        var alice = (await Customers(new SearchFieldModel { PropertyName = "Id", Operator = "EQ", Value = "1" }))[0];
        var orders = ControllerService.GetController("Orders", null);
        // The sub-controller list for Alice holds only her orders, 1 and 2.
        var related = await ControllerService.GetSubController(orders, alice.Data, customers.Configuration.SubControllers[0]);
        // Extra search fields narrow that list further, so "lap" leaves order 1.
        var searched = await ControllerService.GetSubController(orders, alice.Data, customers.Configuration.SubControllers[0],
            new List<SearchFieldModel> { new() { PropertyName = "Title", Operator = "Contains", Value = "lap" } });
        Assert.Equal(new[] { "1", "2" }, Keys(related).OrderBy(x => x));
        Assert.Equal(new[] { "1" }, Keys(searched));

        var solution = Services.GetRequiredService<SilverSolution>();
        // Lookup items keep the stored order of the Countries list.
        Assert.Equal(new[] { "Germany", "France", "Spain" }, (await ControllerService.GetLookupComboBox(solution, "Countries")).Select(x => x.Text));
        var customerLookup = await ControllerService.GetLookupComboBox(solution, "Customers");
        Assert.Equal(9, customerLookup.Count);
        // A customer lookup item has the key as value and the name as text.
        Assert.Equal("Alice Adams", customerLookup.Single(x => x.StringValue == "1").Text);
    }

    [Fact]
    public async Task UpdateSbeAsync_inserts_and_updates_DeleteSbeAsync_removes_and_reports_errors()
    {
        // The main business entity is an unsaved entity, so updating it inserts a new row with the
        // next key, 10.
        var newCustomer = ControllerService.GetController("Customers", null).MainBusinessEntity;
        newCustomer.Data.Property("Name").Value = "Zoe Zimmer";
        var insert = await ControllerService.UpdateSbeAsync(newCustomer.Data);
        Assert.Equal(SilverActionResult.SilverActionsResults.Done, insert.Result);
        Assert.Equal("Zoe Zimmer", Record("Customer", "10")["Name"]);

        var bruno = (await Customers(new SearchFieldModel { PropertyName = "Id", Operator = "EQ", Value = "2" }))[0];
        bruno.Data.Property("City").Value = "Nice";
        await ControllerService.UpdateSbeAsync(bruno.Data);
        Assert.Equal("Nice", Record("Customer", "2")["City"]);

        var delete = await ControllerService.DeleteSbeAsync(newCustomer.Data);
        Assert.Equal(SilverActionResult.SilverActionsResults.Done, delete.Result);
        // Deleting the inserted row brings the count back to nine.
        Assert.Equal(9, (await Customers()).Count);
        Assert.Empty(ControllerService.Errors);

        var update = await ControllerService.UpdateSbeAsync(newCustomer.Data);
        // After the delete the entity is gone, so the update fails and records the error on the
        // service.
        Assert.Equal(SilverActionResult.SilverActionsResults.Failed, update.Result);
        Assert.Contains("does not exist", ControllerService.Errors.Single().Message);

        var product = (await ControllerService.GetSbelAsync("Products", null, null, null, 0, 1))[0];
        // Products forbids deletion, as EvaluateDelete confirms further down, so the delete fails.
        Assert.Equal(SilverActionResult.SilverActionsResults.Failed, (await ControllerService.DeleteSbeAsync(product.Data)).Result);
        Assert.Contains("may not be deleted", ControllerService.Errors.Single().Message);
    }

    [Fact]
    public async Task Lists_and_lookups_read_while_entities_are_added()
    {
        // Three hundred inserts run on a pool thread, each through a newly resolved controller's
        // main entity.
        var adding = Task.Run(async () =>
        {
            for (var i = 0; i < 300; i++)
            {
                await ControllerService.UpdateSbeAsync(ControllerService.GetController("Customers", null).MainBusinessEntity.Data);
            }
        });

        // Lists are read in a loop until the inserts finish. Awaiting the task then rethrows any
        // failure from the writer.
        while (!adding.IsCompleted)
        {
            await Customers();
            await ControllerService.GetSbelAsync("Orders", null, null, null, 0, 100);
        }

        await adding;
        // Nine rows from the file plus 300 inserts make 309.
        Assert.Equal(309, (await Customers()).Base.SelectCount);
    }

    [Fact]
    public async Task Methods_evaluate_on_entity_and_list_contexts_and_permissions_follow_the_configuration()
    {
        var evaluator = Services.GetRequiredService<IMethodEvaluator>();
        var customers = ControllerService.GetController("Customers", null);
        var active = customers.Configuration.SubControllers[0].VisibilityMethodAction;
        var credit = customers.MainBusinessEntity.Data.Property("Credit").Mapping.List.ListColumnFieldMethod;
        var lyon = await Customers(new SearchFieldModel { PropertyName = "City", Operator = "EQ", Value = "Lyon" });

        // The first sub-controller's visibility method is true for the first Lyon customer and
        // false for the second.
        Assert.True(await evaluator.RunMethodCaller<bool>(new BusinessEntityMethodEvaluatorContext(lyon[0].Data), active, "test"));
        Assert.False(await evaluator.RunMethodCaller<bool>(new BusinessEntityMethodEvaluatorContext(lyon[1].Data), active, "test"));
        // Credit's list column method is false for the Lyon list and true for the full list. This
        // is the rule that hides the Credit column for a Lyon search.
        Assert.False(await evaluator.RunMethodCaller<bool>(new BusinessEntityListContext(lyon), credit, "test"));
        Assert.True(await evaluator.RunMethodCaller<bool>(new BusinessEntityListContext(await Customers()), credit, "test"));

        var products = ControllerService.GetController("Products", null);
        Assert.True(await evaluator.EvaluateCreate(customers, customers.MainBusinessEntity.Data));
        Assert.True(await evaluator.EvaluateUpdate(products, products.MainBusinessEntity.Data));
        Assert.True(await evaluator.EvaluateDelete(customers, customers.MainBusinessEntity.Data));
        // Products denies delete both through the evaluator and through the entity's own
        // permission.
        Assert.False(await evaluator.EvaluateDelete(products, products.MainBusinessEntity.Data));
        Assert.False(products.MainBusinessEntity.Data.DeletePermission());
    }
}

public class SignedOutTests : SilverTestContext
{
    /// <summary>
    /// Passing null leaves nobody signed in.
    /// </summary>
    public SignedOutTests() : base(null)
    {
    }

    [Fact]
    public async Task A_load_with_nobody_signed_in_is_refused_and_the_user_notified()
    {
        // The toasts component is rendered so that the notification has somewhere to appear.
        var toasts = Render<BlazoredToasts>();

        // RunAsync reports the refusal in its result rather than throwing.
        var load = await toasts.InvokeAsync(() => Services.GetRequiredService<IInteractiveAuthorizationOperations>()
            .RunAsync(() => ControllerService.GetSbelAsync("Customers", null, null, null, 0, 5)));

        Assert.False(load.Succeeded);
        toasts.WaitForAssertion(() => Assert.Contains("Sign in to see Customers", toasts.Markup));
    }

    [Fact]
    public void The_controller_page_with_nobody_signed_in_shows_the_refusal_and_no_rows()
    {
        var page = Render<ControllerPage>(parameters => parameters.Add(x => x.ControllerName, "Customers"));

        // The page's only markup is the refusal text, with no table rows.
        Assert.Equal("Sign in to see Customers", page.Markup.Trim());
        Assert.Empty(page.FindAll("tr"));
    }
}
