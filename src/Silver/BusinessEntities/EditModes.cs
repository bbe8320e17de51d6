/*
 * Tells a save whether to add a new record or overwrite the record with the entity's key.
 */
namespace Silver.BusinessEntities
{
    public enum EditModes
    {
        Edit,
        New
    }
}
