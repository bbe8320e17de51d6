/*
 * A card template: a control id and the names of the properties it shows.
 */
namespace Silver.Models.Template
{
    public class BusinessEntityCard
    {
        public string ControlId { get; set; }

        public List<string> Properties { get; set; } = new();
    }
}
