/*
 * Describes an extended method that sets one property to a fixed value, guarded by an optional
 * condition. CanRun is true when there is no condition, and Run throws instead of writing when the
 * condition fails.
 */
using Silver.BusinessEntities;

namespace Silver.Configuration
{
    public class ExtendedMethodConfiguration
    {
        public string Name { get; set; }

        public string UiName { get; set; }

        public string PropertyName { get; set; }

        public string Value { get; set; }

        public SilverMethod Condition { get; set; }

        public bool CanRun(IBusinessEntity entity)
        {
            return Condition == null || Condition.Holds(entity);
        }

        public void Run(IBusinessEntity entity)
        {
            if (!CanRun(entity))
            {
                throw new InvalidOperationException($"{UiName} can not run on {entity.DisplayText}");
            }

            // The configured string is stored as it is, whatever the property's data type.
            entity.Property(PropertyName).Value = Value;
        }
    }
}
