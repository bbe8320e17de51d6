// Stand-in for Syncfusion Blazor's service registration (not served here)
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.Blazor.Popups;

namespace Syncfusion.Blazor
{
    public static class SyncfusionBlazorServiceCollectionExtensions
    {
        public static IServiceCollection AddSyncfusionBlazor(this IServiceCollection services)
        {
            return services.AddScoped<SfDialogService>();
        }
    }
}
