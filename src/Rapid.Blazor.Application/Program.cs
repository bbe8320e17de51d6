/*
 * Starts the web host: registers Razor components with interactive server rendering and the Silver
 * services, passing AddSilver the path of silver-solution.json under the application's base
 * directory, then maps antiforgery, static assets and the App root component.
 */
using Rapid.Blazor.Application;
using Silver.Services;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();

builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddSilver(Path.Combine(AppContext.BaseDirectory, "Rapid.Blazor.Application", "silver-solution.json"));

var app = builder.Build();

app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();

app.Run();
