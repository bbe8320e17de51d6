namespace Silver.Services
{
    public interface IInteractiveAuthorizationOperations
    {
        /// <summary>
        /// Runs the operation; where it is refused, notifies the user and returns Succeeded = false
        /// </summary>
        Task<InteractiveOperationResult<T>> RunAsync<T>(Func<Task<T>> operation);
    }
}
