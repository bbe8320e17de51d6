/*
 * Implements IValueEvaluatorService with no members of its own.
 */
namespace Silver.Blazor.ExtendedServices
{
    public class ValueEvaluatorService : IValueEvaluatorService
    {
    }
}
