using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Silver.Blazor.Components.BusinessController;
using Silver.Core;
using Silver.Services;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Silver.Blazor.Tests;

/// <summary>
/// Renders with the program's own registration (in place of bUnit's placeholder authorization) and data file; the user named here is signed in (none: nobody)
/// </summary>
public abstract class SilverTestContext : BunitContext
{
    protected SilverTestContext(string signedInUser = "tester")
    {
        // Loose mode lets JS calls that no test has set up return defaults instead of failing the
        // render.
        JSInterop.Mode = JSRuntimeMode.Loose;
        DefaultWaitTimeout = TimeSpan.FromSeconds(5);
        Services.AddSingleton<IConfiguration>(new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string> { ["SignedInUser"] = signedInUser })
            .Build());
        // This must run before AddSilver, because removing afterwards would also drop any
        // authorization service AddSilver registers.
        Services.RemoveAll<IAuthorizationService>();
        Services.AddSilver(Path.Combine(AppContext.BaseDirectory, "Rapid.Blazor.Application", "silver-solution.json"));
    }

    protected NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    protected IControllerService ControllerService => Services.GetRequiredService<IControllerService>();

    /// <summary>
    /// Reads the in-memory data, so tests can check what an action stored. It throws unless exactly
    /// one record of that entity has the Id.
    /// </summary>
    protected Dictionary<string, string> Record(string entity, string key) =>
        Services.GetRequiredService<SilverSolution>().Records[entity].Single(x => x["Id"] == key);

    protected IRenderedComponent<SilverController> RenderController(string controllerName, string query = "")
    {
        // Navigate first so the query string is already in the current URI when the controller
        // first renders.
        Navigation.NavigateTo($"/{controllerName}{query}");
        return Render<SilverController>(parameters => parameters.Add(x => x.ControllerName, controllerName));
    }

    /// <summary>
    /// The index-th element of the selector, once the page shows it (HeaderContextMenu renders again after its parameters are set)
    /// </summary>
    protected static IElement Element<T>(IRenderedComponent<T> page, string selector, int index = 0) where T : IComponent
    {
        // Waits up to DefaultWaitTimeout. The index is zero-based, and the selector becomes the
        // failure message.
        page.WaitForAssertion(() => Assert.True(page.FindAll(selector).Count > index, selector));
        return page.FindAll(selector)[index];
    }

    protected static void Button<T>(IRenderedComponent<T> page, string text) where T : IComponent
    {
        page.WaitForAssertion(() => Assert.Contains(page.FindAll("button"), x => x.TextContent.Trim() == text));
        // Clicks the last match, so when labels repeat, the button latest in the markup wins.
        page.FindAll("button").Last(x => x.TextContent.Trim() == text).Click();
    }

    /// <summary>
    /// Order matters: the names must equal the expected list row for row.
    /// </summary>
    protected static void AssertNames(IRenderedComponent<SilverController> page, params string[] names) =>
        page.WaitForAssertion(() => Assert.Equal(names, Names(page)));

    /// <summary>
    /// The first cell of each row of the first table: the entities' names
    /// </summary>
    protected static List<string> Names(IRenderedComponent<SilverController> page) =>
        page.FindAll("table tbody tr:not(.group-row) td:first-child").Select(x => x.TextContent.Trim()).ToList();
}
