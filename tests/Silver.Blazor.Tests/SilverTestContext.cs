using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Silver.Blazor.Components.BusinessController;
using Silver.Core;
using Silver.Services;

namespace Silver.Blazor.Tests;

/// <summary>
/// Renders with the program's own registration and data file; the user named here is signed in (none: nobody)
/// </summary>
public abstract class SilverTestContext : BunitContext
{
    protected SilverTestContext(string signedInUser = "tester")
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddSingleton<IConfiguration>(new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string> { ["SignedInUser"] = signedInUser })
            .Build());
        Services.AddSilver(Path.Combine(AppContext.BaseDirectory, "Rapid.Blazor.Application", "silver-solution.json"));
    }

    protected NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    protected IControllerService ControllerService => Services.GetRequiredService<IControllerService>();

    protected Dictionary<string, string> Record(string entity, string key) =>
        Services.GetRequiredService<SilverSolution>().Records[entity].Single(x => x["Id"] == key);

    protected IRenderedComponent<SilverController> RenderController(string controllerName, string query = "")
    {
        Navigation.NavigateTo($"/{controllerName}{query}");
        return Render<SilverController>(parameters => parameters.Add(x => x.ControllerName, controllerName));
    }

    /// <summary>
    /// The first cell of each row of the first table: the entities' names
    /// </summary>
    protected static List<string> Names(IRenderedComponent<SilverController> page) =>
        page.FindAll("table tbody tr:not(.group-row) td:first-child").Select(x => x.TextContent.Trim()).ToList();
}
