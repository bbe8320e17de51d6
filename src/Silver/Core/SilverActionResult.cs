/*
 * Outcome of an action, Done or Failed; a new instance starts as Done.
 */
namespace Silver.Core
{
    public class SilverActionResult
    {
        public enum SilverActionsResults
        {
            Done,
            Failed
        }

        public SilverActionsResults Result { get; set; }
    }
}
