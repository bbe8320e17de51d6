namespace Silver.Models
{
    public class SortFieldsModel
    {
        public string Name { get; set; }

        /// <summary>
        /// "ascending" or "descending"
        /// </summary>
        public string Direction { get; set; }

        public string FullName => $"{Name} {Direction}";

        public string DisplayName => $"{Name} ({Direction})";

        /// <summary>
        /// Called by the owner of this sort when Name or Direction changed
        /// </summary>
        public Action OnPropertyChange { get; set; }

        public void PropertyChange()
        {
            OnPropertyChange?.Invoke();
        }
    }
}
