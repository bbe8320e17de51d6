// Stand-in for a sign-in service: signs in the user named by the setting "SignedInUser", nobody where it is not set
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;

namespace SignIn
{
    public class SignedInUserAuthenticationStateProvider : AuthenticationStateProvider
    {
        private readonly IConfiguration configuration;

        public SignedInUserAuthenticationStateProvider(IConfiguration configuration)
        {
            this.configuration = configuration;
        }

        public override Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            var userName = configuration["SignedInUser"];
            var identity = string.IsNullOrEmpty(userName)
                ? new ClaimsIdentity()
                : new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, userName) }, "SignedInUser");

            return Task.FromResult(new AuthenticationState(new ClaimsPrincipal(identity)));
        }
    }
}
