/*
 * Contract for a business entity: its configuration and properties, its key and display text, the
 * property subsets used for search, grouping and list columns, its edit mode, lookup of a property
 * by name, and the delete check.
 */
using Silver.Configuration;

namespace Silver.BusinessEntities
{
    public interface IBusinessEntity
    {
        BusinessEntityConfiguration Configuration { get; }

        List<BusinessEntityProperty> Properties { get; }

        BusinessEntityProperty KeyProperty { get; }

        string DisplayText { get; }

        List<BusinessEntityProperty> SearchFields { get; }

        List<BusinessEntityProperty> GroupByFields { get; }

        List<BusinessEntityProperty> ListFields { get; }

        EditModes EditMode { get; set; }

        string EntityIdentifier { get; }

        BusinessEntityProperty Property(string name);

        bool DeletePermission();
    }
}
