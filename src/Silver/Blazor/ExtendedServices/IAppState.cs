namespace Silver.Blazor.ExtendedServices
{
    public interface IAppState
    {
        /// <summary>
        /// The solution's translation of the text, else the text itself
        /// </summary>
        string Translate(string text);
    }
}
