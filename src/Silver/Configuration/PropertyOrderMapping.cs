/*
 * Whether a property orders the list, ascending ("ASC") by default.
 */
namespace Silver.Configuration
{
    public class PropertyOrderMapping
    {
        public bool OrderField { get; set; }

        public string OrderDirectionString { get; set; } = "ASC";
    }
}
