// Stand-in for Blazored.Modal's service registration (not served here)
using Blazored.Modal.Services;
using Microsoft.Extensions.DependencyInjection;

namespace Blazored.Modal
{
    public static class BlazoredModalServiceCollectionExtensions
    {
        public static IServiceCollection AddBlazoredModal(this IServiceCollection services)
        {
            return services.AddScoped<IModalService, ModalService>();
        }
    }
}
