/*
 * The configuration of a whole solution: its ID and name, a translation table from text to
 * translated text, and the lists of controllers, entities, lookups and entity cards, each starting
 * empty.
 */
using Silver.Models.Template;

namespace Silver.Configuration
{
    public class SolutionConfiguration
    {
        public Guid ID { get; set; }

        public string Name { get; set; }

        public Dictionary<string, string> Translations { get; set; } = new();

        public List<BusinessControllerConfiguration> BusinessControllers { get; set; } = new();

        public List<BusinessEntityConfiguration> BusinessEntities { get; set; } = new();

        public List<LookupConfiguration> Lookups { get; set; } = new();

        public List<BusinessEntityCard> BusinessEntityCards { get; set; } = new();
    }
}
