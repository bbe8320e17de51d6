/*
 * Implements IBusinessEntity over a property list that starts empty and is filled by callers. The
 * key, display text, field subsets and identifier are computed from that list on each access, so
 * they follow later additions.
 */
using Silver.Configuration;

namespace Silver.BusinessEntities
{
    public class SilverBusinessEntityData : IBusinessEntity
    {
        public SilverBusinessEntityData(BusinessEntityConfiguration configuration, EditModes editMode)
        {
            Configuration = configuration;
            EditMode = editMode;
        }

        public BusinessEntityConfiguration Configuration { get; }

        public List<BusinessEntityProperty> Properties { get; } = new();

        /// <summary>
        /// The key is looked up by its configured name on each access, and no match gives null.
        /// </summary>
        public BusinessEntityProperty KeyProperty => Property(Configuration.KeyProperty);

        /// <summary>
        /// The ?. makes a missing display property give null text instead of throwing.
        /// </summary>
        public string DisplayText => Property(Configuration.DisplayProperty)?.ValueToString;

        /// <summary>
        /// Each call builds a new list, so changes made to it don't reach Properties.
        /// </summary>
        public List<BusinessEntityProperty> SearchFields => Properties.Where(x => x.Mapping.SearchField).ToList();

        public List<BusinessEntityProperty> GroupByFields => Properties.Where(x => x.Mapping.GroupByField).ToList();

        public List<BusinessEntityProperty> ListFields => Properties.Where(x => x.ListColumnField).ToList();

        public EditModes EditMode { get; set; }

        public string EntityIdentifier => KeyProperty.ValueToString;

        public BusinessEntityProperty Property(string name)
        {
            // Takes the first match by name ignoring case, so "Name" finds a property called
            // "name". With duplicate names the earlier one wins, and no match gives null.
            return Properties.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public bool DeletePermission()
        {
            // Delete permission comes from the configuration only, not from the entity's data.
            return Configuration.AllowDelete;
        }
    }
}
