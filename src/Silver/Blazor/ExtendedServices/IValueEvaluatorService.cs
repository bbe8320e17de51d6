namespace Silver.Blazor.ExtendedServices
{
    /// <summary>
    /// Injected by SubControllerPage, which calls none of its members
    /// </summary>
    public interface IValueEvaluatorService
    {
    }
}
