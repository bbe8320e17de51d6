/*
 * Reads the signed-in user from the authentication state and shows notifications as toasts.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components.Authorization;
using Silver.Core;
using Silver.Models;

namespace Silver.Services
{
    public class UserService : IUserService
    {
        private readonly AuthenticationStateProvider authenticationStateProvider;

        private readonly IToastService toastService;

        public UserService(AuthenticationStateProvider authenticationStateProvider, IToastService toastService)
        {
            this.authenticationStateProvider = authenticationStateProvider;
            this.toastService = toastService;
        }

        public SilverUserSession GetLoggedInUser()
        {
            // Blocks until the asynchronous authentication state completes, because the interface
            // method is synchronous.
            var identity = authenticationStateProvider.GetAuthenticationStateAsync().GetAwaiter().GetResult().User.Identity;
            // A null identity or an unauthenticated one gives null; otherwise the result is a
            // session holding only the identity's name.
            return identity?.IsAuthenticated == true ? new SilverUserSession { UserName = identity.Name } : null;
        }

        public void SetNotification(Notification notification)
        {
            // Error gets an error toast and every other type an info toast, both shown as "Title:
            // Message"; a null title or message shows as empty text.
            if (notification.TypeOfNotification == INotification.NotificationType.Error)
            {
                toastService.ShowError($"{notification.Title}: {notification.Message}");
            }
            else
            {
                toastService.ShowInfo($"{notification.Title}: {notification.Message}");
            }
        }
    }
}
