namespace Silver.Blazor.ExtendedServices
{
    public interface ISilverJsHandler
    {
        /// <summary>
        /// Changes the address in the browser's address bar without loading it
        /// </summary>
        Task UpdateUrl(string url, bool replace);
    }
}
