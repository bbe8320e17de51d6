/*
 * Runs an async operation and turns an authorization refusal into an error notification plus an
 * unsuccessful result, rather than an exception.
 */
using Silver.Models;

namespace Silver.Services
{
    public class InteractiveAuthorizationOperations : IInteractiveAuthorizationOperations
    {
        private readonly IUserService userService;

        public InteractiveAuthorizationOperations(IUserService userService)
        {
            this.userService = userService;
        }

        public async Task<InteractiveOperationResult<T>> RunAsync<T>(Func<Task<T>> operation)
        {
            // Only UnauthorizedAccessException is caught, whether operation throws it at once or
            // from its awaited task; any other exception reaches the caller.
            try
            {
                return new InteractiveOperationResult<T> { Succeeded = true, Value = await operation() };
            }
            catch (UnauthorizedAccessException ex)
            {
                userService.SetNotification(new Notification
                {
                    Title = "Permission denied",
                    Message = ex.Message,
                    TypeOfNotification = INotification.NotificationType.Error
                });

                // Value stays default(T), so callers must check Succeeded before reading it.
                return new InteractiveOperationResult<T> { Succeeded = false };
            }
        }
    }
}
