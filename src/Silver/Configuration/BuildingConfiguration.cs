/*
 * Building settings, whose Reception part starts as an empty object, not null.
 */
namespace Silver.Configuration
{
    public class BuildingConfiguration
    {
        public ReceptionConfiguration Reception { get; set; } = new();
    }
}
