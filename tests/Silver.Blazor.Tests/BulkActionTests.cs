/*
 * Drives the Customers page through the bulk action dialog: an action is chosen, rows are ticked,
 * the selection is refreshed and the action is run one by one or concurrently, after which the
 * stored records are checked. The tests also cover a run whose condition no longer holds, which is
 * reported and listed as failed, and a run held in the queue, which shows in the queue list. The
 * helpers below keep the dialog steps in the order the page needs.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Silver.Blazor.Components.BusinessController;
using Silver.Services;
using Xunit;

namespace Silver.Blazor.Tests;

public class BulkActionTests : SilverTestContext
{
    /// <summary>
    /// Row ids in the dialog are the entity keys, in displayed order.
    /// </summary>
    private static List<string> OfferedKeys(IRenderedComponent<SilverController> page) =>
        page.FindAll(".sf-dialog table.table-hover tbody tr").Select(x => x.Id).ToList();

    private static void ChooseAction(IRenderedComponent<SilverController> page, string actionId, params string[] expectedKeys)
    {
        // Changing the action reloads the candidates asynchronously, so the helper waits until the
        // offered keys equal the expected ones exactly, in order.
        Element(page, ".sf-dialog select.sf-dropdown").Change(actionId);
        page.WaitForAssertion(() => Assert.Equal(expectedKeys, OfferedKeys(page)));
    }

    private static void Run(IRenderedComponent<SilverController> page, string mode, params string[] keys)
    {
        foreach (var key in keys)
        {
            Element(page, $".sf-dialog tr[id='{key}']").Click();
        }
        // Ticking rows is not enough: refresh applies the selection, and the header count must
        // equal the number of ticked keys before the action runs.
        Button(page, "refresh");
        page.WaitForAssertion(() => Assert.Contains($"Bulk Action Selection {keys.Length};", page.Find(".sf-dialog-header").TextContent));
        Button(page, "Run Action");
        // The mode button comes last, after Run Action opens the choice.
        Button(page, mode);
    }

    [Fact]
    public void Deactivate_runs_on_the_ticked_customers_one_by_one_and_concurrently()
    {
        var page = RenderController("Customers");
        Element(page, "button[title='Bulk Actions']").Click();

        ChooseAction(page, "deactivate", "1", "2", "3", "5", "7", "9");
        Run(page, "Run one by one", "1", "2");
        // Waits for the last ticked customer, then expects the first one to be saved already.
        page.WaitForAssertion(() => Assert.Equal("0", Record("Customer", "2")["IsActive"]));
        Assert.Equal("0", Record("Customer", "1")["IsActive"]);

        // Customers 1 and 2, now inactive, are no longer offered.
        ChooseAction(page, "deactivate", "3", "5", "7", "9");
        Run(page, "Run concurrently", "3", "5");
        page.WaitForAssertion(() => Assert.Equal("0", Record("Customer", "3")["IsActive"]));
        Assert.Equal("0", Record("Customer", "5")["IsActive"]);
        // Customer 7 was offered but not ticked, so it stays active.
        Assert.Equal("1", Record("Customer", "7")["IsActive"]);
    }

    [Fact]
    public void A_run_whose_condition_no_longer_holds_is_listed_as_failed()
    {
        var page = RenderController("Customers");
        Element(page, "button[title='Bulk Actions']").Click();
        ChooseAction(page, "deactivate", "1", "2", "3", "5", "7", "9");
        // Clears IsActive on the listed entity of customer 1 without saving it, so the action's
        // condition fails at run time while the stored record is still active.
        page.FindComponent<BusinessEntityBulkActionListComponent>().Instance.FilteredBulkSbel[0].Data.Property("IsActive").Value = "0";

        Run(page, "Run one by one", "1");

        page.WaitForAssertion(() => Assert.Contains("1 action runs failed.", page.Markup));
        Assert.Contains("1: Deactivate can not run on Alice Adams", page.Markup);
        // The stored record is unchanged, so customer 1 is still offered, and the failed run can
        // be listed from the dialog.
        ChooseAction(page, "deactivate", "1", "2", "3", "5", "7", "9");
        Button(page, "1 failed runs");
        page.WaitForAssertion(() => Assert.Contains("1: Deactivate can not run on Alice Adams", page.Find(".failed-run").TextContent));
    }

    [Fact]
    public async Task A_queued_run_stands_in_the_queue_list_while_it_runs_and_is_not_offered_again()
    {
        var page = RenderController("Customers");
        var queue = Services.GetRequiredService<IActionQueueService>();
        // The first customer in storage order is Alice Adams.
        var action = ControllerService.GetController("Customers", null).Configuration.UserActions.Single(x => x.ActionId == "resetcredit");
        var alice = (await ControllerService.GetSbelAsync("Customers", null, null, null, 0, 1))[0];
        var running = new TaskCompletionSource();

        // The run awaits a task that completes only at SetResult, so it stays in the queue while
        // the page is checked.
        var run = ActionHandlerScopeRegistry.RunUserAction(queue, action, alice.Data, "solution", "Customers", "Customer", () => running.Task);
        Element(page, "button[title='Queued actions']").Click();
        page.WaitForAssertion(() => Assert.Contains("Reset credit", page.Find(".user-action-queue tbody").TextContent));
        Assert.Contains("Alice Adams", page.Find(".user-action-queue tbody").TextContent);

        Element(page, "button[title='Bulk Actions']").Click();
        // Alice, whose run is still queued, is not among the offered keys.
        ChooseAction(page, "resetcredit", "3", "6", "9");
        Assert.Contains("The credit of each customer is set to 0.", page.Find(".action-confirm").TextContent);

        running.SetResult();
        await run;
        Element(page, "button[title='Queued actions']").Click();
        // Once the run is awaited, the queue count on the button drops to 0.
        page.WaitForAssertion(() => Assert.Equal("0", page.Find("button[title='Queued actions']").TextContent.Trim()));
    }
}
