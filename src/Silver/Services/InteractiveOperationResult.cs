/*
 * Carries whether an operation ran and, when it did, its value.
 */
namespace Silver.Services
{
    public class InteractiveOperationResult<T>
    {
        public bool Succeeded { get; set; }

        public T Value { get; set; }
    }
}
