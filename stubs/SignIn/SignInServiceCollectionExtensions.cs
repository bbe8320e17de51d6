// Stand-in for a sign-in service's registration
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;

namespace SignIn
{
    public static class SignInServiceCollectionExtensions
    {
        public static IServiceCollection AddSignedInUser(this IServiceCollection services)
        {
            return services.AddScoped<AuthenticationStateProvider, SignedInUserAuthenticationStateProvider>();
        }
    }
}
