using Silver.Configuration;

namespace Silver.Models.Actions
{
    public class UserAction
    {
        public string ActionId { get; set; }

        public string Name { get; set; }

        public bool AllowBulk { get; set; }

        public ActionRunType ActionRunType { get; set; }

        public SilverMethod VisibilityMethod { get; set; }

        public SilverMethod EnableMethod { get; set; }

        /// <summary>
        /// The name of the extended method that the action runs
        /// </summary>
        public string ExtendedMethod { get; set; }

        public string ConfirmText { get; set; }
    }
}
