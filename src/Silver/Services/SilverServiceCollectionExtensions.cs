/*
 * Registers Silver's services, together with the toast, modal, UI component, sign-in and
 * authorization libraries they use, in one call on the service collection.
 */
using Blazored.Modal;
using Blazored.Toast;
using Microsoft.Extensions.DependencyInjection;
using Silver.Blazor.ExtendedServices;
using Silver.Core;
using SignIn;
using Syncfusion.Blazor;

namespace Silver.Services
{
    public static class SilverServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the solution read from the data file, the services of Silver and what they rest on
        /// </summary>
        public static IServiceCollection AddSilver(this IServiceCollection services, string solutionFile)
        {
            // SilverSolution.Load runs here, when AddSilver is called rather than on first use,
            // and the one loaded instance is shared by every scope.
            services.AddSingleton(SilverSolution.Load(solutionFile));
            // This is a singleton, so the queued and failed action records are shared across all
            // scopes instead of being kept per scope.
            services.AddSingleton<IActionQueueService, ActionQueueService>();
            // The remaining Silver services are scoped, so each scope gets its own instance and
            // any state they hold is not shared between scopes.
            services.AddScoped<IControllerService, ControllerService>();
            services.AddScoped<IUserService, UserService>();
            services.AddScoped<IInteractiveAuthorizationOperations, InteractiveAuthorizationOperations>();
            services.AddScoped<IActionService, ActionService>();
            services.AddScoped<IMethodEvaluator, MethodEvaluator>();
            services.AddScoped<ISearchService, SearchService>();
            services.AddScoped<ISolutionService, SolutionService>();
            services.AddScoped<IAppState, AppState>();
            services.AddScoped<ISilverJsHandler, SilverJsHandler>();
            services.AddScoped<ICardViewRenderer, CardViewRenderer>();
            services.AddScoped<ISubControllerRenderer, SubControllerRenderer>();
            services.AddScoped<IValueEvaluatorService, ValueEvaluatorService>();
            services.AddBlazoredToast();
            services.AddBlazoredModal();
            services.AddSyncfusionBlazor();
            services.AddSignedInUser();
            services.AddCascadingAuthenticationState();
            services.AddAuthorizationCore();
            // Returns the same collection so that calls can be chained.
            return services;
        }
    }
}
