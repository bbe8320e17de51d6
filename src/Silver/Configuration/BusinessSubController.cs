/*
 * Links a sub-controller's list to its parent through a relation property. It is visible by
 * default and may carry a visibility method.
 */
namespace Silver.Configuration
{
    public class BusinessSubController
    {
        public string BusinessController { get; set; }

        public string BusinessEntityListName { get; set; }

        public string RelationProperty { get; set; }

        public bool Visibility { get; set; } = true;

        public SilverMethod VisibilityMethodAction { get; set; }
    }
}
