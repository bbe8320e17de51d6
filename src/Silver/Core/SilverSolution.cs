using System.Text.Json;
using System.Text.Json.Serialization;
using Silver.Configuration;

namespace Silver.Core
{
    public class SilverSolution
    {
        public SolutionConfiguration Configuration { get; set; }

        public BuildingConfiguration BuildingConfiguration { get; set; }

        /// <summary>
        /// The records of each business entity, by entity name; they live in memory while the application runs
        /// </summary>
        public Dictionary<string, List<Dictionary<string, string>>> Records { get; set; } = new();

        public static SilverSolution Load(string path)
        {
            var options = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } };
            return JsonSerializer.Deserialize<SilverSolution>(File.ReadAllText(path), options);
        }
    }
}
